// Stand-in for Nice Vibrations 3.x (the vibration device): haptic requests are logged and recorded, nothing vibrates.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        Warning,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact,
        RigidImpact,
        SoftImpact,
        None
    }

    public static class MMNViOS
    {
        static MMNViOS()
        {
            EngineLoop.Resetting += () => Initializations = 0;
        }

        /// <summary>For the host: how often the iOS haptics engine was asked to start.</summary>
        public static int Initializations { get; private set; }

        public static void iOSInitializeHaptics()
        {
            Initializations++;
            Debug.Log("[NiceVibrations] iOS haptics engine initialised");
        }
    }

    public static class MMVibrationManager
    {
        private static readonly List<HapticTypes> haptics = new List<HapticTypes>();

        static MMVibrationManager()
        {
            EngineLoop.Resetting += haptics.Clear;
        }

        /// <summary>For the host: every haptic asked for, in order.</summary>
        public static IReadOnlyList<HapticTypes> Haptics => haptics;

        public static void Haptic(HapticTypes type)
        {
            haptics.Add(type);
            Debug.Log($"[NiceVibrations] The device vibrates: {type}");
        }
    }
}
