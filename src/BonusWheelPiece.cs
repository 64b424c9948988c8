/*
 * Holds a wheel piece's diamond multiplier and, whenever the editor validates it, writes it into
 * the label, so 5 shows as "5x".
 */
using TMPro;
using UnityEngine;

public class BonusWheelPiece : MonoBehaviour
{
    [SerializeField]
    private int diamondValue;

    public int DiamondValue => diamondValue;

    [SerializeField] private TextMeshProUGUI valueText;

    private void OnValidate()
    {
        if (valueText == null)
        {
            valueText = GetComponent<TextMeshProUGUI>();
        }
        valueText.text = $"{diamondValue}x";
    }
}
