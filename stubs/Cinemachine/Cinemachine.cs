// Stand-in for Cinemachine 2.x: a virtual camera holding its lens settings; nothing drives a camera.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        /// <summary>A field, as in Cinemachine 2.x, so scripts can assign m_Lens.FieldOfView. A new camera's lens has 40 degrees.</summary>
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40 };
    }
}
