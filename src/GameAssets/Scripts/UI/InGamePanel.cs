/*
 * Drives the in-game HUD. On enable it shows the localised level label, picks a font for the
 * language and subscribes to the save-the-batteries button and the extra-battery event. Each frame
 * it fills a progress bar from the battery container's spline position. ShowSaveTheBatteryButton
 * opens a timed offer and stores how many batteries a rewarded video will grant.
 */
using System;
using DG.Tweening;

using GameAssets.Scripts.Level;

using Framework.Game.Currency;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using UniRx;

using ScriptableObjectArchitecture;

using Dreamteck.Splines;

namespace GameAssets.Scripts.UI
{
    public class InGamePanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI levelText;
        [SerializeField]
        private GameLevelSystem gameLevelSystem;
        [SerializeField]
        private Image fillImage, saveTheBatteriesTimer;
        [SerializeField]
        private Button saveTheBattery;

        [SerializeField]
        private GameConfigs gameConfigs;

        [SerializeField]
        private GameEvent onFortuneFinishFulled;

        [SerializeField]
        private GameEvent onShowExtraBattery;
        [SerializeField]
        private GameObject extraBatteryPanel;

        /// <summary>
        /// Set on each enable, so the most recently enabled panel wins; it is not cleared on
        /// disable.
        /// </summary>
        public static InGamePanel Instance;

        private int batteryCountToReward;
        private string currentLanguage;
        private Tween tween;

        private void OnEnable()
        {
            Instance = this;

            // The UI index is zero-based, so index 4 shows as level 5.
            levelText.text = $"{Singleton<LocalizationManager>.Instance.GetString("InGame.Level")} " +
                             $"{gameLevelSystem.VirtualLevelIndexForUI + 1}";

            SetLocalizationFont();
            // TakeUntilDisable ends these subscriptions when the panel is disabled, so re-enabling
            // does not stack duplicate handlers.
            saveTheBattery.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickSaveTheBatteriesButton).AddTo(this);

            onShowExtraBattery.TakeUntilDisable(this).Subscribe(_ =>
            {
                extraBatteryPanel.SetActive(true);
            }).AddTo(this);
        }

        private void SetLocalizationFont()
        {
            currentLanguage = Singleton<LocalizationManager>.Instance.GetCurrentLanguage();

            // These four languages use the Noto font. Any other name, including an unknown one,
            // gets the default font.
            if (currentLanguage == "Japanese" || currentLanguage == "Chinese (Simplified)" ||
                currentLanguage == "Chinese (Traditional)" || currentLanguage == "Korean")
            {
                levelText.font = gameConfigs.NotoFont;
            }
            else
            {
                levelText.font = gameConfigs.DefaultFont;
            }
        }

        private void OnClickSaveTheBatteriesButton(Unit obj)
        {
            VoodooChinese.TrackCustomEvent("SaveTheBatteriesRV");

            // Batteries are granted only inside the reward callback. The count is whatever was
            // last passed to ShowSaveTheBatteryButton, or 0 if it was never called.
            AdsHandler.Instance.ShowRewardedVideo(() =>
            {
                for (int i = 0; i < batteryCountToReward; i++)
                {
                    Singleton<BatteryContainer>.Instance.SpawnBattery();
                }
                tween?.Kill();
                saveTheBattery.gameObject.SetActive(false);
            });
        }

        private void Update()
        {
            double percent = Singleton<BatteryContainer>.Instance.SplineFollower.result.percent;
            // Adds 0.02 to the spline percent, so 0.5 fills 0.52, and Image clamps fillAmount to 1
            // near the end.
            fillImage.fillAmount = (float)percent + 0.02f;
        }

        public void ShowSaveTheBatteryButton(int socketCount)
        {
            saveTheBattery.gameObject.SetActive(true);
            tween?.Kill();
            // Runs the timer linearly from full to empty over the configured duration, then hides
            // the button. Killing the old tween first restarts the countdown on a repeat call.
            tween = DOVirtual.Float(1, 0f, gameConfigs.SaveTheBatteriesButtonDuration, value =>
             {
                 saveTheBatteriesTimer.fillAmount = value;
             }).SetEase(Ease.Linear).OnComplete(() =>
             {
                 saveTheBattery.gameObject.SetActive(false);
             });

            batteryCountToReward = socketCount;
        }
    }
}
