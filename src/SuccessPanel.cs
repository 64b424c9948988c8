using System;
using DG.Tweening;
using GameAssets.Scripts.Level;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows the coins earned this level and reveals the continue button after a delay; subscriptions
/// end when this object is disabled.
/// </summary>
public class SuccessPanel : MonoBehaviour
{
    [SerializeField] private Button continueButton;
    [SerializeField] private UnityEvent onClickContinueButton;
    [SerializeField] private TextMeshProUGUI collectedCoinText;
    [SerializeField] private GameObject chestRoomPanel;
    [SerializeField] private DOTweenAnimation successFader;
    

    private void OnEnable()
    {
        collectedCoinText.text = $"{CoinReward.Instance.CurrentLevelReward}";
        
        continueButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(unit =>
        {
            OnClickContinueButton();
        }).AddTo(this);

        // The continue button is made visible two seconds after the panel is enabled; it only
        // becomes visible if something else has hidden it before this.
        Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(l =>
        {
            continueButton.gameObject.SetActive(true);
        }).AddTo(this);
    }

    

    public void OnClickContinueButton()
    {
        // With full keys the chest room opens first; its own continue goes on from there.
        if (KeyDataHandler.Instance.KeyFulled())
        {
            chestRoomPanel.SetActive(true);
            return;
        }

        onClickContinueButton.Invoke();
        
        AdsHandler.Instance.ShowInterstitial();
        
        successFader.DOPlay();
    }
}
