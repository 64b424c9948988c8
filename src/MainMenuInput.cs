/*
 * Starts the game on a finger press that is not over the UI, but only once the level-loaded event
 * has fired. LeanTouch's global finger-down event is hooked while this is enabled and unhooked on
 * disable.
 */
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class MainMenuInput : MonoBehaviour {
    [SerializeField] private GameManager gameManager;
    [SerializeField] private GameEvent onLevelLoaded;
    private Lean.Touch.LeanFingerFilter filter = new Lean.Touch.LeanFingerFilter(true);
    private bool isLevelLoaded;

    private void OnEnable() {
        Lean.Touch.LeanTouch.OnFingerDown += OnFingerDown;
        this.onLevelLoaded.Subscribe(unit => { isLevelLoaded = true; }).AddTo(this);
    }

    private void OnFingerDown(Lean.Touch.LeanFinger obj) {
        // Presses that arrive before the level has loaded are dropped, not queued.
        if (!isLevelLoaded) return;
        var fingers = filter.UpdateAndGetFingers();
        if (fingers.Count > 0) {
            // Only the first filtered finger is checked, and a press over the UI does not start
            // the game.
            if (!fingers[0].IsOverGui) {
                gameManager.StartGame();
            }
        }
    }

    private void OnDisable() {
        Lean.Touch.LeanTouch.OnFingerDown -= OnFingerDown;
    }
}
