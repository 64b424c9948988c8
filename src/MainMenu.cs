/*
 * Wires the main-menu buttons each time the menu is enabled. Settings flips a local flag and
 * raises matching UnityEvents. Sound and haptic toggle the AudioManager and HapticController and
 * then raise events for the new state. GDPR opens the consent settings, and the reward button
 * grants five batteries after a rewarded video. Which upgrade buttons show is gated by
 * gameLevelSystem.VirtualLevelIndexForUI when the menu is enabled. The containers are gated again
 * on each onLevelLoaded event.
 */
using System;
using Cinemachine;
using GameAssets.Scripts;
using GameAssets.Scripts.Level;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private GameLevelSystem gameLevelSystem;

    [SerializeField]
    private GameObject upgradeContainer;

    [SerializeField]
    private GameObject offlineEarning;

    [SerializeField]
    private GameEvent onLevelLoaded;

    [SerializeField]
    private Button rewardBatteryButton;

    [SerializeField]
    private Button batteryCountUpgradeButton;

    [SerializeField]
    private Button batteryPowerUpgradeButton;

    [SerializeField]
    private Button offlineEarningUpgradeButton;

    private int roadDropdownValue;

    private int finishDropdownValue;

    [SerializeField]
    private Button settingButton;

    [SerializeField]
    private Button hapticButton;

    [SerializeField]
    private Button soundButton;

    [SerializeField]
    private Button gdprButton;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onEnableSettings;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onDisableSettings;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onEnableHaptic;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onDisableHaptic;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onEnableSound;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onDisableSound;

    /// <summary>
    /// Settings state is kept only in this component. It starts false, so the first settings click
    /// raises onEnableSettings.
    /// </summary>
    private bool settingsIsEnabled;

    private HapticController haptic;
    
    private AudioManager audioManager;

    private void OnEnable()
    {
        // These singletons are cached before the subscriptions below, and the sound and haptic
        // handlers read them on every click.
        haptic = HapticController.Instance;
        audioManager = AudioManager.Instance;
        gdprButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(unit =>
        {
            VoodooChinese.ShowGDPRSettings();
        }).AddTo(this);
        // The settings, sound and haptic subscriptions are tied to gameObject with AddTo, and the
        // others to this component. TakeUntilDisable still ends all of them when the menu is
        // disabled.
        settingButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            RaiseSettingsEvent();
        }).AddTo(gameObject);
        
        soundButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            if (audioManager.IsActive())
            {
                audioManager.DisableSound();
            }
            else
            {
                audioManager.EnableSound();
            }
            // The event is raised after the toggle, so it reflects the new state. For example, if
            // sound was active it is now off, and onDisableSound fires.
            RaiseSoundEvent();
        }).AddTo(gameObject);
       
        hapticButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            if (haptic.IsActive())
            {
                haptic.DisableHaptic();
            }
            else
            {
                haptic.EnableHaptic();
            }
            RaiseHapticEvent();
        }).AddTo(gameObject);

        rewardBatteryButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickRewardBatteryButton).AddTo(this);

        // Runs on each level load while the menu is enabled. upgradeContainer shows from virtual
        // level 1, and offlineEarning from level 3.
        onLevelLoaded.TakeUntilDisable(this).Subscribe(unit =>
        {
            upgradeContainer.SetActive(gameLevelSystem.VirtualLevelIndexForUI > 0);
            offlineEarning.SetActive(gameLevelSystem.VirtualLevelIndexForUI > 2);
            SetABContent();
        }).AddTo(this);

        // Thresholds on VirtualLevelIndexForUI are 1 for the count upgrade, 2 for power, 3 for
        // offline earning and 4 for the reward button. At index 2, for example, only the first two
        // show. These are evaluated once per enable, not on onLevelLoaded.
        batteryCountUpgradeButton.gameObject.SetActive(gameLevelSystem.VirtualLevelIndexForUI > 0);
        batteryPowerUpgradeButton.gameObject.SetActive(gameLevelSystem.VirtualLevelIndexForUI > 1);
        offlineEarningUpgradeButton.gameObject.SetActive(gameLevelSystem.VirtualLevelIndexForUI > 2);
        rewardBatteryButton.gameObject.SetActive(gameLevelSystem.VirtualLevelIndexForUI > 3);
    }

    private void SetABContent()
    {
    }

    private void OnClickRewardBatteryButton(Unit obj)
    {
        // With no rewarded video available, the click does nothing and no event is tracked.
        if (VoodooChinese.IsRewardedVideoAvailable())
        {
            VoodooChinese.TrackCustomEvent("+5BatteriesRV");

            AdsHandler.Instance.ShowRewardedVideo(
                () =>
                {
                    for (int i = 0; i < 5; i++)
                    {
                        BatteryContainer.Instance.SpawnBattery();
                    }

                    // The button stays hidden after the reward until the next enable re-checks the
                    // level threshold.
                    rewardBatteryButton.gameObject.SetActive(false);
                    // Stops the rotate animation on every battery in the container, including the
                    // five just spawned.
                    BatteryContainer.Instance.Batteries.ForEach(battery =>
                    {
                        battery.StopRotateAnimation();
                    });
                });
        }
    }

    private void RaiseSettingsEvent()
    {
        // The flag is flipped before it is tested, so the raised event matches the new value.
        settingsIsEnabled = !settingsIsEnabled;
        
        if (settingsIsEnabled)
        {
            onEnableSettings?.Invoke();
        }
        else
        {
            onDisableSettings?.Invoke();
        }
    }

    private void RaiseHapticEvent()
    {
        // This is called after the haptic toggle in the click handler, so IsActive already reports
        // the new setting.
        if (haptic.IsActive())
        {
            onEnableHaptic?.Invoke();
        }
        else
        {
            onDisableHaptic?.Invoke();
        }
    }

    private void RaiseSoundEvent()
    {
        if (audioManager.IsActive())
        {
            onEnableSound?.Invoke();
        }
        else
        {
            onDisableSound?.Invoke();
        }
    }
    
    void SetCohort(string cohort)
    {
    }
}
