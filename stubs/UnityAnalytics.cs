// Stand-in for Unity Analytics, not Unity Analytics: there is no analytics service here; starting
// the SDK prints the project id.
using System;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string projectId)
		{
			Console.WriteLine("[Unity Analytics] start project " + projectId);
		}
	}
}
