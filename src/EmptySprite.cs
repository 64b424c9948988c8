/*
 * Loads a default sprite from Resources on first use and caches it. IsEmptySprite compares a
 * sprite by reference against that cached sprite.
 */
using UnityEngine;

public static class EmptySprite
{
  private static Sprite instance;

  public static Sprite Get()
  {
    if (instance == null)
      instance = Resources.Load<Sprite>("procedural_ui_image_default_sprite");
    return instance;
  }

  public static bool IsEmptySprite(Sprite s)
  {
    if (Get() == s)
      return true;
    return false;
  }
}
