// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy Advertisement.IsReady/Show API).
// A plain stand-in for the ad service: no ad network, no ad is played. An ad is ready and ends Finished;
// only a test's own assignment to Advertisement.Ready / Advertisement.Result changes that.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool Ready = true;
		public static ShowResult Result = ShowResult.Finished;

		public static bool IsReady()
		{
			return Ready;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Advertisement.Show(" + (placementId ?? "default") + "): stand-in, no ad network; result " + Result);
			if (options != null && options.resultCallback != null)
				options.resultCallback(Result);
		}
	}
}
