/*
 * Pays coins for time spent away. On quit it stores the local time as a string, and on the next
 * Start, if more than an hour has passed, it shows the panel and pays the offline rate per whole
 * hour.
 */
using System;
using Framework.Game.Currency;
using GameAssets.Scripts;
using TMPro;
using UnityEngine;

public class OfflineEarningHandler : MonoBehaviour {
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private GameObject root;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI earnedCoinText;
    [SerializeField] private UpgradeOfflineEarning upgradeOfflineEarning;
    [SerializeField] private Currency currency;

    private string pref="LastLogin";
    private void Start() {
        if (PlayerPrefs.HasKey(pref)) {
            var lastLoginTime = DateTime.Parse(PlayerPrefs.GetString(pref));
            var diff = DateTime.Now - lastLoginTime;
            if (diff.TotalHours > 1) {
                root.SetActive(true);
                description.text = String.Format("You're offline for {0} hours.", (int)diff.TotalHours);
                // Both the rate and the hours are truncated to int before multiplying. For
                // example, 5.7 hours away at a rate of 20 gives 5 × 20 = 100 coins.
                var earn = (int)upgradeOfflineEarning.CurrentValue * (int) diff.TotalHours;
                earnedCoinText.text = String.Format("{0}",earn);
                currency.AddCurrency(earn);
                // The timestamp is deleted after paying, so another Start before the next quit
                // cannot pay out the same interval a second time.
                PlayerPrefs.DeleteKey(pref);
            }
        }
    }

    private void OnApplicationQuit() {
        PlayerPrefs.SetString(pref,DateTime.Now.ToString());
    }
}
