/*
 * Shows the player's currency plus the current level reward as one number and redraws the text
 * whenever either value changes.
 */
using Framework.Game.Currency;
using TMPro;
using UnityEngine;
using UniRx;

namespace GameAssets.Scripts.UI
{
    public class CurrencyPopup : MonoBehaviour
    {
        [SerializeField]
        private Currency currency;
        [SerializeField]
        private TextMeshProUGUI currencyText;

        private void Awake()
        {
            UpdateCoinText();

            // ObserveEveryValueChanged polls each frame and emits when the value changes. AddTo
            // ends both subscriptions when this object is destroyed.
            currency
               .ObserveEveryValueChanged(currency1 => currency1.CurrentCurrency).Subscribe(i =>
               {
                   UpdateCoinText();

               })
               .AddTo(this);

            Singleton<CoinReward>.Instance.ObserveEveryValueChanged(a => a.CurrentLevelReward)
                .Subscribe(_ =>
                {
                    UpdateCoinText();
                }).AddTo(gameObject);
        }

        private void UpdateCoinText()
        {
            // For example, 1200 held plus a level reward of 50 shows 1250.
            currencyText.text = string.Format("{0}", currency.CurrentCurrency + Singleton<CoinReward>.Instance.CurrentLevelReward);
        }
    }
}
