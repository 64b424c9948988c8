/*
 * A singleton asset holding one ScreenshotsEditor instance, a serializable class that declares no
 * members.
 */
using IxraLin.Game;
using UnityEngine;

[CreateAssetMenu(fileName = "Screenshot")]
public class Screenshot : SingletonScriptableObject<Screenshot>
{
    public ScreenshotsEditor Screenshots = new ScreenshotsEditor();
}

[System.Serializable]
public class ScreenshotsEditor
{
}
