/*
 * Drives the main camera through a run and its finish. Each frame it holds the camera at the first
 * battery's height plus an offset, and it widens the field of view as batteries are added. On
 * reaching the finish it stops following and rises. When the finish fills, it returns to the
 * battery and resumes following, and a win with a filled finish starts a back-and-forth spin.
 */
using DG.Tweening;
using GameAssets.Scripts;
using GameAssets.Scripts.Level;
using ScriptableObjectArchitecture;
using UnityEngine;
using UnityEngine.Animations;
using UniRx;
using Debug = UnityEngine.Debug;

public class VerticalFinisCameraController : MonoBehaviour
{
    [SerializeField] private GameEvent onReachedFinish;
    [SerializeField] private ParentConstraint parentConstraint;
    [SerializeField] private GameEvent onGameEnded;
    [SerializeField] private GameEvent onGameWon;
    [SerializeField] private GameEvent onGameLost;
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private GameEvent onFinishFulled;
    private Camera camera;
    private Tween tween;
    private bool isFinishFulled;
    private bool isReachedFinish;
    
    private void Awake()
    {
        camera = Camera.main;
        var defaultFOV = camera.fieldOfView;
        
        Singleton<BatteryContainer>.Instance.Batteries.ObserveEveryValueChanged(list => list.Count).Subscribe(i =>
        {
            // The target is the default view plus the battery count divided by the config divider.
            // With a default of 60 and a divider of 2, 10 batteries give 65, while 60 batteries
            // give 90, which the callback caps at 85.
            DOVirtual.Float(camera.fieldOfView,defaultFOV+(i/gameConfigs.CameraZoomOutDivider),gameConfigs.CameraZoomOutDuration,value =>
            {
                if(value>85)
                {
                    value = 85;
                }
                camera.fieldOfView = value;
            });
        }).AddTo(this);

        onFinishFulled.Subscribe(unit =>
        {
            isFinishFulled = true;
            var position = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position;

            position.y = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position.y +
                         gameConfigs.CameraBatteryYOffset;

            // Killing the rise first keeps it from fighting the move back down to the battery.
            tween?.Kill();
            transform.DOLocalMove(position, 0.3f).OnComplete(() =>
            {
                parentConstraint.enabled=true;
                // Clearing the flag lets Update follow the battery height again.
                isReachedFinish = false;
            });
        }).AddTo(this);
        
        onReachedFinish.Subscribe(unit =>
        {
            isReachedFinish = true;
            parentConstraint.enabled = false;
            // The tween is speed-based, so CameraFinishRiseSpeed is units per second toward y =
            // 50.
            tween =transform.DOMoveY(50, gameConfigs.CameraFinishRiseSpeed).SetSpeedBased();
        }).AddTo(this);

        onGameEnded.Subscribe(unit => { tween.Kill(); }).AddTo(this);

        onGameLost.Subscribe(unit =>
        {
            parentConstraint.enabled = false;
        }).AddTo(this);

        onGameWon.Subscribe(unit =>
        {
            parentConstraint.enabled = false;

            if (isFinishFulled)
            {
                // Swings to 170 degrees about the up axis and back, 3 seconds each way, with no
                // end.
                transform.DORotate(Vector3.up * 170, 3, RotateMode.Fast)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.Linear);
            }
        }).AddTo(this);
    }

    private void Update()
    {
        if(isReachedFinish)
        {
            return;
        }
            
        var position = transform.position;
        
        position.y = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position.y +
                     gameConfigs.CameraBatteryYOffset;

        transform.position = position;
    }
}
