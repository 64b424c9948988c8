/*
 * Sets the Camera on this GameObject to the aspect ratio held in a shared FloatVariable, once, in
 * Awake. The camera reference is cached in OnValidate and fetched again in Awake if it is still
 * null.
 */
using ScriptableObjectArchitecture;
using UnityEngine;

namespace IxraLin.Game.AspectSetter
{
    [AddComponentMenu("Framework/Camera/"+ "CameraAspectSetter")]
    [RequireComponent(typeof(Camera))]
    public class CameraAspectSetter : MonoBehaviour
    {
        [SerializeField] private FloatVariable aspect;
        private Camera camera;
        
        private void OnValidate()
        {
            camera = GetComponent<Camera>();
        }

        private void Awake()
        {
            if (camera == null)
            {
                camera = GetComponent<Camera>();
            }

            camera.aspect = aspect.Value;
        }
    }
}
