// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: a placement is ready only
// when the host says so (offline it is not); a shown ad ends on a later frame, never inside Show,
// with the result the host chose.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>How the next video ends; null while no video is ready. Set by the host's ad command.</summary>
        public static ShowResult? NextResult;
        static readonly List<(int frame, string placement, ShowOptions options, ShowResult result)> showing = new List<(int, string, ShowOptions, ShowResult)>();
        static bool hooked;

        public static bool IsReady(string placementId) => NextResult.HasValue;

        public static void Show(string placementId, ShowOptions options)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.tickers.Add(_ => Finish());
                Engine.resetters.Add(() => { showing.Clear(); NextResult = null; });
            }
            Engine.Print("[ad] video '" + placementId + "' plays");
            showing.Add((Engine.frame, placementId, options, NextResult ?? ShowResult.Failed));
        }

        static void Finish()
        {
            foreach (var s in showing.ToArray())
            {
                if (s.frame >= Engine.frame) continue;
                showing.Remove(s);
                Engine.Print("[ad] video '" + s.placement + "' ends: " + s.result);
                s.options?.resultCallback?.Invoke(s.result);
            }
        }
    }
}
