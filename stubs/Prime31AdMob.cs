// Stand-in for Prime31's AdMob plug-in, not AdMob: there is no ad network here. A requested
// interstitial is ready at once; displaying it prints and uses it up.
using System;

namespace Prime31
{
	public static class AdMob
	{
		static bool ready;

		public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
		{
			ready = true;
			Console.WriteLine("[AdMob] request interstitial " + androidAdUnitId);
		}

		public static bool isInterstitalReady()
		{
			return ready;
		}

		public static void displayInterstital()
		{
			if (!ready)
			{
				Console.WriteLine("[AdMob] no interstitial ready");
				return;
			}
			ready = false;
			Console.WriteLine("[AdMob] display interstitial");
		}
	}
}
