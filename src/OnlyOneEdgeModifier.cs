/*
 * Procedural image modifier that rounds only the two corners along the chosen edge and leaves the
 * other two square. Top sets x and y, Right sets y and z, Bottom sets z and w, and Left sets x and
 * w. These pairs fit a clockwise corner order starting at top-left.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Only One Edge")]
public class OnlyOneEdgeModifier : ProceduralImageModifier
{
  [SerializeField]
  private float radius;
  [SerializeField]
  private ProceduralImageEdge side;

  public float Radius
  {
    get => radius;
    set => radius = value;
  }

  public ProceduralImageEdge Side
  {
    get => side;
    set => side = value;
  }

  public override Vector4 CalculateRadius(Rect imageRect)
  {
    switch (this.side)
    {
      case ProceduralImageEdge.Top:
        return new Vector4(radius, radius, 0.0f, 0.0f);
      case ProceduralImageEdge.Bottom:
        return new Vector4(0.0f, 0.0f, radius, radius);
      case ProceduralImageEdge.Left:
        return new Vector4(radius, 0.0f, 0.0f, radius);
      case ProceduralImageEdge.Right:
        return new Vector4(0.0f, radius, radius, 0.0f);
      // An enum value outside the four edges gives all-zero radii, so every corner stays square.
      default:
        return new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
    }
  }

  public enum ProceduralImageEdge
  {
    Top,
    Bottom,
    Left,
    Right,
  }
}
