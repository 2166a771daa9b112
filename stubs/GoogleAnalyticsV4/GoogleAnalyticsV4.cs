// Stand-in for Google Analytics: prints the session and the screens it would have logged.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string bundleVersion;

	public void StartSession()
	{
		Console.WriteLine( "[analytics] session " + bundleVersion );
	}

	public void LogScreen( string title )
	{
		Console.WriteLine( "[analytics] screen " + title );
	}
}
