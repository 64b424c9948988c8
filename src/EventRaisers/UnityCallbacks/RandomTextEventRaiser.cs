/*
 * Listens to a GameEvent while enabled. When the event is raised, it writes one randomly chosen
 * string from randomTexts into whichever of the TextMeshPro and legacy UI text fields are
 * assigned. With raiseOnce it then unsubscribes and destroys its own GameObject.
 */
using ScriptableObjectArchitecture;
using TMPro;
using UnityEngine;

namespace EventRaisers.UnityCallbacks
{
    public class RandomTextEventRaiser : MonoBehaviour
    {
        [Header("Parameters")] 
        [SerializeField] private string[] randomTexts;
        [SerializeField] private TextMeshProUGUI textMeshField;
        [SerializeField] private UnityEngine.UI.Text unityUiTextField;
        [SerializeField] private bool raiseOnce;
        [SerializeField] private GameEvent gameEvent;

        private int eventRepeatCount = 0;

        private void OnEnable()
        {
            gameEvent.AddListener(OnEventRaised);
        }

        private void OnDisable()
        {
            gameEvent.RemoveListener(OnEventRaised);
        }

        private void OnEventRaised()
        {
            // The counter starts at zero and is only ever decremented, so the check below passes
            // on every raise.
            eventRepeatCount--;
            if (eventRepeatCount <= 0)
            {
                // Integer Random.Range excludes its upper bound, so the index falls in
                // 0..Length-1, and both text fields receive the same string.
                int randomIndex = Random.Range(0, randomTexts.Length);
                if (textMeshField != null)
                {
                    textMeshField.text = randomTexts[randomIndex];
                }

                if (unityUiTextField != null)
                {
                    unityUiTextField.text = randomTexts[randomIndex];
                }

                if (raiseOnce)
                {
                    // Destroy takes effect only at the end of the frame, so unsubscribing now
                    // keeps a further raise in that frame from running this handler again.
                    gameEvent.RemoveListener(OnEventRaised);
                    Destroy(gameObject);
                }
            }
        }
    }
}
