/*
 * Holds a multiplier value and, whenever the editor validates it, shows the value on the label,
 * for example as "X2".
 */
using System;
using TMPro;
using UnityEngine;

public class Multiplier : MonoBehaviour {
    [SerializeField] private TextMeshPro multiplierText;
    [SerializeField] private int multiplierValue = 2;

    public int MultiplierValue => multiplierValue;

    private void OnValidate() {
        multiplierText.text = String.Format("X{0}", multiplierValue);
    }
}
