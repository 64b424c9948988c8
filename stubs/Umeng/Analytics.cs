// Stand-in for the Umeng analytics Unity SDK: app lifecycle reports are logged and recorded, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        private static readonly List<string> calls = new List<string>();

        static Analytics()
        {
            EngineLoop.Resetting += calls.Clear;
        }

        /// <summary>For the host: the lifecycle calls received, in order ("onPause", "onResume", "onKillProcess").</summary>
        public static IReadOnlyList<string> Calls => calls;

        public static void onPause() => Record("onPause", "the session is paused");
        public static void onResume() => Record("onResume", "the session is resumed");
        public static void onKillProcess() => Record("onKillProcess", "the session ends and pending data is saved before the process exits");

        private static void Record(string call, string effect)
        {
            calls.Add(call);
            Debug.Log($"[Umeng] {call}: {effect}");
        }
    }
}
