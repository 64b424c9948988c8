/*
 * Drives one battery in a chain held by BatteryContainer: it follows a reference pose, slides
 * sideways from screen drags while raycasting to stay clear of walls, and reacts to trigger tags.
 * Only the battery flagged as first handles slicers, jumps, overpasses and turns; every battery
 * handles collectables, sockets, gems and end colliders. Sockets, toys, obstacles and throws
 * detach it through BatteryContainer.Remove, and socketing and filling also make the rigidbody
 * kinematic and tween the battery to its new parent's origin. The model spins while
 * isRotateDisabled is false, and OnSpawned resets the flags when the object is reused.
 */
using System;
using AppAssets.Scripts;
using DG.Tweening;
using GameAssets.Scripts;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

public class Battery : MonoBehaviour
{
    public Rigidbody Rigidbody => rigidbody;
    
    [SerializeField] private Rigidbody rigidbody;
    [SerializeField] private Transform model;
    [SerializeField] private Collider baseCollider;
    [SerializeField] private Collider finishCollider;
    [SerializeField] private Transform batteryBaseModel;
    [SerializeField] private DOTweenAnimation rotateAnimation;
    [SerializeField] private Transform rayOrigin;
    [SerializeField] private Transform leftWallCheckPoint;
    [SerializeField] private Transform rightWallCheckPoint;
    [SerializeField] private MeshFilter meshFilter;
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Transform modelRoot;
    
    /// <summary>
    /// SmoothDampAngle state that Tilt carries from one call to the next.
    /// </summary>
    private float tiltVelocity;
    /// <summary>
    /// Set once the battery is socketed or has hit an obstacle. It blocks the spin and any second
    /// Socket trigger, and only OnSpawned clears it.
    /// </summary>
    private bool isDisabled;
    private bool isRotateDisabled;
    private bool isTurning;
    private bool isThrowed;
    private Vector3 remainingTranslation;

    public bool IsFirstBattery => isFirstBattery;
    public bool IsThrowed => isThrowed;

    private bool isFirstBattery;
    
    private Ray ray;
    private RaycastHit hit;
    
    private Tween popTween;
    private Sequence popSequence;
    private string clipName;
    private AnimatorClipInfo[] currentClipInfo;
    private Tween rotateTween;
    private Tween throwTween;
    
    /// <summary>
    /// The subscriptions end with this component through AddTo. ObserveEveryValueChanged polls the
    /// skin index each frame and pushes the current value when subscribed, so the chosen skin is
    /// applied at startup as well.
    /// </summary>
    private void Start()
    {
        EventManager.Instance.OnGameStart.Subscribe(unit =>
        {
            EnableRotateAnimation();
        }).AddTo(this);
        
        EventManager.Instance.OnGameEnded.Subscribe(unit =>
        {
            rotateTween.Kill();
        }).AddTo(this);
        
        SkinDataHandler.Instance.SkinData.ObserveEveryValueChanged(data => data.CurrentSkinIndex)
            .Subscribe(ChangeBatterySkin).AddTo(this);
    }

    /// <summary>
    /// An index past the end of the mesh list falls back to 0, so 15 with 12 meshes shows mesh 0.
    /// Child 0 of the mesh object is shown only for index 9. Indexes 10 and 11 get their own
    /// material sets, and every other index gets the default set.
    /// </summary>
    private void ChangeBatterySkin(int index)
    {
        var newIndex = index;

        if (newIndex >= GameConfigsHandler.Instance.GameConfigs.Batteries.Length)
        {
            newIndex = 0;
        }
        
        meshFilter.mesh = GameConfigsHandler.Instance.GameConfigs.Batteries[newIndex];
        
        meshFilter.transform.GetChild(0).gameObject.SetActive(newIndex.Equals(9));

        if (newIndex.Equals(10))
        {
            meshRenderer.sharedMaterials = GameConfigsHandler.Instance.GameConfigs.FireSkinMat;
        }
        else if (newIndex.Equals(11))
        {
            meshRenderer.sharedMaterials = GameConfigsHandler.Instance.GameConfigs.ZebraSkinMat;
        }
        else
        {
            meshRenderer.sharedMaterials = GameConfigsHandler.Instance.GameConfigs.DefaultSkinMat;
        }
    }
    
    /// <summary>
    /// Each tag is tested in its own if rather than an else chain. The first battery's Slicer hit
    /// deactivates the object, spawns the explosion and then detaches it through OnTriggerObstacle.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (isFirstBattery)
        {
            if (other.CompareTag("Slicer"))
            {
                gameObject.SetActive(false);
                VFXSpawner.Instance.SpawnExplodeFX(transform.position);
                HapticController.Instance.HeavyImpact();
                OnTriggerObstacle();
                AudioManager.Instance.PlayObstacleClip();
            }
            
            if (other.CompareTag("JumpRamp"))
            {
                // The trigger is switched off after the push, so each ramp adds its upward force
                // only once.
                rigidbody.AddForce(Vector3.up * GameConfigsHandler.Instance.GameConfigs.JumpPower);
                other.enabled = false;
                EventManager.Instance.OnStartSpiralAnimation.Raise();
                HapticController.Instance.HeavyImpact();
            }
            
            if (other.CompareTag("JumpButton"))
            {
                rigidbody.AddForce(Vector3.up * GameConfigsHandler.Instance.GameConfigs.ButtonJumpPower);
                other.enabled = false;
                EventManager.Instance.OnStartSpiralAnimation.Raise();
                HapticController.Instance.HeavyImpact();
            }
            
            if (other.CompareTag("Overpass"))
            {
                rigidbody.AddForce(Vector3.up * GameConfigsHandler.Instance.GameConfigs.OverpassJumpPower);
                other.enabled = false;
            }

            // Movement pauses while the battery eases back to local x 0 over 0.3 seconds, and a
            // timer turns movement back on after 1 second.
            if (other.CompareTag("Turn"))
            {
                other.enabled = false;
                MovementHandler.Instance.SetMovement(false);
                transform.DOLocalMoveX(0, 0.3f);

                Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(l =>
                {
                    MovementHandler.Instance.SetMovement(true);
                }).AddTo(this);
            }
        }
        
        if (other.CompareTag("Collectable"))
        {
            // A collectable adds 1 to the level reward and asks the container to spawn one more
            // battery.
            Singleton<CoinReward>.Instance.IncreaseCurrentLevelReward(1);
            HapticController.Instance.SelectionImpact();
            
            other.gameObject.SetActive(false);
            
            Singleton<BatteryContainer>.Instance.SpawnBattery();
            
            AudioManager.Instance.PlayCollectClip();
        }
        
        // The isDisabled guard lets a battery fill only one Socket. ChainSocket has no guard, but
        // OnTriggerSocket untags the socket, so no other battery fills the same one.
        if (!isDisabled && other.CompareTag("Socket"))
        {
            OnTriggerSocket(other);

            isDisabled = true;
        }
        
        if (other.CompareTag("ChainSocket"))
        {
            OnTriggerSocket(other);
            
            other.GetComponentInParent<ChainToy>().CheckIfComplete();
        }

        if (other.CompareTag("Gem"))
        {
            CurrencyMovementHandler.Instance.AddCoins(transform.position, 1);
            
            HapticController.Instance.SelectionImpact();
            
            other.gameObject.SetActive(false);

            AudioManager.Instance.PlayCoinClip();
        }
        
        if (other.CompareTag("EndCollider"))
        {
            OnTriggerObstacle();

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Untagging the socket keeps later batteries from triggering it again, and the collider on the
    /// socket's first child is switched on.
    /// </summary>
    private void OnTriggerSocket(Collider other)
    {
        OnTriggerObstacleSocket(other.transform);

        Singleton<BatteryContainer>.Instance.Remove(this);

        other.gameObject.tag = "Untagged";
        other.transform.GetChild(0).GetComponent<Collider>().enabled = true;
        
        AudioManager.Instance.PlaySocketClip();
        
        HapticController.Instance.MediumImpact();
        
        VFXSpawner.Instance.SpawnSocketFX(transform.position, other.transform.rotation, other.gameObject, 0f, 0f);
    }
    
    /// <summary>
    /// The follow factor grows with distance: fixedDeltaTime × 3 × distance ÷ BatteryMinDistance ×
    /// ForwardSpeed, capped at 0.5. For example, 0.02 × 3 × 1 ÷ 1 × 5 = 0.3 per call. Vector3.Slerp
    /// interpolates the positions as vectors, blending both direction and length. Rotation instead
    /// closes a fixed TiltOffsetDuration fraction of the gap on each call.
    /// </summary>
    public void UpdateWorldTransformation(Vector3 referencePos, Quaternion referenceRot)
    {
        var distance = Vector3.Distance(referencePos, rigidbody.position);
        
        var lerpDuration = Time.fixedDeltaTime * 3 * distance / GameConfigsHandler.Instance.GameConfigs.BatteryMinDistance *GameConfigsHandler.Instance.GameConfigs.ForwardSpeed;
        if(lerpDuration > 0.5f){ lerpDuration = 0.5f;}

        transform.position = Vector3.Slerp(transform.position, referencePos, lerpDuration);
        transform.rotation = Quaternion.Slerp(transform.rotation, referenceRot, GameConfigsHandler.Instance.GameConfigs.TiltOffsetDuration);
    }

    /// <summary>
    /// Spins the model around its local X axis by BatteryRotateSpeed degrees per second, reversed
    /// when isRotated is true. Nothing happens once the battery is disabled or the spin is stopped.
    /// </summary>
    public void PlayRotateAnimation(bool isRotated)
    {
        if (isDisabled || isRotateDisabled){ return; }
        
        float offset = 1;
        
        if (isRotated)
        {
            offset = -1;
        }
        
        model.Rotate(Vector3.right * offset, GameConfigsHandler.Instance.GameConfigs.BatteryRotateSpeed * Time.deltaTime);
    }

    public void StopRotateAnimation()
    {
        isRotateDisabled = true;
    }
    
    public void EnableRotateAnimation()
    {
        isRotateDisabled = false;
    }

    /// <summary>
    /// Killing the throw tween stops a thrown battery from moving on after it is deactivated.
    /// </summary>
    private void OnDisable()
    {
        StopRotateAnimation();
        throwTween?.Kill();
        
        isThrowed = false;
    }

    /// <summary>
    /// A zero delta skips everything, including Tilt. The drag is first limited to ±30, then x
    /// moves toward the shifted value by horizontalSpeed × deltaTime and stays within ±clampedX.
    /// Two rays toward the wall check points, 10 and 20 units long, keep the battery 1 unit inside
    /// any wall in container space. For example, with clampedX 4 and a left wall at local x -3, x
    /// stays within -2 to 4.
    /// </summary>
    public void MoveHorizontal(Vector2 screenDelta, float clampedX, float horizontalSpeed)
    {
        if (screenDelta != Vector2.zero)
        {
            if (screenDelta.x > 30)
            {
                screenDelta.x = 30;
            }
            
            if (screenDelta.x < -30)
            {
                screenDelta.x = -30;
            }

            var localPosition = transform.localPosition;
            localPosition.x += screenDelta.x;

            var lerp = horizontalSpeed * Time.deltaTime;

            var targetPosition = Vector3.Lerp(transform.localPosition, localPosition, lerp);

            targetPosition.x = Mathf.Clamp(targetPosition.x, -clampedX, clampedX);

            ray = new Ray(rayOrigin.position, leftWallCheckPoint.position - rayOrigin.position);

            if (Physics.Raycast(ray, out hit, 10, LayerMask.GetMask("Wall", "TurnWall")))
            {
                var hitLocalPos = Singleton<BatteryContainer>.Instance.transform.InverseTransformPoint(hit.point);
                
                targetPosition.x =
                    Mathf.Clamp(targetPosition.x, hitLocalPos.x + 1, clampedX);
            }
            
            ray = new Ray(rayOrigin.position, rightWallCheckPoint.position - rayOrigin.position);
            
            if (Physics.Raycast(ray, out hit, 20, LayerMask.GetMask("Wall", "TurnWall")))
            {
                var hitLocalPos = Singleton<BatteryContainer>.Instance.transform.InverseTransformPoint(hit.point);
                
                targetPosition.x =
                    Mathf.Clamp(targetPosition.x, -clampedX, hitLocalPos.x - 1);
            }

            transform.localPosition = targetPosition;

            Tilt(screenDelta);
        }
    }
    
    public void AddDownForce()
    {
        rigidbody.AddForce(Vector3.down * GameConfigsHandler.Instance.GameConfigs.DownForcePower);
    }

    /// <summary>
    /// Applies the same 1-unit wall margin without any drag input. Unlike MoveHorizontal, it tests
    /// only the Wall layer and not TurnWall.
    /// </summary>
    public void CheckWall(float clampedX)
    {
        var localPosition = transform.localPosition;
        
        ray = new Ray(rayOrigin.position, leftWallCheckPoint.position - rayOrigin.position);

        if (Physics.Raycast(ray, out hit, 10, LayerMask.GetMask("Wall")))
        {
            var hitLocalPos = Singleton<BatteryContainer>.Instance.transform.InverseTransformPoint(hit.point);
            
            localPosition.x =
                Mathf.Clamp(localPosition.x, hitLocalPos.x + 1, clampedX);
        }
        
        ray = new Ray(rayOrigin.position, rightWallCheckPoint.position - rayOrigin.position);

        if (Physics.Raycast(ray, out hit, 20, LayerMask.GetMask("Wall")))
        {
            var hitLocalPos = Singleton<BatteryContainer>.Instance.transform.InverseTransformPoint(hit.point);
            
            localPosition.x =
                Mathf.Clamp(localPosition.x, -clampedX, hitLocalPos.x - 1);
        }

        transform.localPosition = localPosition;
    }

    /// <summary>
    /// Only local yaw is set; x and z start at zero, so any pitch or roll is cleared. The drag is
    /// limited to ±ClampedTiltAngle and scaled by TiltMultiplier. For example, a delta of 50 with a
    /// limit of 20 and a multiplier of 1 damps yaw toward 20 degrees.
    /// </summary>
    public void Tilt(Vector2 screenDelta)
    {
        var currentRotation = Vector3.zero;

        var clampedStep = screenDelta;
        clampedStep.x = Mathf.Clamp(screenDelta.x, -GameConfigsHandler.Instance.GameConfigs.ClampedTiltAngle, GameConfigsHandler.Instance.GameConfigs.ClampedTiltAngle);

        currentRotation.y = Mathf.SmoothDampAngle(transform.localEulerAngles.y, clampedStep.x * GameConfigsHandler.Instance.GameConfigs.TiltMultiplier, ref tiltVelocity, GameConfigsHandler.Instance.GameConfigs.TiltDuration);
        transform.localEulerAngles = currentRotation;
    }

    /// <summary>
    /// Hands the battery to a toy slot: it is reparented, made kinematic and loses its base
    /// collider. It then eases to the slot's origin, and when it arrives it spawns the socket
    /// effect, stops spinning and runs onComplete. The rotation tween runs in parallel. The finish
    /// collider is enabled at once, before the move ends.
    /// </summary>
    public void OnTriggerToy(Transform parent, Action onComplete = null, bool onFinish = false)
    {
        transform.parent = parent;
        rigidbody.isKinematic = true;
        baseCollider.enabled = false;
        
        transform.DOLocalMove(Vector3.zero, GameConfigsHandler.Instance.GameConfigs.BatteryFillDuration).SetEase(GameConfigsHandler.Instance.GameConfigs.BatteryFillEase).OnComplete(() =>
        {
            VFXSpawner.Instance.SpawnSocketFX(parent.position, parent.rotation, parent.gameObject, 0.2f, 4);
            
            StopRotateAnimation();
            onComplete?.Invoke();
        });
        
        transform.DOLocalRotate(Vector3.zero, GameConfigsHandler.Instance.GameConfigs.BatteryFillRotateDuration).SetEase(GameConfigsHandler.Instance.GameConfigs.BatteryFillRotateEase);

        if (onFinish)
        {
            finishCollider.enabled = true;
        }
    }

    /// <summary>
    /// Adds half a turn around the root's local Z after the delay, and the spin resumes when the
    /// turn completes.
    /// </summary>
    public void StartSpiralAnimation(float duration, float delay)
    {
        StopRotateAnimation();
        
        modelRoot.DOLocalRotate(Vector3.forward * 180, duration).SetRelative(true).SetDelay(delay).OnComplete(EnableRotateAnimation);
    }

    /// <summary>
    /// Layer 0 is Unity's Default layer. The battery moves and rotates to the socket's origin over
    /// BatteryFillDuration and stops spinning once the move ends.
    /// </summary>
    private void OnTriggerObstacleSocket(Transform parent)
    {
        transform.parent = parent;
        gameObject.layer = 0;
        baseCollider.enabled = false;
        rigidbody.isKinematic = true;
        transform.DOLocalMove(Vector3.zero, GameConfigsHandler.Instance.GameConfigs.BatteryFillDuration).OnComplete(StopRotateAnimation);
        transform.DOLocalRotate(Vector3.zero, GameConfigsHandler.Instance.GameConfigs.BatteryFillDuration);
    }

    /// <summary>
    /// Copying FirstBattery's model root rotation gives a new battery the same spiral orientation
    /// as the chain's first one.
    /// </summary>
    public void OnSpawned()
    {
        isDisabled = false;
        gameObject.tag = "Battery";
        model.gameObject.SetActive(true);
        
        modelRoot.transform.localRotation = Singleton<BatteryContainer>.Instance.FirstBattery.modelRoot.localRotation;
        
        batteryBaseModel.gameObject.SetActive(true);
        
        EnableRotateAnimation();
    }
    
    /// <summary>
    /// Reparents the battery under the pooling system, untags it so Battery-tag checks skip it, and
    /// drops it from the container's list.
    /// </summary>
    private void OnTriggerObstacle()
    {
        transform.parent = PoolingSystem.Instance.transform;
        
        isDisabled = true;
        
        gameObject.tag = "Untagged";

        Singleton<BatteryContainer>.Instance.Remove(this);

        StopRotateAnimation();
    }

    /// <summary>
    /// A downward ray to the Ramp layer can only raise local y to the hit point, never lower it.
    /// For example, at y 0 over a ramp hit at 0.5, y becomes 0.5.
    /// </summary>
    public void CheckGround()
    {
        var localPosition = transform.localPosition;
        ray = new Ray(rayOrigin.position, Vector3.down);
        
        if (Physics.Raycast(ray, out hit, 10, LayerMask.GetMask("Ramp")))
        {
            var hitLocalPos = Singleton<BatteryContainer>.Instance.transform.InverseTransformPoint(hit.point);

            if (hitLocalPos.y > localPosition.y)
            {
                localPosition.y = hitLocalPos.y;
            }
        }
 
        transform.localPosition = localPosition;
    }
    
    /// <summary>
    /// Moves local z toward 0 by the fraction speed; a speed of 1 snaps it there.
    /// </summary>
    public void SetCenterPosition(float speed)
    {
        var targetPos = transform.localPosition;
        targetPos.z = 0;

        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, speed);
    }

    public void SetFirstBattery(bool isFirst)
    {
        isFirstBattery = isFirst;
        rigidbody.drag = 0;
    }

    /// <summary>
    /// The battery is made kinematic and unparented, so neither physics nor the container moves it.
    /// An endless incremental, speed-based loop then carries it along its forward direction at the
    /// time of the call, at ForwardSpeed units per second.
    /// </summary>
    public void Throw()
    {
        rigidbody.isKinematic = true;
        throwTween?.Kill();
        
        throwTween = transform.DOMove(transform.forward, GameConfigsHandler.Instance.GameConfigs.ForwardSpeed).SetRelative(true).SetSpeedBased().SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        transform.parent = null;
        
        Singleton<BatteryContainer>.Instance.Remove(this);

        isThrowed = true;
    }

    /// <summary>
    /// Runs the same sequence as the first battery's Slicer hit, for any battery and when called
    /// from outside.
    /// </summary>
    public void OnInDecreaseGate()
    {
        gameObject.SetActive(false);
        VFXSpawner.Instance.SpawnExplodeFX(transform.position);
        HapticController.Instance.HeavyImpact();
        OnTriggerObstacle();
        AudioManager.Instance.PlayObstacleClip();
    }
}
