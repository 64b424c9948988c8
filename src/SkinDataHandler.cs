/*
 * Publishes the most recently enabled instance as the static Instance, giving other code access to
 * the SkinData asset.
 */
using UnityEngine;

public class SkinDataHandler : MonoBehaviour
{
    public SkinData SkinData;

    public static SkinDataHandler Instance;

    private void OnEnable()
    {
        Instance = this;
    }
}
