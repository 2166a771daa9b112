// Stand-in for Google Play Games sign-in, leaderboards and achievements: signs in at once and
// prints what the service would have been told or shown.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public bool authenticated { get; private set; }

		public ILocalUser localUser { get { return this; } }

		public static void Activate()
		{
			Social.Active = instance;
		}

		public void Authenticate( Action<bool> callback )
		{
			authenticated = true;
			Console.WriteLine( "[social] signed in" );
			// The callback runs before Authenticate returns and always reports success, unlike
			// Play Games, which answers later after the sign-in flow.
			callback( true );
		}

		public void SignOut()
		{
			authenticated = false;
			Console.WriteLine( "[social] signed out" );
		}

		public void ReportScore( long score, string board, Action<bool> callback )
		{
			Console.WriteLine( "[social] score " + score + " to " + board );
			callback( authenticated );
		}

		public void ReportProgress( string achievement, double progress, Action<bool> callback )
		{
			Console.WriteLine( "[social] achievement " + achievement + " " + progress );
			callback( authenticated );
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine( "[social] achievements shown" );
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine( "[social] leaderboards shown" );
		}
	}
}
