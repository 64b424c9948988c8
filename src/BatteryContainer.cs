/*
 * Keeps the ordered chain of batteries that rides along a spline, and decides the round's outcome
 * from how many remain. Index 0 is the head battery, cached in firstBattery. New batteries are
 * appended behind the tail, and removing the head promotes the next one. Awake wires game events
 * to the spline follower and to the finish flags, runs a per-frame speed update from game start,
 * and watches the list count to show the extra-battery offer, win or lose. Other components read
 * Batteries and FirstBattery every physics step to steer the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Dreamteck.Splines;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class BatteryContainer : Singleton<BatteryContainer>
{
    /// <summary>
    /// Ordered head to tail. Awake needs at least one entry here, because First() throws
    /// InvalidOperationException on an empty sequence.
    /// </summary>
    [SerializeField] private List<Battery> batteries = new List<Battery>();
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private GameManager gameManager;
    [SerializeField] private GameEvent onReachedFinish;
    [SerializeField] private Battery firstBattery;
    [SerializeField] private SplineFollower splineFollower;
    [SerializeField] private GameEvent onFinishAllSocketsReserved;
    [SerializeField] private GameEvent onFinishFulled;
    [SerializeField] private GameEvent onGameStart;
    [SerializeField] private GameEvent onGameEnded;
    [SerializeField] private GameEvent onReachedBulbFinish;
    [SerializeField] private GameEvent onReachedMobFinish;
    [SerializeField] private GameEvent onReachedFortuneFinish;
    [SerializeField] private GameEvent onFortuneFinishFulled;
    [SerializeField] private GameEvent onShowExtraBattery;
    
    /// <summary>
    /// Flipped by each spiral animation and passed to every battery's PlayRotateAnimation each
    /// physics step.
    /// </summary>
    private bool isRotated;
    /// <summary>
    /// These finish flags are set by the event subscriptions in Awake and read by the count
    /// observer; nothing here resets them.
    /// </summary>
    private bool isReachedMobFinish;
    private bool isReachedFinish;
    private bool isFinishBatteriesSpawned;
    private bool isReachedBulbFinish;
    private bool isFortuneFinishFulled;

    public void Clear()
    {
        Batteries.Clear();
    }

    public int GetBatteryCount()
    {
        return Batteries.Count;
    }

    public void Add(Battery battery)
    {
        Batteries.Add(battery);
    }

    public Battery GetBatteryByIndex(int index)
    {
        return Batteries[index];
    }

    public Battery GetFirstBattery()
    {
        return Batteries.First();
    }

    public Battery GetLastBattery()
    {
        return Batteries.Last();
    }

    public List<Battery> Batteries => batteries;
    public SplineFollower SplineFollower => splineFollower;
    public Battery FirstBattery => firstBattery;
    public bool IsRotated => isRotated;

    /// <summary>
    /// Appends one battery behind the tail and plays the collect effect at the head's position, not
    /// at the new battery's. The list must not be empty, because InstantiateBattery reads the last
    /// battery.
    /// </summary>
    public void SpawnBattery()
    {
        Add(InstantiateBattery());
        VFXSpawner.Instance.SpawnCollectFX(firstBattery.transform.position,firstBattery.transform.rotation,gameObject);
    }

    private void Awake()
    {
        // Spline following starts on game start and on a filled finish, and stops on game end and
        // on the all-sockets-reserved or fortune-filled finishes.
        onGameStart.Subscribe(unit => { splineFollower.follow = true; }).AddTo(this);

        // Speed updates run every frame from game start until the game ends or the fortune finish
        // fills; after that, followSpeed keeps its last value.
        Observable.EveryUpdate().SkipUntil(onGameStart)
            .TakeUntil(Observable.Merge(onGameEnded, onFortuneFinishFulled))
            .Subscribe(OnUpdate)
            .AddTo(this);

        onGameEnded.Subscribe(unit => { splineFollower.follow = false; }).AddTo(this);

        onFinishFulled.Subscribe(unit => { splineFollower.follow = true; }).AddTo(this);

        onFortuneFinishFulled.Subscribe(unit =>
        {
            isFortuneFinishFulled = true;
        }).AddTo(this);
        
        Observable.Merge(onFinishAllSocketsReserved, onFortuneFinishFulled)
            .Subscribe(a => { splineFollower.follow = false; })
            .AddTo(this);

        onReachedMobFinish.Subscribe(unit =>
        {
            // The mob finish disables the follower component itself, not only its follow flag.
            splineFollower.enabled = false;
            isReachedMobFinish = true;
        }).AddTo(this);

        // Any of the four finish kinds counts as a reached finish for the count observer below.
        Observable.Merge(onReachedFinish, onReachedBulbFinish, onReachedMobFinish, onReachedFortuneFinish)
            .Subscribe(unit => { isReachedFinish = true; }).AddTo(this);

        onReachedBulbFinish.Subscribe(unit => { isReachedBulbFinish = true; }).AddTo(this);

        // Caches and marks the head, so the serialized list must already contain it.
        firstBattery = GetFirstBattery();
        firstBattery.SetFirstBattery(true);

        // Physics.IgnoreLayerCollision is a global setting, so objects on layer 6 stop colliding
        // with each other across the whole scene.
        Physics.IgnoreLayerCollision(6, 6);

        // Runs whenever the battery count changes; UniRx polls the count once per frame.
        this.ObserveEveryValueChanged(container => container.Batteries.Count).Subscribe(i =>
        {
            // After a non-bulb finish, the extra-battery offer appears once, when only one battery
            // is left; isFinishBatteriesSpawned blocks any repeat.
            if (isReachedFinish && !isReachedBulbFinish && !isFinishBatteriesSpawned && i.Equals(1))
            {
                isFinishBatteriesSpawned = true;
                onShowExtraBattery.Raise();
                // Freezes scaled time; nothing in this class restores it.
                Time.timeScale = 0;
            }
            
            // An empty chain ends the round. With no finish reached it is a loss. After a mob
            // finish it is a win delayed by 1.25 s. After any other finish it is an immediate win,
            // unless the fortune finish has filled.
            if (i.Equals(0))
            {
                if (isReachedFinish)
                {
                    if (isReachedMobFinish)
                    {
                        // The timer is bound to this object, so destroying it within 1.25 s
                        // cancels the win.
                        Observable.Timer(TimeSpan.FromSeconds(1.25f)).Subscribe(l =>
                        {
                            gameManager.WinGame();
                        }).AddTo(this);

                        return;
                    }

                    if (!isFortuneFinishFulled) 
                        gameManager.WinGame();
                }
                else
                {
                    gameManager.LoseGame();
                }
            }
        }).AddTo(this);

        EventManager.Instance.OnStartSpiralAnimation.Subscribe(StartSpiralAnimation).AddTo(this);
    }

    /// <summary>
    /// Flips the rotation state and starts each battery's spiral with a delay that grows with its
    /// index; with SpiralAnimationDelay 0.1, the battery at index 3 starts 0.3 s after the head.
    /// </summary>
    private void StartSpiralAnimation(Unit obj)
    {
        isRotated = !isRotated;
        for (int i = 0; i < Batteries.Count; i++)
        {
            Batteries[i].StartSpiralAnimation(
                GameConfigsHandler.Instance.GameConfigs.SpiralAnimationDuration,
                i * GameConfigsHandler.Instance.GameConfigs.SpiralAnimationDelay);    
        }
        AudioManager.Instance.PlayJumpClip();
    }

    private void OnUpdate(long obj)
    {
        // Slows the follower as the head drifts from local z 0. With ForwardSpeed 10 and |z| 0.3,
        // the speed is 7; at |z| 1 or more, the raw value is zero or negative and the clamp keeps
        // it at MinSpeed or above.
        var z = Mathf.Abs(firstBattery.transform.localPosition.z);
        var speed = (1 - z) * gameConfigs.ForwardSpeed;
        speed = Mathf.Clamp(speed, gameConfigs.MinSpeed, gameConfigs.ForwardSpeed);
        splineFollower.followSpeed = speed;
    }

    private Battery InstantiateBattery()
    {
        // Works in the container's local space, so the new battery lands BatteryUpgradePosOffset
        // behind the tail along the container's z axis, whatever its world orientation.
        var localPosition = transform.InverseTransformPoint(GetLastBattery().transform.position);
        localPosition.z -= gameConfigs.BatteryUpgradePosOffset;
        var worldPosition = transform.TransformPoint(localPosition);
        var battery = PoolingSystem.Instance.InstantiateItem("Battery", worldPosition,
            GetLastBattery().transform.rotation);
        // The battery pops in from zero scale over 0.3 s through a DOTween tween.
        battery.transform.localScale = Vector3.zero;
        battery.transform.DOScale(Vector3.one, 0.3f);
        var batteryBehaviour = battery.GetComponent<Battery>();
        batteryBehaviour.OnSpawned();
        return batteryBehaviour;
    }

    /// <summary>
    /// Removes a battery and clears its head mark. If any remain, the new index-0 battery is
    /// marked, reparented under the container and re-initialised through OnSpawned. When the last
    /// battery is removed, firstBattery still refers to it.
    /// </summary>
    public void Remove(Battery battery)
    {
        Batteries.Remove(battery);
        battery.SetFirstBattery(false);
        if (batteries.Count > 0)
        {
            firstBattery = GetFirstBattery();
            firstBattery.SetFirstBattery(true);
            firstBattery.transform.parent = transform;
            firstBattery.OnSpawned();
        }
    }
}
