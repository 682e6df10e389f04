// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that can't be had here: a
// placement is ready once Initialize was called, unless a test's own call clears `loaded`; Show
// reports the ad on the console and finishes it.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool loaded;

		public static void Initialize(string gameId, bool testMode) { loaded = true; }

		public static bool IsReady(string placementId) => loaded;

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("Unity Ads: " + placementId + " shown");
			options.resultCallback(ShowResult.Finished);
		}
	}
}
