/*
 * Switches one chest slot to its opened state. It writes the given prize text, swaps the chest
 * icon for the prize container and starts the star particles.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI prizeText;
    [SerializeField] private GameObject chestIcon;
    [SerializeField] private GameObject prizeContainer;
    [SerializeField] private Button button;
    [SerializeField] private GameObject starParticle;
    public void OpenChest(string prizeText)
    {
        this.prizeText.text = prizeText;
        chestIcon.gameObject.SetActive(false);
        prizeContainer.SetActive(true);
        // Turning off interaction stops this chest from being opened a second time.
        button.interactable = false;
        starParticle.SetActive(true);
    }
}
