/*
 * A trigger gate that changes the battery chain as batteries pass through it, colored and labeled
 * by its type. An Increase gate spawns value new batteries into BatteryContainer when a battery
 * enters. A Decrease gate makes each entering battery call OnInDecreaseGate and uses up one point
 * of value, until value reaches 0. The label tracks value through a per-frame change watch.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class BatterySpawnGate : MonoBehaviour
{
    [SerializeField] private Color increaseColor;
    [SerializeField] private Color decreaseColor;
    [SerializeField] private Image gateImage;
    [SerializeField] private GateType gateType;
    [SerializeField] private TextMeshProUGUI valueText;
    [SerializeField] private Collider baseCollider;
    [SerializeField] private int value;
    private int batteryLayer;

    private void OnEnable()
    {
        batteryLayer = LayerMask.NameToLayer("Battery");
        this.ObserveEveryValueChanged(gate => gate.value).Subscribe(OnValueChanged).AddTo(this);
        gateImage.color = gateType == GateType.Increase ? increaseColor : decreaseColor;
    }

    /// <summary>
    /// Increase shows "+3" for a value of 3; Decrease shows "-2" for 2, and a plain "0" once it is
    /// used up.
    /// </summary>
    private void OnValueChanged(int obj)
    {
        switch (gateType)
        {
            case GateType.Increase:
                valueText.text = $"+{value}";
                break;
            case GateType.Decrease:
                valueText.text = value > 0 ? $"-{value}" : $"{value}";
                break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects on the layer named Battery trigger the gate; everything else is ignored.
        if (other.gameObject.layer.Equals(batteryLayer))
        {
            switch (gateType)
            {
                case GateType.Increase:
                    OnIncrease();
                    break;
                case GateType.Decrease:
                    OnDecrease(other);
                    break;
            }
        }
    }

    private void OnIncrease()
    {
        for (int i = 0; i < value; i++)
        {
            Singleton<BatteryContainer>.Instance.SpawnBattery();
        }
        baseCollider.enabled = false;
    }

    private void OnDecrease(Collider other)
    {
        if (value > 0)
        {
            other.GetComponent<Battery>().OnInDecreaseGate();
            value--;
        }
    }
}
