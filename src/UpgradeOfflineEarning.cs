/*
 * Upgrade asset with its own PlayerPrefs key whose loaded value is never left at zero.
 */
using GameAssets.Scripts;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeOfflineEarning", menuName = "Upgrade/OfflineEarning")]
public class UpgradeOfflineEarning : Upgrade
{
    [SerializeField] private GameConfigs gameConfigs;
    private const string pref = "upgradeOfflineEarningKey";
    
    public override void Increase(float increaseValue, bool isEarnFree)
    {
        base.Increase(increaseValue, isEarnFree);
    }

    public override void Save()
    {
        PrefKey = pref;
        base.Save();
    }

    public override void Load()
    {
        PrefKey = pref;
        base.Load();

        // A zero value, as from the default entry or after Reset, is replaced by the configured
        // first value, so offline earning starts from that base.
        if (CurrentValue.Equals(0))
        {
            CurrentValue = gameConfigs.OfflineEarningFirstValue;
        }
    }
}
