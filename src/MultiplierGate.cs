/*
 * A gate that reacts to a Battery-tagged collider entering. It spawns a gem-cannon effect, raises
 * the level coin reward by its multiplier value, and punches the label's scale.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UniRx;

public class MultiplierGate : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI multiplierText;
    [SerializeField] private int multiplierValue;
    [SerializeField] private Transform gemCannonSpawnPoint;
    private Vector3 defaultScale;

    private void OnEnable() {
        // This scale is captured on enable and restored before each punch, so a punch started
        // during another one begins from the original size.
        defaultScale = this.multiplierText.transform.localScale;
    }

    private void OnValidate() {
        // This only runs on editor validation, so a value of 3 shows as "x3".
        multiplierText.text = string.Format("x{0}", multiplierValue);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Battery")) {
            VFXSpawner.Instance.SpawnGemCannonFX(gemCannonSpawnPoint.position);
            CoinReward.Instance.IncreaseCurrentLevelReward(multiplierValue);
            multiplierText.transform.localScale = defaultScale;
            multiplierText.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 10, 1);
        }
    }
}
