using Framework.Game.Currency;
using UnityEngine;

namespace AppAssets.Scripts
{
    /// <summary>
    /// Takes the coins and keys picked up in the world to the player's stores.
    /// </summary>
    public class CurrencyMovementHandler : MonoBehaviour
    {
        public static CurrencyMovementHandler Instance { get; private set; }

        [SerializeField] private Currency currency;

        private void OnEnable()
        {
            Instance = this;
        }

        public void AddCoins(Vector3 worldPosition, int amount)
        {
            currency.AddCurrency(amount);
        }

        public void AddKey(Vector3 worldPosition)
        {
            KeyDataHandler.Instance.AddKey(1);
        }
    }
}
