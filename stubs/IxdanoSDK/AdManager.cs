// Stand-in for the ad service: prints the ads it would have shown, and shows none once ads are
// permanently disabled.
using System;

namespace IxdanoSDK
{
	public class AdManager
	{
		bool disabled;

		public static AdManager Instance { get; } = new AdManager();

		void Show( string what )
		{
			if( !disabled )
				Console.WriteLine( "[ads] " + what );
		}

		public void ShowInterstitial() { Show( "interstitial" ); }

		public void ShowBanner() { Show( "banner shown" ); }

		public void HideBanner() { Show( "banner hidden" ); }

		public void PermanentlyDisableAds()
		{
			disabled = true;
			Console.WriteLine( "[ads] disabled" );
		}
	}
}
