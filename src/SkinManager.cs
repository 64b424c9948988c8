/*
 * Runs the skin shop over six SkinContent children. These are shared by a common page (skin IDs
 * 0–5) and a rare page (IDs 6–11). A skin is owned when PlayerPrefs holds 1 under its ID as a
 * string. Switching tabs sets the prices, repaints the six children through CheckBoughtSkins and
 * moves the checkmark to the saved skin. SkinBuy charges the current price and starts
 * BuyRandomSkin, which flashes unowned slots and then unlocks, selects and saves the winner. The
 * reward button grants the current ad amount through a rewarded video.
 */
using DG.Tweening;
using GameAssets.Scripts;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SkinManager : MonoBehaviour
{
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private Button backButton;
    [SerializeField] private Button rareButton;
    [SerializeField] private Button commonButton;
    [SerializeField] private Button rewardButton;
    [SerializeField] private Framework.Game.Currency.Currency currency;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private TextMeshProUGUI rewardText;
    [SerializeField] private SkinData skinData;

    /// <summary>
    /// Child indices of common skins not yet owned. Entries are removed as skins become owned.
    /// </summary>
    private List<int> skinNumbers = new List<int>() { 0, 1, 2, 3, 4, 5 };
    /// <summary>
    /// Rare skins not yet owned, stored as child indices (skin ID minus 6).
    /// </summary>
    private List<int> rareSkinNumbers = new List<int>() { 0, 1, 2, 3, 4, 5 };
    private int selectedSkinIndex;

    private SkinContent skinContent;
    private int skinPrice;
    private int skinPriceAD;
    /// <summary>
    /// False while a roll runs, so SkinBuy cannot start a second roll.
    /// </summary>
    private bool canBuy = true;
    private bool rare = false;
    /// <summary>
    /// Offset between a child index and a skin ID: 0 on the common page, 6 on the rare page.
    /// </summary>
    private int rarity = 0;
    private int currentSkinIndex;
    private SkinContent selectedSkin;

    public int CurrentSkinIndex => currentSkinIndex;

    private Tween pricePopTween;

    private void Start()
    {
        skinPrice = gameConfigs.SkinPrice;
        skinPriceAD = gameConfigs.SkinPriceAD;
        // Runs on every start, so common skin 0 counts as owned and the first CommonCheck drops it
        // from skinNumbers.
        PlayerPrefs.SetInt("0", 1);
        CommonCheck();

        rareButton.OnClickAsObservable().Subscribe(OnClickRareButton).AddTo(this);
        commonButton.OnClickAsObservable().Subscribe(OnClickCommonButton).AddTo(this);
        backButton.OnClickAsObservable().Subscribe(unit => { EventManager.Instance.OnExitShop.Raise(); }).AddTo(this);
        rewardButton.OnClickAsObservable().Subscribe(OnClickRewardButton).AddTo(this);
        // Shows the common ad amount, since CommonCheck has just set skinPriceAD.
        rewardText.text = $"+{skinPriceAD}";
        priceText.text = $"{gameConfigs.SkinPrice}";
    }

    private void OnClickRewardButton(Unit obj)
    {
        VoodooChinese.TrackCustomEvent("SkinExtraGemRV");
        AdsHandler.Instance.ShowRewardedVideo(() =>
        {
            currency.AddCurrency(skinPriceAD);
        });
    }

    private void OnClickCommonButton(Unit obj)
    {
        priceText.text = $"{gameConfigs.SkinPrice}";
        CommonCheck();
        rewardText.text = $"+{skinPriceAD}";
    }

    private void OnClickRareButton(Unit obj)
    {
        priceText.text = $"{gameConfigs.RareSkinPrice}";
        RareCheck();
        rewardText.text = $"+{skinPriceAD}";
    }

    private void RareCheck()
    {
        rare = true;
        rarity = 6;
        skinPrice = gameConfigs.RareSkinPrice;
        skinPriceAD = gameConfigs.RareSkinPriceAD;
        CheckBoughtSkins();
        if (selectedSkin)
        {
            selectedSkin.OnDeselect();
        }

        // Saved IDs 6–11 map to children 0–5. For example, ID 8 selects child 2. A common saved
        // skin leaves no checkmark on the rare page.
        if (skinData.CurrentSkinIndex >= 6)
        {
            selectedSkin =
                this.gameObject.transform.GetChild(skinData.CurrentSkinIndex - rarity).GetComponent<SkinContent>();
            selectedSkin.OnSelect();
        }
    }


    private void CommonCheck()
    {
        rare = false;
        rarity = 0;
        skinPrice = gameConfigs.SkinPrice;
        skinPriceAD = gameConfigs.SkinPriceAD;
        CheckBoughtSkins();

        if (selectedSkin)
        {
            selectedSkin.OnDeselect();
        }

        // A missing saved skin reads as 0, which counts as common skin 0.
        if (skinData.CurrentSkinIndex <= 5)
        {
            selectedSkin =
                this.gameObject.transform.GetChild(skinData.CurrentSkinIndex - rarity).GetComponent<SkinContent>();
            selectedSkin.OnSelect();
        }
    }

    private void CheckBoughtSkins()
    {
        // On the rare page, i runs from 6 to 11 and checks keys "6" to "11" against children 0 to
        // 5. Removing an index that is already gone changes nothing, so repeated tab switches are
        // harmless.
        for (int i = rarity; i < 6 + rarity; i++)
        {
            if (PlayerPrefs.GetInt(i.ToString(), 0) == 1)
            {
                if (!rare)
                {
                    skinNumbers.Remove(i);
                    this.gameObject.transform.GetChild(i).GetComponent<SkinContent>().SetWinSprite(rare);
                }
                else if (rare)
                {
                    rareSkinNumbers.Remove(i - rarity);
                    this.gameObject.transform.GetChild(i - rarity).GetComponent<SkinContent>().SetWinSprite(rare);
                }
            }
            else
            {
                // Unowned slots are reset to the question mark because the same children may still
                // show the other page's unlocked icons.
                this.gameObject.transform.GetChild(i - rarity).GetComponent<SkinContent>().SetDefaultSprite();
            }
        }
    }

    public void SkinBuy()
    {
        // && binds tighter than ||, so this returns when the current page has no unowned skins
        // left or a roll is in progress.
        if (skinNumbers.Count <= 0 && !rare || rareSkinNumbers.Count <= 0 && rare || !canBuy)
        {
            return;
        }

        if (currency.CurrentCurrency >= skinPrice)
        {
            // The price is deducted before the roll starts, so the charge stands even if the
            // coroutine is stopped.
            currency.AddCurrency(-skinPrice);
            StartCoroutine(BuyRandomSkin());
        }
        else
        {
            OnNotEnoughMoney();
        }
    }

    private void OnNotEnoughMoney()
    {
        priceText.color = Color.red;
        // Killing the earlier tween and resetting the scale keeps rapid taps from stacking punch
        // scales.
        pricePopTween?.Kill();
        priceText.transform.localScale = Vector3.one;

        pricePopTween = priceText.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f).OnComplete(() =>
        {
            priceText.color = Color.white;
            priceText.transform.localScale = Vector3.one;
        });
    }

    public void SkinSelect(SkinContent content)
    {
        if (rare)
        {
            // On the rare page, the slot index plus 6 turns the child index into the stored skin
            // ID.
            skinData.SaveSkin(content.transform.GetSiblingIndex()+6);
            SetSelectedSkin(content);
        }
        else if (!rare)
        {
            skinData.SaveSkin(content.transform.GetSiblingIndex());
            SetSelectedSkin(content);
        }
    }

    private IEnumerator BuyRandomSkin()
    {
        commonButton.interactable = false;
        rareButton.interactable = false;
        canBuy = false;
        // Ten flashes of 0.2 s each take about 2 s. The slot picked on the last pass is the
        // winner. Common and rare buttons stay locked until it is saved.
        for (int j = 0; j < 10; j++)
        {
            if (rare)
            {
                selectedSkinIndex = Random.Range(0, rareSkinNumbers.Count);
                skinContent = this.gameObject.transform.GetChild(rareSkinNumbers[selectedSkinIndex])
                    .GetComponent<SkinContent>();
            }
            else if (!rare)
            {
                selectedSkinIndex = Random.Range(0, skinNumbers.Count);
                skinContent = this.gameObject.transform.GetChild(skinNumbers[selectedSkinIndex])
                    .GetComponent<SkinContent>();
            }

            yield return new WaitForSeconds(0.1f);
            skinContent.SetOpacity(true);
            yield return new WaitForSeconds(0.1f);
            skinContent.SetOpacity(false);
        }

        skinContent.SetOpacity(false);
        skinContent.SetWinSprite(rare);
        skinContent.PlayStarParticle();

        SetSelectedSkin(skinContent);

        if (rare)
        {
            // Both expressions give the rare skin ID (child index + 6), because rarity is 6 on
            // this page. The winner is then removed from the unowned list by value.
            int skinIndex = rareSkinNumbers[selectedSkinIndex] + 6;
            skinData.SaveSkin(rareSkinNumbers[selectedSkinIndex]+rarity);
            PlayerPrefs.SetInt(skinIndex.ToString(), 1);
            rareSkinNumbers.Remove(rareSkinNumbers[selectedSkinIndex]);
        }
        else if (!rare)
        {
            int skinIndex = skinNumbers[selectedSkinIndex];
            PlayerPrefs.SetInt(skinIndex.ToString(), 1);
            skinData.SaveSkin(skinNumbers[selectedSkinIndex]);
            skinNumbers.Remove(skinNumbers[selectedSkinIndex]);
        }

        // Buying and tab switching are re-enabled only after the ownership flag and the selected
        // skin are saved.
        canBuy = true;
        commonButton.interactable = true;
        rareButton.interactable = true;
    }

    /// <summary>
    /// Clears the checkmark on the previous selection, using Unity's null check, before marking the
    /// new one.
    /// </summary>
    private void SetSelectedSkin(SkinContent skinContent)
    {
        if (selectedSkin)
        {
            selectedSkin.OnDeselect();
        }

        selectedSkin = skinContent;
        selectedSkin.OnSelect();
    }
}
