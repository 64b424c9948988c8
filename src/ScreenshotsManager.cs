/*
 * Declares ScreenshotsManager as a Singleton of itself, adding no members of its own.
 */
using IxraLin.Game;
using UnityEngine;

public class ScreenshotsManager : Singleton<ScreenshotsManager>
{
}
