/*
 * Keeps an upgrade button's price, level label and look in step with an Upgrade asset and a
 * Currency. A level change refreshes the texts. A coin change picks one of three states:
 * affordable with a looping punch, a rewarded-video offer, or locked behind the fader.
 * UpgradeContainer reads IsRewardedActive to choose its click path and calls DisableRewarded once
 * a rewarded upgrade is granted.
 */
using System;
using System.Diagnostics;
using DG.Tweening;
using Framework.Game.Currency;
using GameAssets.Scripts;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UpgradeButton : MonoBehaviour
{
    public Button Button => button;
    public bool IsRewardedActive => isRewardedActive;

    [SerializeField] private Currency currency;
    [SerializeField] private TextMeshProUGUI requiredCurrenyText;
    [SerializeField] private TextMeshProUGUI currentLevelText;
    [SerializeField] private Button button;
    [SerializeField] private Upgrade upgrade;
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private GameObject fader;
    [SerializeField] private GameObject rewardedContainer;
    [SerializeField] private GameObject priceContainer;
    private bool isRewardedActive;
    private Tween punchTween;

    private string currentLanguage;

    private void OnEnable()
    {
        SetContent();

        upgrade.ObserveEveryValueChanged(upgrade1 => upgrade1.CurrentLevel).TakeUntilDisable(this).Subscribe(i =>
        {
            SetContent();
        }).AddTo(this);

        currency.ObserveEveryValueChanged(currency1 => currency1.CurrentCurrency).TakeUntilDisable(this).Subscribe(i =>
        {
            // Example with price 20 and 15 coins: at level 2 the even level shows the rewarded
            // offer, and at level 3 the button is locked. With 20 coins or more it is active at
            // any level.
            if (upgrade.RequiredUpgradeCurrency <= currency.CurrentCurrency)
            {
                DisableRewarded();
                button.interactable = true;
                 transform.localScale = Vector3.one;
                // The old punch is killed first so looping tweens never stack, and the scale reset
                // just above makes each new punch start from normal size.
                punchTween?.Kill();
                punchTween = transform.DOPunchScale(Vector3.one * 0.1f, 1).SetLoops(-1);
                fader.SetActive(false);
            }
            else if ((upgrade.CurrentLevel % 2 == 0))
            {
                // Rewarded
                ActivateRewarded();
            }
            else
            {
                button.interactable = false;
                // Stopping the punch and resetting the scale leave the locked button at its normal
                // size.
                transform.localScale = Vector3.one;
                punchTween?.Kill();
                fader.SetActive(true);
            }

        }).AddTo(this);

        SetLocalizationFont();

    }

    private void SetLocalizationFont()
    {
        currentLanguage = LocalizationManager.Instance.GetCurrentLanguage();

        // Japanese, Chinese and Korean put the Noto font on the level label; every other language
        // uses the default font.
        if (currentLanguage == "Japanese" || currentLanguage == "Chinese (Simplified)" ||
            currentLanguage == "Chinese (Traditional)" || currentLanguage == "Korean")
        {
            currentLevelText.font = gameConfigs.NotoFont;
        }
        else
        {
            currentLevelText.font = gameConfigs.DefaultFont;
        }
    }

    private void SetContent()
    {
        requiredCurrenyText.text = $"{upgrade.RequiredUpgradeCurrency}";
        currentLevelText.text = $"{LocalizationManager.Instance.GetString("InGame.Level")} {upgrade.CurrentLevel}";
    }

    private void ActivateRewarded()
    {
        isRewardedActive = true;
        rewardedContainer.SetActive(true);
        fader.SetActive(false);
        priceContainer.SetActive(false);
    }

    /// <summary>
    /// Called after a rewarded upgrade and when the upgrade becomes affordable; it puts back the
    /// price and fader until the next coin check runs again.
    /// </summary>
    public void DisableRewarded()
    {
        isRewardedActive = false;
        rewardedContainer.SetActive(false);
        fader.SetActive(true);
        priceContainer.SetActive(true);
        punchTween?.Kill();
    }
    
}
