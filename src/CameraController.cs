/*
 * Drives the camera rig from game events. Until the finish is reached, FixedUpdate keeps the rig
 * level with the first battery plus an offset. Meanwhile the lens zooms out as the battery count
 * grows. Later events release the parent constraint, raise the rig on vertical finishes, or track
 * the battery smoothly. After a filled finish, the rig spins on a win. The shared tween and the
 * two flags carry state between these handlers.
 */
using Cinemachine;
using DG.Tweening;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;
using UnityEngine.Animations;
using Object = UnityEngine.Object;

public class CameraController : Singleton<CameraController>
{
    [SerializeField] private GameEvent onReachedFinish;
    [SerializeField] private ParentConstraint parentConstraint;
    [SerializeField] private GameEvent onGameEnded;
    [SerializeField] private GameEvent onGameWon;
    [SerializeField] private GameEvent onGameLost;
    [SerializeField] private GameAssets.Scripts.GameConfigs gameConfigs;

    [SerializeField] private GameEvent onFinishFulled;
    [SerializeField] private GameEvent onReachedMobFinish;

    [SerializeField] private GameEvent onReachedFortuneFinish;
    [SerializeField] private GameEvent onFortuneFinishFulled;

    [SerializeField] private CinemachineVirtualCamera virtualCamera;
    
    private Tween tween;
    private bool isFinishFulled;
    private bool isReachedFinish;

    private void Awake()
    {
        // Captured once so that each zoom is measured from the starting field of view, not from
        // the current one.
        var defaultFOV = virtualCamera.m_Lens.FieldOfView;

        // Checks the battery count every frame until the mob finish is reached. Each change tweens
        // the field of view to default + count / divider, capped at 85. For example, a default of
        // 60, 10 batteries and a divider of 2 give 65.
        Singleton<BatteryContainer>.Instance.Batteries.ObserveEveryValueChanged(list => list.Count).TakeUntil(onReachedMobFinish)
            .Subscribe(i =>
            {
                DOVirtual.Float(virtualCamera.m_Lens.FieldOfView, defaultFOV + i / gameConfigs.CameraZoomOutDivider, gameConfigs.CameraZoomOutDuration,
                    value =>
                    {
                        if (value > 85)
                            value = 85;
                        virtualCamera.m_Lens.FieldOfView = value;
                    });
            }).AddTo(this);

        onFinishFulled.Subscribe(unit =>
        {
            // This flag later decides whether a win starts the spin.
            isFinishFulled = true;
            var position = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position;
            position.y = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position.y + gameConfigs.CameraBatteryYOffset;
            // Kills any rise started at the finish so it does not fight this move.
            tween?.Kill();
            transform.DOLocalMove(position, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                // After the 0.3 s move, each fixed step closes a CameraSpeed fraction of the gap
                // to the battery, without the y offset. This continues until the game ends.
                Observable.EveryFixedUpdate().TakeUntil(onGameEnded).Subscribe(l =>
                {
                    var batteryPosition = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position;
                    transform.position = Vector3.Lerp(transform.position, batteryPosition, gameConfigs.CameraSpeed);
                }).AddTo(this);
            });
        }).AddTo(this);

        onReachedFinish.Subscribe(unit =>
        {
            // Stops FixedUpdate from pinning the rig's height to the battery.
            isReachedFinish = true;
            var finish = FindObjectOfType<Finish>();
            if (finish && finish.IsVertical)
            {
                parentConstraint.enabled = false;
                // Rises to world y 50 at a constant speed during fixed updates. The tween is kept
                // so later events can kill it.
                tween = transform.DOMoveY(50, gameConfigs.CameraFinishRiseSpeed).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed).SetSpeedBased();
            }
        }).AddTo(this);

        onGameEnded.Subscribe(unit =>
        {
            tween.Kill();
        }).AddTo(this);

        onGameLost.Subscribe(unit =>
        {
            parentConstraint.enabled = false;
        }).AddTo(this);

        onGameWon.Subscribe(unit =>
        {
            parentConstraint.enabled = false;
            if (isFinishFulled)
            {
                // Spins 170 degrees about y every 3 s, adding to the angle on each loop without
                // end.
                transform.DORotate(Vector3.up * 170, 3).SetLoops(-1, LoopType.Incremental)
                    .SetEase(Ease.Linear);
            }
        }).AddTo(this);

        onReachedMobFinish.Subscribe(unit =>
        {
            parentConstraint.enabled = false;
        }).AddTo(this);

        onFortuneFinishFulled.Subscribe(unit =>
        {
            parentConstraint.enabled = false;
        }).AddTo(this);

        EventManager.Instance.OnStartSpiralAnimation.Subscribe(unit =>
        {
            PlaySpeedEffect();
        }).AddTo(this);

    }

    private void PlaySpeedEffect()
    {
        // Two yoyo loops pull the camera to local z -7.5 over 1 s and back again.
        virtualCamera.transform.DOLocalMoveZ(-7.5f, 1).SetLoops(2, LoopType.Yoyo);
    }

    private void FixedUpdate()
    {
        if (isReachedFinish)
            return;

        // Only y is rewritten, so x and z stay with whatever the constraint or tweens set.
        var position = transform.position;
        position.y = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position.y + gameConfigs.CameraBatteryYOffset;
        transform.position = position;
    }
}
