/*
 * Turns the battery chain into a throwing queue once the mob finish is reached. This object moves
 * under BatteryContainer to the head battery's local position and takes every battery as a child,
 * tweening each onto its center line over 0.5 s. Throwing is enabled 0.6 s later, just after the
 * tweens end. From the mob finish until the game ends, each physics step a horizontal drag slides
 * the queue sideways. While a finger is held, the head battery is thrown at a fixed interval and
 * the queue creeps forward.
 */
using System;
using DG.Tweening;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class BatteryThrowHandler : MonoBehaviour
{
    [SerializeField] private GameEvent onReachedMobFinish;
    [SerializeField] private GameEvent onGameEnded;
    [SerializeField] private GameEvent onSpawnedExtraBatteries;
    [SerializeField] private GameConfigs gameConfigs;

    private bool isReadyToThrow;
    private bool isReachedMobFinish;

    private Lean.Touch.LeanFingerFilter use = new Lean.Touch.LeanFingerFilter(true);

    /// <summary>
    /// Starts at 1, so if BatteryThrowInterval is 1 s or less the first held step throws at once;
    /// later throws wait a full interval.
    /// </summary>
    private float throwTimer = 1;
    private bool isFingerDown;

    private void OnEnable()
    {
        // Batteries added after the mob finish join the queue the same way; before that finish the
        // event is ignored.
        onSpawnedExtraBatteries.Subscribe(unit =>
        {
           if (!isReachedMobFinish) return;
           Singleton<BatteryContainer>.Instance.Batteries.ForEach( battery =>
           {
               battery.transform.parent = transform;
               battery.transform.DOLocalMoveX(0, .5f);
               battery.transform.DOLocalRotate(Vector3.zero, 0.5f);
           });  
        }).AddTo(this);
        
        onReachedMobFinish.Subscribe(unit =>
        {
            isReachedMobFinish = true;
            transform.parent = Singleton<BatteryContainer>.Instance.transform;
            transform.localPosition =
                Singleton<BatteryContainer>.Instance.FirstBattery.transform.localPosition;
            transform.localEulerAngles = Vector3.zero;
            Singleton<BatteryContainer>.Instance.Batteries.ForEach( battery =>
            {
                battery.transform.parent = transform;
                battery.transform.DOLocalMoveX(0, .5f);
                battery.transform.DOLocalRotate(Vector3.zero, 0.5f);
            });
            Observable.Timer(TimeSpan.FromSeconds(0.6f)).Subscribe(l => { isReadyToThrow = true; })
                .AddTo(this);
        }).AddTo(this);

        Observable.EveryFixedUpdate().SkipUntil(onReachedMobFinish).TakeUntil(onGameEnded).Subscribe(OnFixedUpdate)
            .AddTo(this);

        Lean.Touch.LeanTouch.OnFingerDown += OnFingerDown;
        Lean.Touch.LeanTouch.OnFingerUp += OnFingerUp;
    }

    private void OnFingerUp(Lean.Touch.LeanFinger obj) => isFingerDown = false;

    private void OnFingerDown(Lean.Touch.LeanFinger obj) => isFingerDown = true;

    private void OnFixedUpdate(long obj)
    {
        var screenDelta = Lean.Touch.LeanGesture.GetScreenDelta(use.UpdateAndGetFingers(false));

        MoveHorizontal(screenDelta, gameConfigs.ClampedXValue, gameConfigs.HorizontalMovementSpeed);

        if (isReadyToThrow)
            if (isFingerDown)
                StartThrowing();
    }

    /// <summary>
    /// Caps the drag at ±30 per step, then lerps toward that offset and clamps the result to
    /// ±clampedX. Time.deltaTime here is the fixed step, because this runs in FixedUpdate. Example:
    /// with HorizontalMovementSpeed 5 and a 0.02 s step, a 50 px drag is cut to 30 and moves the
    /// queue 3 units.
    /// </summary>
    private void MoveHorizontal(Vector2 screenDelta, float clampedX, float horizontalSpeed)
    {
        if (screenDelta != Vector2.zero)
        {
            if (screenDelta.x > 30)
                screenDelta.x = 30;
            if (screenDelta.x < -30)
                screenDelta.x = -30;

            var newLocalPosition = transform.localPosition;
            newLocalPosition.x += screenDelta.x;

            var step = horizontalSpeed * Time.deltaTime;
            var newPosition = Vector3.Lerp(transform.localPosition, newLocalPosition, step);

            newPosition.x = Mathf.Clamp(newPosition.x, -clampedX, clampedX);
            transform.localPosition = newPosition;
        }
    }

    /// <summary>
    /// The timer only advances while a finger is held, so releasing pauses the interval rather than
    /// resetting it. If the current head already reports IsThrowed, the throw is skipped but the
    /// timer still resets.
    /// </summary>
    private void StartThrowing()
    {
        throwTimer += Time.deltaTime;
        if (throwTimer >= gameConfigs.BatteryThrowInterval)
        {
            throwTimer = 0;
            if (!Singleton<BatteryContainer>.Instance.FirstBattery.IsThrowed)
            {
                Singleton<BatteryContainer>.Instance.FirstBattery.Throw();
            }
        }

        // Aims one unit ahead on local z and lerps toward that point, so each step moves the queue
        // forward by ThrowQueueSpeed times the step, as a fraction of a unit: 0.1 with speed 5 and
        // a 0.02 s step.
        var target = Vector3.forward;
        target.x = transform.localPosition.x;
        target.y = transform.localPosition.y;
        target.z += transform.localPosition.z;
        transform.localPosition = Vector3.Lerp(transform.localPosition, target,
            gameConfigs.ThrowQueueSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Removes the static Lean Touch handlers that OnEnable added.
    /// </summary>
    private void OnDisable()
    {
        Lean.Touch.LeanTouch.OnFingerDown -= OnFingerDown;
        Lean.Touch.LeanTouch.OnFingerUp -= OnFingerUp;
    }
}
