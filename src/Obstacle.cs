/*
 * Forwards each raised game-start event to the onStart UnityEvent that is wired up in the
 * Inspector.
 */
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class Obstacle : MonoBehaviour {
    [SerializeField] private UnityEvent onStart;
    [SerializeField] private GameEvent onGameStart;

    private void OnEnable() {
        this.onGameStart.Subscribe(unit => { onStart.Invoke(); }).AddTo(this);
    }
}
