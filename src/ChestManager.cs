/*
 * Runs the chest room. Each OpenChest call spends one key from KeyDataHandler, swaps that key's
 * icon to the empty sprite, rolls a prize and adds it to currency. When the keys run out for the
 * first time, it offers an extra-key rewarded video and shows No Thanks two seconds later. After
 * that reward has been granted, running out shows Continue instead. No Thanks and Continue both
 * show an interstitial and play the success fader. The button subscriptions are made in OnEnable
 * and end when the object is disabled.
 */
using DG.Tweening;
using GameAssets.Scripts;
using TMPro;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChestManager : MonoBehaviour
{
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private Transform KeyPanel;
    [SerializeField] private Sprite emptyKeySprite;
    [SerializeField] private Sprite defaultKeySprite;

    [SerializeField] private Button extraKeyButton;
    [SerializeField] private Button noThanksButton;
    [SerializeField] private Button continueButton;

    [SerializeField] private DOTweenAnimation successFader;
    [SerializeField] private TextMeshProUGUI bestPrizeText;
    private int prize;
    private int maxPrize;
    
    private bool hasGetRewarded;

    private void OnEnable()
    {
        bestPrizeText.text = $"Best : {GameConfigsHandler.Instance.GameConfigs.MaxPrize}";
        
        extraKeyButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickExtraKeyButton).AddTo(this);
        noThanksButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(Continue).AddTo(this);
        continueButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(Continue).AddTo(this);
        // The divide by 10 pairs with the multiply by 10 in OpenChest. With an exclusive upper
        // bound, MaxPrize 500 gives maxPrize 50, so prizes run from 10 to 490 in steps of 10.
        maxPrize = gameConfigs.MaxPrize/10;
    }

    private void Continue(Unit obj)
    {
        AdsHandler.Instance.ShowInterstitial();
        successFader.DOPlay();
    }

    private void OnClickExtraKeyButton(Unit obj)
    {
        VoodooChinese.TrackCustomEvent("ExtraKeyRV");
        AdsHandler.Instance.ShowRewardedVideo(OnRewardedComplete);
    }

    private void OnRewardedComplete()
    {
        KeyDataHandler.Instance.AddKey(3);
        for (int i = 0; i < 3; i++)
        {
            // Refills the first three key icons to match the three keys just added.
            KeyPanel.GetChild(i).GetComponent<Image>().sprite = defaultKeySprite;
        }

        extraKeyButton.gameObject.SetActive(false);
        noThanksButton.gameObject.SetActive(false);
        // Once set, the next time the keys run out the player sees Continue rather than another
        // extra-key offer.
        hasGetRewarded = true;
    }


    public void OpenChest(ChestButton button)
    {
        if (KeyDataHandler.Instance.KeyCount > 0)
        {
            // Index KeyCount - 1 is the last full key, so icons empty from the end of the panel;
            // with 3 keys, child 2 empties first. KeyPanel needs at least as many children as
            // keys.
            KeyPanel.GetChild(KeyDataHandler.Instance.KeyCount - 1).GetComponent<Image>().sprite = emptyKeySprite;

            KeyDataHandler.Instance.AddKey(-1);

            // Saves straight after the key is spent, so the lower count is stored before the prize
            // is granted.
            KeyDataHandler.Instance.SaveKeys();

            prize = 10 * Random.Range(1, maxPrize);
            button.OpenChest(prize.ToString());
            gameConfigs.Currency.AddCurrency(prize);
            if(KeyDataHandler.Instance.KeyCount.Equals(0))
            {
                if (!hasGetRewarded)
                {
                    extraKeyButton.gameObject.SetActive(true);
                    Observable.Timer(TimeSpan.FromSeconds(2))
                        .Subscribe(l => { noThanksButton.gameObject.SetActive(true); }).AddTo(this);
                }
                else
                {
                    continueButton.gameObject.SetActive(true);
                }

            }
        }
    }
}
