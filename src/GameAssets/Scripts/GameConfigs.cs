/*
 * Holds tuning values, fonts, meshes, materials, eases and prices in one ScriptableObject asset
 * created from the Game/Configs menu. Each value sits in a private serialized field and is exposed
 * through a read-only expression-bodied property, so callers read what is saved in the asset and
 * cannot set it through this type. Field initializers only seed a newly created asset; values
 * saved in the asset take precedence. Fields without an initializer start at zero, null or the
 * enum's zero value until set in the Inspector.
 */
using DG.Tweening;
using Framework.Game.Currency;
using TMPro;
using UnityEngine;

namespace GameAssets.Scripts
{
    [CreateAssetMenu(fileName = "GameConfigs", menuName = "Game/Configs")]
    public class GameConfigs : ScriptableObject
    {
        /// <summary>
        /// Backs the Currency property near the end of the class and stays null until assigned in
        /// the Inspector.
        /// </summary>
        [SerializeField]
        private Currency currency;
        /// <summary>
        /// Every property here returns its field unchanged; none of them clamps, converts or
        /// validates the stored value.
        /// </summary>
        public float ForwardSpeed => forwardSpeed;
        public float SaveTheBatteriesButtonDuration => saveTheBatteriesButtonDuration;
        public float DownForcePower => downForcePower;
        public float BatteryRotateSpeed => batteryRotateSpeed;
        public TMP_FontAsset DefaultFont => defaultFont;
        public TMP_FontAsset NotoFont => notoFont;
        public float ButtonJumpPower => buttonJumpPower;
        public float SpiralAnimationDelay => spiralAnimationDelay;
        public float BatteryMinDistance => batteryMinDistance;
        public float HorizontalMovementSpeed => horizontalMovementSpeed;
        public float TiltMultiplier => tiltMultiplier;
        public float TiltDuration => tiltDuration;
        public float SpiralAnimationDuration => spiralAnimationDuration;
        public float ClampedTiltAngle => clampedTiltAngle;
        public float BatteryFillDuration => batteryFillDuration;
        public float ClampedXValue => clampedXValue;
        public float OverpassJumpPower => overpassJumpPower;

        public float TiltOffsetDuration => tiltOffsetDuration;

        public float ToyAnimationDuration => toyAnimationDuration;

        public float CameraSpeed => cameraSpeed;

        public float CameraFinishRiseSpeed => cameraFinishRiseSpeed;

        public float ToyCoverAnimationDuration => toyCoverAnimationDuration;

        public float Gravity => gravity;

        public float ToyPushValue => toyPushValue;

        public float MoveToCenterSpeed => moveToCenterSpeed;

        public float MinSpeed => minSpeed;
        public Material[] FireSkinMat => fireSkinMat;
        public Material[] ZebraSkinMat => zebraSkinMat;
        public Material[] DefaultSkinMat => defaultSkinMat;

        public float JumpToBonusAreaPower => jumpToBonusAreaPower;

        public float CameraZoomOutDuration => cameraZoomOutDuration;

        public float CameraZoomOutDivider => cameraZoomOutDivider;

        public float PitchDefaultDuration => pitchDefaultDuration;

        public float CameraBatteryYOffset => cameraBatteryYOffset;

        public float JumpPower => jumpPower;

        public float ElectricFollowSpeed => electricFollowSpeed;

        public float DroneForwardSpeed => droneForwardSpeed;

        public float DroneMaxVelocity => droneMaxVelocity;

        public float DroneFirstRiseDuration => droneFirstRiseDuration;

        public float DroneBatteryFillMultiplier => droneBatteryFillMultiplier;

        public Ease ToyUpAnimationEase => toyUpAnimationEase;

        public Ease ToyForwardAnimationEase => toyForwardAnimationEase;

        public float ToyForwarAnimationZValue => toyForwarAnimationZValue;

        public float BatteryFillRotateDuration => batteryFillRotateDuration;

        public Ease BatteryFillEase => batteryFillEase;

        public Ease BatteryFillRotateEase => batteryFillRotateEase;

        public float CameraBatteryXOffset => cameraBatteryXOffset;

        public float CameraXMovementSpeed => cameraXMovementSpeed;

        public Vector3 CameraWidePos => cameraWidePos;

        public float BatteryPower => batteryPower;

        public float BatteryPowerIncreaseValue => batteryPowerIncreaseValue;

        public int RequiredUpdateCurrency => requiredUpdateCurrency;

        public int BatteryCount => batteryCount;

        public int OfflineEarningMultiplier => offlineEarningMultiplier;

        public int OfflineEarningFirstValue => offlineEarningFirstValue;

        public float MAXBatteryPower => maxBatteryPower;
        public float BatteryUpgradePosOffset => batteryUpgradePosOffset;
        public Mesh[] Batteries => batteries;

        public int SocketCountToShowSaveBatteriesButton => socketCountToShowSaveBatteriesButton;
        public float BatteryFollowOffset => batteryFollowOffset;

        public AnimationCurve BonusWheelRotateEase => bonusWheelRotateEase;

        public float BonusWheelRotateDuration => bonusWheelRotateDuration;

        public int BonusWheelNumberRotateRound => bonusWheelNumberRotateRound;
        public float BatteryThrowInterval => batteryThrowInterval;

        public float ThrowQueueSpeed => throwQueueSpeed;

        public float MobFinishGateAnimationSpeed => mobFinishGateAnimationSpeed;

        /// <summary>
        /// Several fields share one declaration. Each initializer applies only to the field it
        /// follows, and Inspector values replace it once the asset is saved.
        /// </summary>
        [SerializeField]
        private float forwardSpeed = 1f, batteryMinDistance = 0.2f;

        [SerializeField]
        private float horizontalMovementSpeed = 1, clampedTiltAngle = 30f, clampedXValue = 2.5f, gravity = 20f;
        [SerializeField]
        private float moveToCenterSpeed = 0.3f, minSpeed = 0.3f, jumpPower = 5f, droneForwardSpeed = 10f;
        [SerializeField]
        private float droneMaxVelocity = 10f, droneFirstRiseDuration = 1f, droneBatteryFillMultiplier = 0.02f;
        [SerializeField]
        private float batteryUpgradePosOffset = 0.4f, batteryFollowOffset = 0.5f, batteryThrowInterval = 0.4f;
        [SerializeField]
        private float throwQueueSpeed = 1f, overpassJumpPower = 10f, buttonJumpPower = 1500f, downForcePower = 30f;
        [SerializeField]
        private float tiltMultiplier = 1, tiltDuration = 1f, tiltOffsetDuration = 0.1f;
        [SerializeField]
        private float toyAnimationDuration = 1f, toyForwarAnimationZValue = 30, toyCoverAnimationDuration = 0.25f;
        [SerializeField]
        private float batteryFillDuration = 0.4f, batteryFillRotateDuration = 0.35f;
        [SerializeField]
        private float batteryRotateSpeed = 10f, toyPushValue = 2, jumpToBonusAreaPower = 10f, electricFollowSpeed = 10f;
        [SerializeField]
        private float mobFinishGateAnimationSpeed = 0.2f;
        [SerializeField]
        private float spiralAnimationDelay = 0.1f, spiralAnimationDuration = 0.5f, cameraSpeed = 0.05f;

        [SerializeField]
        private TMP_FontAsset defaultFont;

        [SerializeField]
        private TMP_FontAsset notoFont;


        [SerializeField]
        private float cameraFinishRiseSpeed = 10f, cameraZoomOutDuration = 0.1f, cameraZoomOutDivider = 4,
            cameraBatteryYOffset = 10f, cameraBatteryXOffset = 1, cameraXMovementSpeed = 0.1f, pitchDefaultDuration = 0.3f;

        /// <summary>
        /// maxBatteryPower is a separate value; nothing in this class keeps batteryPower at or
        /// below it.
        /// </summary>
        [SerializeField]
        private float batteryPower = 1f, batteryPowerIncreaseValue = 1f, maxBatteryPower = 50f;
        /// <summary>
        /// These are stored as int, so the Inspector accepts only whole numbers for them.
        /// </summary>
        [SerializeField]
        private int requiredUpdateCurrency = 250, batteryCount = 1, offlineEarningMultiplier = 1, offlineEarningFirstValue = 100;
        [SerializeField]
        private int socketCountToShowSaveBatteriesButton = 8;

        [SerializeField]
        private float saveTheBatteriesButtonDuration = 1f, bonusWheelRotateDuration = 5f;

        [SerializeField]
        private int bonusWheelNumberRotateRound = 3;

        /// <summary>
        /// With no initializers, each ease starts as the Ease enum's zero value until one is chosen
        /// in the Inspector.
        /// </summary>
        [SerializeField]
        private Ease toyUpAnimationEase, toyForwardAnimationEase, batteryFillEase,
            batteryFillRotateEase;

        /// <summary>
        /// Set in the Inspector or captured from the main camera by SaveWideCamPos.
        /// </summary>
        [SerializeField]
        private Vector3 cameraWidePos;
        /// <summary>
        /// Array properties return the asset's own arrays rather than copies, so a caller that
        /// writes an element changes the shared asset.
        /// </summary>
        [SerializeField]
        private Mesh[] batteries;
        /// <summary>
        /// AnimationCurve is a reference type, so the property hands out the asset's own curve
        /// instance.
        /// </summary>
        [SerializeField]
        private AnimationCurve bonusWheelRotateEase;
        [SerializeField]
        private Material[] fireSkinMat, zebraSkinMat, defaultSkinMat;

        /// <summary>
        /// With no initializer, a new asset holds 0 here until a value is entered.
        /// </summary>
        [SerializeField]
        private float scrollSpeed;
        public float ScrollSpeed => scrollSpeed;
        public TextAsset Names => names;
        [SerializeField]
        private TextAsset names;
        public Sprite[] Flags => flags;
        [SerializeField]
        private Sprite[] flags;

        /// <summary>
        /// Range only shapes the Inspector slider. With no initializer, a new asset holds 0, which
        /// is below the minimum of 1, until the field is edited, and nothing here enforces the
        /// range at runtime.
        /// </summary>
        [Range(1, 40)]
        [SerializeField]
        private int rankUpPointUntil1000;
        public int RankUpPointUntil1000 => rankUpPointUntil1000;

        [Range(1, 40)]
        [SerializeField]
        private int rankUpPointUntil750;
        public int RankUpPointUntil750 => rankUpPointUntil750;

        [Range(1, 40)]
        [SerializeField]
        private int rankUpPointUntil500;
        public int RankUpPointUntil500 => rankUpPointUntil500;

        [Range(1, 40)]
        [SerializeField]
        private int rankUpPointUntil100;
        public int RankUpPointUntil100 => rankUpPointUntil100;

        [Range(1, 40)]
        [SerializeField]
        private int rankUpPointUntil1;
        public int RankUpPointUntil1 => rankUpPointUntil1;

        /// <summary>
        /// maxPrize and keyCount have no initializers and read 0 on an unedited asset.
        /// </summary>
        [SerializeField]
        private int maxPrize;

        public int MaxPrize => maxPrize;

        [SerializeField]
        private int keyCount;

        public int KeyCount => keyCount;
        /// <summary>
        /// A getter-only property over the serialized currency reference.
        /// </summary>
        public Currency Currency { get => currency; }

        /// <summary>
        /// The four prices have no initializers, so an unedited asset reports 0 for each.
        /// </summary>
        [SerializeField]
        private int skinPrice, skinPriceAD;
        [SerializeField]
        private int rareSkinPrice, rareSkinPriceAD;
        /// <summary>
        /// Copies the main camera's local position into cameraWidePos and throws
        /// NullReferenceException when no camera is tagged MainCamera. In the editor, a value
        /// written this way stays on the asset after play mode ends.
        /// </summary>
        private void SaveWideCamPos()
        {
            cameraWidePos = Camera.main.transform.localPosition;
        }

        public int SkinPrice => skinPrice;

        public int SkinPriceAD => skinPriceAD;

        public int RareSkinPrice => rareSkinPrice;

        public int RareSkinPriceAD => rareSkinPriceAD;
    }
}
