// Stand-in for the ads service (namespace UnityEngine.Advertisements), legacy Show/IsReady form.
// No ads are fetched or shown. Supported; Initialize marks it initialized; IsReady is true once
// initialized; Show reports a result to the callback on the next frame (Finished unless a test
// set another result; Failed when not ready). Test hooks: TestShowResult, TestNotReady,
// TestShown; ResetStandIn() puts them back.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Test hook: the result the next Show reports (default Finished).</summary>
        public static ShowResult TestShowResult = ShowResult.Finished;

        /// <summary>Test hook: when true, IsReady answers false and Show reports Failed.</summary>
        public static bool TestNotReady;

        /// <summary>Test record: the placement id of every Show call, in order.</summary>
        public static readonly List<string> TestShown = new List<string>();

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized && !TestNotReady;
        }

        public static bool IsReady(string placementId)
        {
            return IsReady();
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            TestShown.Add(placementId);
            ShowResult result = IsReady(placementId) ? TestShowResult : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
            {
                EngineHost.NextFrame(() => showOptions.resultCallback(result));
            }
        }

        /// <summary>Back to a fresh stand-in: not initialized, Finished, ready, nothing shown.</summary>
        public static void ResetStandIn()
        {
            isInitialized = false;
            TestShowResult = ShowResult.Finished;
            TestNotReady = false;
            TestShown.Clear();
        }
    }
}
