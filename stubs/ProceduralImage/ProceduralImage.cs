// Stand-in for Procedural UI Image: the corner-radius modifier base class and its ModifierID attribute.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        /// <summary>The radius of each corner for the given rect: x top-left, y top-right, z bottom-right, w bottom-left.</summary>
        public abstract Vector4 CalculateRadius(Rect imageRect);
    }

    /// <summary>The name a modifier is listed under.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModifierID : Attribute
    {
        public ModifierID(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
