/*
 * Drives the battery chain each physics step from game start to game end: it steers the head
 * battery from touch input, and makes every later battery follow the one ahead of it. Finish
 * events switch steering off and on. Reaching a finish stops steering and tweens the head to local
 * x 0; a filled finish restarts it; the mob finish stops both steering and chain following. Start
 * also sets the global frame rate and gravity and caches BatteryContainer, so the container must
 * exist by then.
 */
using DG.Tweening;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;

public class MovementHandler : MonoBehaviour
{
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private GameEvent onGameStart;
    [SerializeField] private GameEvent onGameEnded;
    [SerializeField] private GameEvent onReachedFinish;
    [SerializeField] private GameEvent onReachedBulbFinish;
    [SerializeField] private GameEvent onFinishFulled;
    [SerializeField] private GameEvent onLevelLoaded;
    [SerializeField] private GameEvent onReachedMobFinish;

    private readonly Lean.Touch.LeanFingerFilter use = new(true);

    private Vector3 remainingTranslation;

    private float tiltVelocity;

    private float clampedX;
    private float horizontalMoveSpeed;
    private bool isFingerDown;

    private bool isReachedMobFinish;
    private bool isReachedFinish;
    private bool enableMovement = true;
    private BatteryContainer batteryContainer;
    /// <summary>
    /// Assigned in Start, so it stays null until this component's first Start runs.
    /// </summary>
    public static MovementHandler Instance;
    private float moveToCenterSpeed;

    private void Start()
    {
        Instance = this;
        moveToCenterSpeed = gameConfigs.MoveToCenterSpeed;
        // After the bulb finish, the centering speed is fixed at 1, the sideways limit widens to 5
        // and wall checks are switched on.
        onReachedBulbFinish.Subscribe(unit => { moveToCenterSpeed = 1; }).AddTo(this);
        clampedX = gameConfigs.ClampedXValue;
        horizontalMoveSpeed = gameConfigs.HorizontalMovementSpeed;
        Application.targetFrameRate = 60;
        batteryContainer = Singleton<BatteryContainer>.Instance;
        // Replaces the scene-wide gravity with a straight-down vector whose strength comes from
        // the config.
        Physics.gravity = Vector3.down * gameConfigs.Gravity;

        Lean.Touch.LeanTouch.OnFingerDown += OnFingerDown;
        Lean.Touch.LeanTouch.OnFingerUp += OnFingerUp;

        onFinishFulled.Subscribe(unit => { enableMovement = true; }).AddTo(this);

        onReachedMobFinish.Subscribe(unit =>
        {
            isReachedMobFinish = true;
            enableMovement = false;
        }).AddTo(this);

        onReachedFinish.Subscribe(unit =>
        {
            enableMovement = false;
            batteryContainer.FirstBattery.transform.DOLocalMoveX(0, 0.3f);
        }).AddTo(this);

        onReachedBulbFinish.Subscribe(unit =>
        {
            clampedX = 5;
            isReachedFinish = true;
        }).AddTo(this);

        Observable.EveryFixedUpdate()
            .SkipUntil(onGameStart).TakeUntil(onGameEnded).Subscribe(OnFixedUpdate).AddTo(this);
    }

    private void OnFingerUp(Lean.Touch.LeanFinger obj) => isFingerDown = false;

    private void OnFingerDown(Lean.Touch.LeanFinger obj) => isFingerDown = true;

    private void OnFixedUpdate(long obj)
    {
        MoveFirstBattery();
        SetBatteryPositions();
    }

    /// <summary>
    /// From index 1 onward, each battery gets its predecessor's world position and rigidbody
    /// rotation, plus the shared rotate-animation state. With a single battery, only the head's
    /// animation runs; after the mob finish, nothing runs.
    /// </summary>
    private void SetBatteryPositions()
    {
        if (isReachedMobFinish) return;
        batteryContainer.FirstBattery.PlayRotateAnimation(Singleton<BatteryContainer>.Instance.IsRotated);

        var count = batteryContainer.Batteries.Count;
        if (count <= 1) return;
        for (int i = 1; i < count; i++)
        {
            var currentBattery = batteryContainer.Batteries[i];
            var previousBattery = batteryContainer.Batteries[i - 1];

            currentBattery.PlayRotateAnimation(Singleton<BatteryContainer>.Instance.IsRotated);
            currentBattery.UpdateWorldTransformation(previousBattery.transform.position, previousBattery.Rigidbody.rotation);
        }
    }
    
    private void MoveFirstBattery()
    {
        // The screen delta is read every step, even while steering is off.
        var screenDelta = Lean.Touch.LeanGesture.GetScreenDelta(use.UpdateAndGetFingers(false));

        // Centering, ground checks and down force apply only while movement is enabled. Sideways
        // drag also needs a held finger, and wall checks need the bulb finish.
        if (enableMovement)
        {
            batteryContainer.FirstBattery.SetCenterPosition(moveToCenterSpeed);

            if (isFingerDown)
                batteryContainer.FirstBattery.MoveHorizontal(screenDelta, clampedX, horizontalMoveSpeed);

            if (isReachedFinish)
                batteryContainer.FirstBattery.CheckWall(clampedX);

            batteryContainer.FirstBattery.CheckGround();

            // Tilt is called only on steps with no drag, so it always receives a zero delta.
            if (screenDelta == Vector2.zero)
                batteryContainer.FirstBattery.Tilt(screenDelta);

            batteryContainer.FirstBattery.AddDownForce();
        }
    }

    private void OnDisable()
    {
        Lean.Touch.LeanTouch.OnFingerDown -= OnFingerDown;
        Lean.Touch.LeanTouch.OnFingerUp -= OnFingerUp;
    }

    /// <summary>
    /// Lets other components switch steering; a later finish event can overwrite this value.
    /// </summary>
    public void SetMovement(bool enable)
    {
        enableMovement = enable;
    }
}
