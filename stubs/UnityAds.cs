// Stand-in for Unity Ads, not Unity Ads: there is no ad network here. Once initialised every zone is
// ready; a shown video prints and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialised;

		public static bool isSupported
		{
			get { return true; }
		}

		public static void Initialize(string appId, bool testMode)
		{
			initialised = true;
			Console.WriteLine("[Unity Ads] initialise game " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string zoneId)
		{
			return initialised;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = initialised ? ShowResult.Finished : ShowResult.Failed;
			Console.WriteLine("[Unity Ads] show video " + zoneId + ": " + result);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(result);
			}
		}
	}
}
