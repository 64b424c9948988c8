/*
 * Fills a toy with batteries. When the container's first battery enters the trigger, the toy is
 * pushed forward; while sockets remain, that battery leaves the container and moves into the next
 * socket. emptySocketIndex reserves sockets at trigger time, while coverAnimationSocketIndex
 * counts batteries that have finished moving. When every socket has finished, OnFilled raises
 * onFilled, closes the cover and lifts the toy. It may also show the save-the-battery button.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameAssets.Scripts;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class Toy : MonoBehaviour
{
    [SerializeField]
    private Collider baseCollider;

    [SerializeField]
    private List<Transform> batterySockets;

    [SerializeField]
    private Transform cover;

    [SerializeField]
    private Transform root;

    [SerializeField]
    private UnityEvent onFilled;

    /// <summary>
    /// Next socket to assign. It advances at trigger time, so a second battery arriving before the
    /// first has landed gets the following socket.
    /// </summary>
    private int emptySocketIndex;

    /// <summary>
    /// Counts finished battery moves. With three sockets, OnFilled runs after the third callback,
    /// not at the third trigger.
    /// </summary>
    private int coverAnimationSocketIndex;

    private IDisposable disposable;

    private Vector3 defaultScale;

    private Tween popTween;

    private void OnEnable()
    {
        // The scale captured here is what PlayPopAnimation resets to before each punch.
        defaultScale = root.localScale;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Battery"))
        {
            var battery = other.GetComponent<Battery>();

            // Only the container's first battery is taken; other batteries entering the trigger
            // are ignored.
            if (battery.Equals(BatteryContainer.Instance.FirstBattery))
            {
                // SetRelative makes this a move by forward times ToyPushValue over 0.2 seconds. It
                // happens even when every socket is already taken.
                transform.DOMove(transform.forward * GameConfigsHandler.Instance.GameConfigs.ToyPushValue, .2f).SetRelative();

                if (emptySocketIndex < batterySockets.Count)
                {
                    PlayPopAnimation();
                    BatteryContainer.Instance.Remove(battery);
                    HapticController.Instance.MediumImpact();
                    AudioManager.Instance.PlaySocketClip();
                    battery.OnTriggerToy(batterySockets[emptySocketIndex], () =>
                    {
                        coverAnimationSocketIndex++;
                        if (coverAnimationSocketIndex >= batterySockets.Count)
                        {
                            OnFilled();
                        }
                    });
                    emptySocketIndex++;
                }
            }
        }
    }

    private void OnFilled()
    {
        onFilled?.Invoke();
        baseCollider.enabled = false;
        cover.DOLocalRotate(Vector3.zero, GameConfigsHandler.Instance.GameConfigs.ToyCoverAnimationDuration)
            .SetEase(Ease.Linear);
        root.DOLocalMoveZ(GameConfigsHandler.Instance.GameConfigs.ToyForwarAnimationZValue,
                GameConfigsHandler.Instance.GameConfigs.ToyAnimationDuration)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(GameConfigsHandler.Instance.GameConfigs.ToyForwardAnimationEase).SetRelative();
        
        // Rises 50 units relative to the current height. On completion, x and z are reset to 0
        // while the risen y is kept.
        transform.DOMoveY(50, GameConfigsHandler.Instance.GameConfigs.ToyAnimationDuration)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(GameConfigsHandler.Instance.GameConfigs.ToyUpAnimationEase)
            .SetRelative()
            .OnComplete(() =>
            {
                var position = Vector3.zero;
                position.y = transform.position.y;
                transform.position = position;
            });

        // The save button appears only for toys with at least SocketCountToShowSaveBatteriesButton
        // sockets, and it receives the socket count.
        if (batterySockets.Count >= GameConfigsHandler.Instance.GameConfigs
                .SocketCountToShowSaveBatteriesButton)
        {
            GameAssets.Scripts.UI.InGamePanel.Instance.ShowSaveTheBatteryButton(batterySockets.Count);
        }
    }

    private void PlayPopAnimation()
    {
        // Killing the running punch and restoring defaultScale first keeps rapid hits from
        // stacking punches and drifting the scale.
        popTween?.Kill();
        root.localScale = defaultScale;
        popTween = root.DOPunchScale(Vector3.one * .1f, .25f, 10);
    }
}
