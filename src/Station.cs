/*
 * A purchasable map station that loads its unlocked flag from PlayerPrefs under prefKey. As the
 * currency changes, it switches between a price view and a rewarded-video view. On selection it
 * either opens its close-up camera, buys with currency, or unlocks after a rewarded ad, and
 * unlocking saves the flag and shows the unlock particle.
 */
using System;
using Framework.Game.Currency;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class Station : MonoBehaviour {
    [SerializeField] private GameObject model;
    [SerializeField] private int price;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private Currency currency;
    [SerializeField] private GameObject priceContainer;
    [SerializeField] private GameObject rewardedContainer;
    [SerializeField] private GameObject areaImage;
    [SerializeField] private GameObject nearCam;
    [SerializeField] private GameObject screenCanvas;
    [SerializeField] private Button nearCamBackButton;
    [SerializeField] private GameObject unlockParticle;
    [SerializeField] private string prefKey;

    private bool isUnlocked;

    public bool IsUnlocked => isUnlocked;
    public int Price => price;

    private void OnValidate() {
        priceText.text = String.Format("{0}", price);
    }

    private void OnEnable() {
        EventManager.Instance.OnExitMap.TakeUntilDisable(this).Subscribe(OnExitMap).AddTo(this);
        // The flag is stored as 0 or 1, and a missing key reads as 0, which means locked.
        isUnlocked = Convert.ToBoolean(PlayerPrefs.GetInt(prefKey, 0));
        nearCamBackButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickNearCamBackButton).AddTo(this);
        // ObserveEveryValueChanged polls CurrentCurrency and emits the first value and then each
        // change, so the buttons refresh whenever the balance moves.
        currency.ObserveEveryValueChanged(currency1 => currency1.CurrentCurrency).TakeUntilDisable(this).Subscribe(SetButtons).AddTo(this);
    }

    private void OnExitMap(Unit obj) {
        screenCanvas.SetActive(false);
        nearCam.SetActive(false);
    }

    private void OnClickNearCamBackButton(Unit obj) {
        nearCam.SetActive(false);
        screenCanvas.SetActive(false);
    }

    private void SetButtons(int currency) {
        if (isUnlocked) {
            SetContent(isUnlocked);
        }
        else {
            // For example, a price of 500 with a balance of 300 shows the rewarded option, while a
            // balance of 500 or more shows the price option.
            if (currency < price) {
                rewardedContainer.SetActive(true);
                priceContainer.SetActive(false);
            }
            else {
                priceContainer.SetActive(true);
                rewardedContainer.SetActive(false);
            }
        }
    }

    public void OnSelected() {
        if (isUnlocked) {
            nearCam.SetActive(true);
            screenCanvas.SetActive(true);
        }
        else {
            // The path is chosen by which container is active, so it depends on SetButtons having
            // run for the current balance.
            if (priceContainer.activeSelf) {
                currency.AddCurrency(-price);
                // The model is revealed when the balance change is observed and SetButtons runs,
                // because by then it sees isUnlocked as true.
                Unlock();
            }
            else {
                VoodooChinese.TrackCustomEvent("WorldBuilderRV", null, null, null, null);
                // The ad callback updates the view itself, because the balance does not change on
                // this path and SetButtons would not be triggered.
                AdsHandler.Instance.ShowRewardedVideo(() => {
                    Unlock();
                    SetContent(isUnlocked);
                });
            }
        }
    }

    /// <summary>
    /// An unlocked station shows the model and hides both purchase containers and the area image;
    /// passing false does the reverse for all four.
    /// </summary>
    private void SetContent(bool unlocked) {
        model.SetActive(unlocked);
        rewardedContainer.SetActive(!unlocked);
        priceContainer.SetActive(!unlocked);
        areaImage.SetActive(!unlocked);
    }

    private void Unlock() {
        this.isUnlocked = true;
        PlayerPrefs.SetInt(prefKey, 1);
        unlockParticle.SetActive(true);
    }
}
