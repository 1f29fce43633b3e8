// Stands in for UnityEngine.Advertisements, Unity's rewarded video ads. No ad is shown: an ad is
// ready and finishes unless a test sets Advertisement.ready or Advertisement.result.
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
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string placementId) { return ready; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: " + placementId);
            if (options.resultCallback != null) options.resultCallback(ready ? result : ShowResult.Failed);
        }
    }
}
