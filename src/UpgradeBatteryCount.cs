/*
 * Upgrade asset whose state is stored under its own PlayerPrefs key, set just before each base
 * Save and Load; its Increase adds no behavior of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeStartUnit", menuName = "Upgrade/StartUnit")]
public class UpgradeBatteryCount : Upgrade
{
    private const string pref = "upgradeStartUnitKey";
    
    public override void Increase(float increaseValue, bool isFreeEarn)
    {
        base.Increase(increaseValue, isFreeEarn);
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
