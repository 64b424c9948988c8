/*
 * A vertical finish that seats arriving batteries into sockets in order. Once every socket is
 * used, the next arrival launches the lead battery and all the others toward the bonus point. The
 * lead's landing raises onFinishFulled, while the all-reserved event fires right away.
 */
using System.Collections.Generic;
using DG.Tweening;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UnityEngine;

public class VerticalFinish : Finish {
    [SerializeField] private List<Transform> batterySockets;
    [SerializeField] private GameEvent onFinishFulled;
    [SerializeField] private GameEvent onFinishAllSockectReserved;
    [SerializeField] private Transform bonusPoint;
    [SerializeField] private GameConfigs gameConfigs;
    
    private int emptySocketIndex;
    private bool isFulled, isJumped;

    private void OnEnable() {
        IsVertical = true;
    }

    protected override void OnReachedFinish(Collider other) {
        base.OnReachedFinish(other);
        Battery battery = other.GetComponent<Battery>();
        if (!isFulled) {
            if (emptySocketIndex < batterySockets.Count) {
                BatteryContainer.Instance.Remove(battery);
                HapticController.Instance.MediumImpact();
                AudioManager.Instance.PlayFinishSocketClip();
                battery.OnTriggerToy(batterySockets[emptySocketIndex], () => { }, true);
            }

            // The index advances on every arrival, and isFulled flips once it reaches the socket
            // count. With 4 sockets, the fifth arrival therefore takes the jump branch.
            emptySocketIndex++;
            if (emptySocketIndex >= batterySockets.Count) {
                isFulled = true;
            }
        }
        else {
            // isJumped makes sure only one arrival after filling starts the jumps; later arrivals
            // do nothing.
            if (!isJumped) {
                isJumped = true;
                // Each battery is kinematic during its DOJump so physics does not move it
                // mid-tween, and it gets its physics back on completion.
                BatteryContainer.Instance.FirstBattery.Rigidbody.isKinematic = true;
                BatteryContainer.Instance.FirstBattery.transform
                    .DOJump(bonusPoint.position, gameConfigs.JumpToBonusAreaPower, 1,
                        gameConfigs.BatteryFillDuration).OnComplete(() => {
                        BatteryContainer.Instance.FirstBattery.Rigidbody.isKinematic = false;
                        onFinishFulled.Raise();
                    });
                // The delay grows before each use, so the first remaining battery waits 0.02 s and
                // the third waits 0.06 s, which staggers the stream.
                float delay = 0;
                BatteryContainer.Instance.Batteries.ForEach(remainingBattery => {
                    delay += 0.02f;
                    remainingBattery.Rigidbody.isKinematic = true;
                    remainingBattery.transform
                        .DOJump(bonusPoint.position, gameConfigs.JumpToBonusAreaPower, 1,
                            gameConfigs.BatteryFillDuration).SetDelay(delay).OnComplete(() => {
                            remainingBattery.Rigidbody.isKinematic = false;
                        });
                });
                onFinishAllSockectReserved?.Raise();
            }
        }
    }
}
