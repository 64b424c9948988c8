using System;
using System.Collections.Generic;
using DG.Tweening;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;
#if MODULE_CINEMACHINE
using Cinemachine;
#endif

public class FortuneFinish : Finish {
    [SerializeField] private List<Transform> batterySockets;
    [SerializeField] private GameEvent onFortuneFulled;
    [SerializeField] private GameEvent onStartSpin;
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private GameObject virtualCam;
    [SerializeField] private Transform bonusWheelContainer;
    [SerializeField] private Rigidbody needle;
    private int emptySocketIndex;
    private bool isFulled, isComplete;

    private bool isSpinned;

    private Vector3 bonusWheelDestPos;

    private void OnEnable() {
        needle.freezeRotation = true;
        bonusWheelDestPos = bonusWheelContainer.transform.localPosition;
        IsVertical = true;
        Observable.EveryUpdate()
            .TakeUntil(onStartSpin)
            .Subscribe(OnUpdate)
            .AddTo(this);
    }

    private void OnUpdate(long obj) {
        bonusWheelContainer.transform.localPosition =
            Vector3.Lerp(bonusWheelContainer.transform.localPosition, bonusWheelDestPos, 1);
    }

    protected override void OnReachedFinish(Collider other) {
        base.OnReachedFinish(other);
        Battery battery = other.GetComponent<Battery>();
        if (!isFulled) {
            if (emptySocketIndex < batterySockets.Count) {
                BatteryContainer.Instance.Remove(battery);
                AudioManager.Instance.PlayFinishSocketClip();
                battery.OnTriggerToy(batterySockets[emptySocketIndex], () => {
                    if (emptySocketIndex > 15) {
                        needle.freezeRotation = false;
                    }

                    RiseBonusWheelContainer();
                }, true);
            }

            emptySocketIndex++;

            if (emptySocketIndex >= batterySockets.Count) {
                isFulled = true;
            }

            if (isFulled && !isComplete) {
                isComplete = true;
                BatteryContainer.Instance.Batteries.ForEach(remainingBattery => { remainingBattery.gameObject.SetActive(false); });
                virtualCam.SetActive(true);

                onFortuneFulled?.Raise();
                Observable.Timer(TimeSpan.FromSeconds(1f))
                    .Subscribe(l => { onStartSpin.Raise(); })
                    .AddTo(this);
            }
        }
    }

    private void RiseBonusWheelContainer() {
        var rise = 10f / batterySockets.Count;
        var pos = bonusWheelContainer.transform.localPosition;
        pos.y += rise;
        bonusWheelDestPos = pos;
    }
}
