/*
 * Plays haptic feedback through Nice Vibrations, gated by a switch kept in PlayerPrefs. Enabling
 * the component registers it as the static Instance and initialises iOS haptics. Each impact
 * method passes through Haptic, which plays only while IsActive reports the switch as on.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

namespace GameAssets.Scripts
{
    public class HapticController : MonoBehaviour
    {
        public static HapticController Instance { get; private set; }

        /// <summary>
        /// The value is stored inverted: 0 means vibration on and 1 means off. A missing key reads
        /// as 0, so haptics start on.
        /// </summary>
        private const string vibrationKey = "vibrate-enabled";

        private void OnEnable()
        {
            Instance = this;
            MMNViOS.iOSInitializeHaptics();
        }
        private void Haptic(HapticTypes types)
        {
            if (IsActive())
            {
                MMVibrationManager.Haptic(types);
            }
        }
        public void EnableHaptic()
        {
            PlayerPrefs.SetInt(vibrationKey, 0);
        }
        public void DisableHaptic()
        {
            PlayerPrefs.SetInt(vibrationKey, 1);
        }
        public bool IsActive()
        {
            return PlayerPrefs.GetInt(vibrationKey, 0) == 0;
        }

        public void MediumImpact()
        {
            Haptic(HapticTypes.MediumImpact);
        }
        public void HeavyImpact()
        {
            Haptic(HapticTypes.HeavyImpact);
        }
        public void SelectionImpact()
        {
            Haptic(HapticTypes.Selection);
        }
        public void SoftImpact()
        {
            Haptic(HapticTypes.SoftImpact);
        }
    }
}
