/*
 * Procedural image modifier that returns the serialized per-corner radius vector unchanged,
 * whatever the rect size. In the editor, OnValidate clamps each of the four components to zero or
 * above.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Free")]
public class FreeModifier : ProceduralImageModifier
{
  [SerializeField]
  private Vector4 radius;

  public Vector4 Radius
  {
    get => this.radius;
    set => this.radius = value;
  }

  public override Vector4 CalculateRadius(Rect imageRect) => this.radius;

  protected void OnValidate()
  {
    this.radius.x = Mathf.Max(0.0f, this.radius.x);
    this.radius.y = Mathf.Max(0.0f, this.radius.y);
    this.radius.z = Mathf.Max(0.0f, this.radius.z);
    this.radius.w = Mathf.Max(0.0f, this.radius.w);
  }
}
