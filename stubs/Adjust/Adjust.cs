// Stand-in for the Adjust Unity SDK (attribution service): tracked events are logged and recorded, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public class Adjust : MonoBehaviour
    {
        private static readonly List<string> trackedTokens = new List<string>();

        static Adjust()
        {
            EngineLoop.Resetting += trackedTokens.Clear;
        }

        /// <summary>For the host: the token of every event tracked, in order.</summary>
        public static IReadOnlyList<string> TrackedTokens => trackedTokens;

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            trackedTokens.Add(adjustEvent.eventToken);
            Debug.Log($"[Adjust] Sends event {adjustEvent.eventToken} to Adjust");
        }
    }
}
