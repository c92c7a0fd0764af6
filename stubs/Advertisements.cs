// Stand-in for Unity's ads service, not the real one: it plays nothing, prints the placement and
// reports the ad as watched to the end.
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
        public static void Initialize(string gameId) { }

        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Show("ad " + placementId);
            if (options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}
