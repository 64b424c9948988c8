/*
 * Procedural image modifier that gives all four corners the same serialized radius, whatever the
 * image rect size.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Uniform")]
public class UniformModifier : ProceduralImageModifier
{
  [SerializeField]
  private float radius;

  public float Radius
  {
    get => this.radius;
    set => this.radius = value;
  }

  public override Vector4 CalculateRadius(Rect imageRect)
  {
    return new Vector4(radius, radius, radius, radius);
  }
}
