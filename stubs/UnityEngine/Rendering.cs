// Stand-in for Unity's rendering, audio and asset types, kept as plain data (no renderer, no audio device).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        public Color backgroundColor { get; set; }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => EngineLoop.AllObjects().Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>A perspective ray from the camera through a screen pixel (origin at the bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * aspect, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 pixels here, whereas Unity reports the size of the
        /// real display or window. The camera's aspect (0.5625) and ScreenPointToRay are computed
        /// from these fixed values.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; } = true;
        public static Color fogColor { get; set; }
    }

    /// <summary>
    /// Mesh, Texture, Sprite and AudioClip carry no data in this stub, unlike Unity's classes,
    /// which hold the asset contents.
    /// </summary>
    public sealed class Mesh : Object
    {
    }

    public class Texture : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Vector2 mainTextureOffset { get; set; }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var color) ? color : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var texture) ? texture : null;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial
        {
            get => sharedMaterials.FirstOrDefault();
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials { get; set; } = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public struct AnimatorClipInfo
    {
    }

    /// <summary>Keeps its settings, remembers and prints every clip played; there is no audio device.</summary>
    public sealed class AudioSource : Behaviour
    {
        public readonly List<(AudioClip clip, float pitch)> played = new List<(AudioClip, float)>();
        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;
        public bool mute { get; set; }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add((clip, pitch));
            Debug.Log($"[AudioSource] Plays {clip.name} at pitch {pitch.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)}" +
                      (mute ? ", muted" : ""));
        }
    }
}

namespace UnityEngine.Animations
{
    [System.Flags]
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }

    /// <summary>
    /// Moves its object with the source on the constrained axes and turns it with it, keeping the offset it
    /// had when the constraint first ran.
    /// </summary>
    public sealed class ParentConstraint : Behaviour
    {
        public Transform source;
        public Axis translationAxis = Axis.X | Axis.Y | Axis.Z;
        private bool hasOffset;
        private Vector3 offset;
        private Quaternion rotationOffset;

        private void LateUpdate()
        {
            if (source == null)
            {
                return;
            }

            if (!hasOffset)
            {
                hasOffset = true;
                offset = source.InverseTransformPoint(transform.position);
                rotationOffset = Quaternion.Inverse(source.rotation) * transform.rotation;
            }

            var target = source.TransformPoint(offset);
            var position = transform.position;
            transform.position = new Vector3(
                (translationAxis & Axis.X) != 0 ? target.x : position.x,
                (translationAxis & Axis.Y) != 0 ? target.y : position.y,
                (translationAxis & Axis.Z) != 0 ? target.z : position.z);
            // Rotation follows the source on all three axes here. This stub has no rotationAxis
            // setting, unlike Unity's ParentConstraint.
            transform.rotation = source.rotation * rotationOffset;
        }
    }
}
