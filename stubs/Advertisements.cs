// Stand-in for the ad service (UnityEngine.Advertisements), not its code: every placement is ready
// and a shown ad ends Finished. A test may make a placement not ready or give another result.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public enum PlacementState { Ready, NotAvailable, Disabled, Waiting, NoFill }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool testMode;
        public static bool debugMode;
        /// <summary>Stand-in: placements that are not ready.</summary>
        public static readonly HashSet<string> notReady = new HashSet<string>();
        /// <summary>Stand-in: how the next shown ads end.</summary>
        public static ShowResult result = ShowResult.Finished;
        /// <summary>Stand-in: the placements shown, oldest first.</summary>
        public static readonly List<string> shown = new List<string>();

        public static bool IsReady(string placementId) { return isSupported && !notReady.Contains(placementId); }

        public static PlacementState GetPlacementState(string placementId)
        {
            return IsReady(placementId) ? PlacementState.Ready : PlacementState.NotAvailable;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult end = IsReady(placementId) ? result : ShowResult.Failed;
            shown.Add(placementId);
            Debug.Log("Ad " + placementId + " shown: " + end);
            if (options != null && options.resultCallback != null) options.resultCallback(end);
        }
    }
}
