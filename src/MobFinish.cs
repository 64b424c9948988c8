/*
 * A Finish that, on top of the base enable setup, turns its virtual camera on whenever the
 * reached-mob-finish event is raised.
 */
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class MobFinish : Finish {
    [SerializeField] private GameObject virtualCam;
    [SerializeField] private GameEvent onReachedMobFinish;

    protected override void OnEnable() {
        base.OnEnable();
        this.onReachedMobFinish.Subscribe(unit => {
            virtualCam.SetActive(true);
        }).AddTo(this);
    }
}
