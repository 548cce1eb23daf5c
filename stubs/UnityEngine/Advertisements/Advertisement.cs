// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here; an ad is always ready and a shown ad
// finishes, reported to the result callback on the next frame as the ad closes.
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
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement shown: " + placementId);
            if (showOptions != null && showOptions.resultCallback != null)
                Engine.Post(() => showOptions.resultCallback(ShowResult.Finished));
        }
    }
}
