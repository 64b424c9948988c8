using UnityEngine;

namespace GameAssets.Scripts.Level
{
    /// <summary>
    /// Root of a level scene. Its platforms are listed in track order.
    /// </summary>
    public class EnvironmentRoot : MonoBehaviour
    {
        [SerializeField] private PlatformInfo[] platformInfos;

        public PlatformInfo[] PlatformInfos => platformInfos;
    }
}
