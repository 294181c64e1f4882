// Stand-in for Prime31's Chartboost plug-in, not Chartboost: there is no ad network here. Cached
// locations are kept in a set; showing a cached interstitial prints, uncaches it and reports it
// finished at once.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class Chartboost
	{
		static HashSet<string> cached = new HashSet<string>();

		public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
		{
			Console.WriteLine("[Chartboost] init app " + androidAppId);
		}

		public static void cacheInterstitial(string location)
		{
			cached.Add(location);
			Console.WriteLine("[Chartboost] cache interstitial " + location);
		}

		public static bool hasCachedInterstitial(string location)
		{
			return cached.Contains(location);
		}

		public static void showInterstitial(string location)
		{
			if (!cached.Remove(location))
			{
				Console.WriteLine("[Chartboost] no interstitial cached for " + location);
				return;
			}
			Console.WriteLine("[Chartboost] show interstitial " + location);
			ChartboostAndroidManager.RaiseDidFinishInterstitial(location, "");
		}
	}

	public static class ChartboostAndroidManager
	{
		public static event Action<string, string> didFinishInterstitialEvent;

		internal static void RaiseDidFinishInterstitial(string location, string reason)
		{
			if (didFinishInterstitialEvent != null)
			{
				didFinishInterstitialEvent(location, reason);
			}
		}
	}
}
