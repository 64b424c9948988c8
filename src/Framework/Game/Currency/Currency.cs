/*
 * Holds the player's current currency and a running total earned, as a ScriptableObject asset.
 * Both values are loaded from PlayerPrefs when the asset is enabled, defaulting to 250 each, and
 * are written back whenever they change. AddCurrency scales the amount by multiplier and raises
 * the change-by event. It then passes the new balance to SetCurrency, which raises
 * onCurrencyChanged and saves it. ResetCurrency zeroes the balance by the same path and then
 * raises onCurrencyReset.
 */
using ScriptableObjectArchitecture;
using UnityEngine;

namespace Framework.Game.Currency
{
    [CreateAssetMenu(menuName = "Framework/Game/" + "Currency")]
    public class Currency : ScriptableObject
    {
        [SerializeField] private float multiplier = 1;
        private const string currencyKey = "currency";
        private const string totalCurrencyKey = "totalCurrency";

        [SerializeField] private IntGameEvent onCurrencyChanged;
        [SerializeField] private GameEventBase onCurrencyReset;
        [SerializeField] private IntGameEvent onCurrencyChangedBy;
        [SerializeField] private int totalEarnedCurrency;

        [SerializeField] private int currentCurrency;

        public int TotalEarnedCurrency => totalEarnedCurrency;

        public float Multiplier
        {
            get => multiplier;
            set => multiplier = value;
        }

        private void OnEnable()
        {
            currentCurrency = PlayerPrefs.GetInt(currencyKey, 250);
            totalEarnedCurrency = PlayerPrefs.GetInt(totalCurrencyKey, 250);
        }

        public int CurrentCurrency => currentCurrency;

        public void AddCurrency(int incrementAmount)
        {
            // The cast truncates toward zero: 7 at multiplier 1.5 gives 10.5, stored as 10, and -3
            // gives -4.5, stored as -4.
            int multipliedAmount = (int) (incrementAmount * multiplier);
            onCurrencyChangedBy.Raise(multipliedAmount);
            SetCurrency(currentCurrency + multipliedAmount);

            // The lifetime total counts only positive amounts and uses the raw, unmultiplied
            // value, so adding 10 at multiplier 2 raises the balance by 20 but the total by 10.
            if (incrementAmount > 0)
            {
                totalEarnedCurrency += incrementAmount;
                PlayerPrefs.SetInt(totalCurrencyKey, totalEarnedCurrency);
            }
        }

        /// <summary>
        /// Raises the current balance again without changing or saving it.
        /// </summary>
        public void RaiseCurrencyEvent()
        {
            onCurrencyChanged.Raise(currentCurrency);
        }

        public void SetCurrency(int currency)
        {
            currentCurrency = currency;
            onCurrencyChanged.Raise(currentCurrency);
            PlayerPrefs.SetInt(currencyKey, currentCurrency);
        }

        public void ResetCurrency()
        {
            SetCurrency(0);
            onCurrencyReset.Raise();
        }
    }
}
