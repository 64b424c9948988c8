/*
 * Hides the key on contact with a Battery-tagged collider and, while fewer than three keys are
 * held, hands its world position to CurrencyMovementHandler to add a key.
 */
using AppAssets.Scripts;
using UnityEngine;

public class Key : MonoBehaviour {
    private void Start() {
        
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Battery")) {
            gameObject.SetActive(false);
            if (KeyDataHandler.Instance.KeyCount < 3) {
                CurrencyMovementHandler.Instance.AddKey(transform.position);
            }
        }
    }
}
