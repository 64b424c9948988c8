/*
 * Grows the starting chain to match the battery-count upgrade level. When the level loads,
 * CurrentLevel − 1 batteries are spawned, because the container already holds one; level 4 adds 3.
 * After that, each change of CurrentLevel spawns one more battery, whichever way the level
 * changed. Both paths stop every battery's rotate animation.
 */
using System;
using DG.Tweening;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class BatteryUpgradeHandler : MonoBehaviour
{
    [SerializeField] private UpgradeBatteryCount upgradeBatteryCount;
    [SerializeField] private BatteryContainer batteryContainer;
    [SerializeField] private GameEvent onLevelLoaded;
    
    private void OnEnable()
    {
        onLevelLoaded.Subscribe(unit => { SpawnUpgradeBatteries(); }).AddTo(this);

        upgradeBatteryCount.ObserveEveryValueChanged(count => upgradeBatteryCount.CurrentLevel).SkipUntil(onLevelLoaded)
            .Subscribe(i =>
            {
                batteryContainer.SpawnBattery();
                batteryContainer.Batteries.ForEach(battery => { battery.StopRotateAnimation(); });
            })
            .AddTo(this);
    }

    private void SpawnUpgradeBatteries()
    {
        for (int i = 0; i < upgradeBatteryCount.CurrentLevel - 1; i++)
        {
            batteryContainer.SpawnBattery();
        }

        batteryContainer.Batteries.ForEach(battery => { battery.StopRotateAnimation(); });
    }
}
