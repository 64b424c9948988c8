/*
 * Routes clicks on the three upgrade buttons to their Upgrade assets, with the subscriptions
 * ending when this object is disabled. Each handler plays a haptic tap. If the button is in
 * rewarded mode, it shows a rewarded video whose callback grants the upgrade for free; otherwise
 * it pays with coins when the balance covers the price. Both paths play the upgrade effect at the
 * first battery, and only the battery-power upgrade also advances the skin index.
 */
using DG.Tweening;
using GameAssets.Scripts;
using UniRx;
using UnityEngine;


public class UpgradeContainer : MonoBehaviour
{
    [SerializeField] private UpgradeBatteryPower upgradeBatteryPower;
    [SerializeField] private UpgradeBatteryCount upgradeBatteryCount;
    [SerializeField] private UpgradeOfflineEarning upgradeOfflineEarning;
    
    [SerializeField] private UpgradeButton upgradeBatteryPowerButton;
    [SerializeField] private UpgradeButton upgradeBatteryCountButton;
    [SerializeField] private UpgradeButton upgrageOfflineEarningButton;
    [SerializeField] private GameConfigs gameConfigs;
    private int currentSkinIndex = 0;

    private void OnEnable()
    {
        upgradeBatteryPowerButton.Button.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickUpgradeBatteryPowerButton).AddTo(this);
        upgradeBatteryCountButton.Button.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickUpgradeBatteryCountButton).AddTo(this);
        upgrageOfflineEarningButton.Button.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickUpgradeOfflineEarningButton).AddTo(this);
    }


    private void Start()
    {
    }


    private void OnClickUpgradeBatteryPowerButton(Unit obj)
    {
        HapticController.Instance.SelectionImpact();
        
        if (upgradeBatteryPowerButton.IsRewardedActive)
        {
            HapticController.Instance.SelectionImpact();
            // The event is sent before the video is shown, while the upgrade itself waits for the
            // callback.
            VoodooChinese.TrackCustomEvent("UpgradePowerRV");
            AdsHandler.Instance.ShowRewardedVideo(() =>
            {
                
                // Passing isEarnFree as true skips the coin charge, but the price still grows and
                // the level still rises as in a paid upgrade.
                upgradeBatteryPower.Increase(gameConfigs.BatteryPowerIncreaseValue,true);
                // Puts the price and fader back; the button's next coin check then sets its final
                // state.
                upgradeBatteryPowerButton.DisableRewarded();
                VFXSpawner.Instance.PlayUpgradeFX();
                SkinDataHandler.Instance.SkinData.IncreaseSkinIndex();


            });
        }
        else
        {
            // Increase does not check the balance itself, so this guard stops the purchase when
            // coins fall short.
            if (upgradeBatteryPower.RequiredUpgradeCurrency <= gameConfigs.Currency.CurrentCurrency)
            {
                upgradeBatteryPower.Increase(gameConfigs.BatteryPowerIncreaseValue, false);
                VFXSpawner.Instance.PlayUpgradeFX();
                SkinDataHandler.Instance.SkinData.IncreaseSkinIndex();
            }
        }
    }

    private void OnClickUpgradeBatteryCountButton(Unit obj)
    {
        HapticController.Instance.SelectionImpact();
        
        if (upgradeBatteryCountButton.IsRewardedActive)
        {
            VoodooChinese.TrackCustomEvent("UpgradeBatteryCountRV");
            AdsHandler.Instance.ShowRewardedVideo(() =>
            {
                // The configured BatteryCount is the amount added to this upgrade's value on each
                // step.
                upgradeBatteryCount.Increase(gameConfigs.BatteryCount,true);
                upgradeBatteryCountButton.DisableRewarded();
                VFXSpawner.Instance.PlayUpgradeFX();


            });
        }
        else
        {
            if (upgradeBatteryCount.RequiredUpgradeCurrency <= gameConfigs.Currency.CurrentCurrency)
            {
               upgradeBatteryCount.Increase(gameConfigs.BatteryCount, false);
               VFXSpawner.Instance.PlayUpgradeFX();
            }
        }
    }
    
    private void OnClickUpgradeOfflineEarningButton(Unit obj)
    {
        HapticController.Instance.SelectionImpact();
        
        if (upgrageOfflineEarningButton.IsRewardedActive)
        {
            VoodooChinese.TrackCustomEvent("UpgradeOfflineEarnRV");
            AdsHandler.Instance.ShowRewardedVideo(() =>
            {
                // The offline multiplier from the config is added to the stored value on each
                // step.
                upgradeOfflineEarning.Increase(gameConfigs.OfflineEarningMultiplier,true);
                upgrageOfflineEarningButton.DisableRewarded();
                VFXSpawner.Instance.PlayUpgradeFX();


            });
        }
        else
        {
            if (upgradeOfflineEarning.RequiredUpgradeCurrency <= gameConfigs.Currency.CurrentCurrency)
            {
                upgradeOfflineEarning.Increase(gameConfigs.OfflineEarningMultiplier, false);
                VFXSpawner.Instance.PlayUpgradeFX();
            }
        }
    }
}
