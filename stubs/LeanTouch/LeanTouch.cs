// Stand-in for Lean Touch: one finger that follows the host's pointer (UnityEngine.Input), its events, filter and gesture.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// Reads the pointer in each frame's input phase: a press makes a finger and raises OnFingerDown, a release
    /// raises OnFingerUp and drops it. Works without an instance in the scene.
    /// </summary>
    public class LeanTouch : MonoBehaviour
    {
        internal static readonly List<LeanFinger> Fingers = new List<LeanFinger>();

        static LeanTouch()
        {
            EngineLoop.BeforeUpdate += UpdateFingers;
            EngineLoop.Resetting += () =>
            {
                Fingers.Clear();
                OnFingerDown = null;
                OnFingerUp = null;
            };
        }

        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUp;

        private static void UpdateFingers()
        {
            var finger = Fingers.FirstOrDefault();
            if (finger != null)
            {
                finger.LastScreenPosition = finger.ScreenPosition;
                finger.ScreenPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
            {
                // A press and release within one frame still makes a tap: down, then up below.
                finger = new LeanFinger(Input.mousePosition, Input.overGui);
                Fingers.Add(finger);
                EngineLoop.Call(() => OnFingerDown?.Invoke(finger));
            }

            if (finger != null && !Input.GetMouseButton(0))
            {
                // The finger is still listed, marked up, while OnFingerUp runs.
                finger.Up = true;
                EngineLoop.Call(() => OnFingerUp?.Invoke(finger));
                Fingers.Remove(finger);
            }
        }
    }

    public class LeanFinger
    {
        internal LeanFinger(Vector2 position, bool overGui)
        {
            ScreenPosition = LastScreenPosition = position;
            IsOverGui = StartedOverGui = overGui;
        }

        /// <summary>Whether the pointer went down on the UI; the host's pointer keeps that until it is released.</summary>
        public bool IsOverGui { get; }

        public Vector2 ScreenPosition { get; internal set; }
        public Vector2 LastScreenPosition { get; internal set; }

        /// <summary>The movement since the last frame.</summary>
        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;

        internal bool StartedOverGui { get; }
        internal bool Up { get; set; }
    }

    public struct LeanFingerFilter
    {
        private readonly bool ignoreStartedOverGui;
        private List<LeanFinger> fingers;

        public LeanFingerFilter(bool newIgnoreStartedOverGui)
        {
            ignoreStartedOverGui = newIgnoreStartedOverGui;
            fingers = null;
        }

        /// <summary>The current fingers, less those that started over the GUI (when so set) or are being released (when asked).</summary>
        public List<LeanFinger> UpdateAndGetFingers(bool ignoreUpFingers = false)
        {
            fingers ??= new List<LeanFinger>();
            fingers.Clear();
            foreach (var finger in LeanTouch.Fingers)
            {
                if (!(ignoreStartedOverGui && finger.StartedOverGui) && !(ignoreUpFingers && finger.Up))
                {
                    fingers.Add(finger);
                }
            }

            return fingers;
        }
    }

    public static class LeanGesture
    {
        /// <summary>The fingers' average movement since the last frame; zero for none.</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count == 0)
            {
                return Vector2.zero;
            }

            var sum = Vector2.zero;
            foreach (var finger in fingers)
            {
                sum += finger.ScreenDelta;
            }

            return sum / fingers.Count;
        }
    }
}
