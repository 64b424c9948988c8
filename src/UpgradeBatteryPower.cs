/*
 * Upgrade asset that stores its state under its own PlayerPrefs key, set before each base Save and
 * Load.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "UpgradeProduceSpeed", menuName = "Upgrade/ProduceSpeed")]
public class UpgradeBatteryPower : Upgrade
{
    private const string pref = "upgradeProduceSpeedKey";
    
    public override void Increase(float increaseValue, bool isEarnFree)
    {
        base.Increase(increaseValue, isEarnFree);
        // Once the value reaches Configs.BatteryPower, it is replaced by Configs.MAXBatteryPower.
        if (CurrentValue >= Configs.BatteryPower)
        {
           CurrentValue = Configs.MAXBatteryPower;
        }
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
    }
}
