/*
 * One skin slot in the shop grid, driven by SkinManager. A locked slot shows a question mark and
 * is not clickable. An unlocked slot shows the common or rare sprite with its button enabled. A
 * glow toggles during the purchase roll, and a checkmark scales in when the slot is selected.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkinContent : MonoBehaviour
{
    public Sprite commonSkinSprite;
    public Sprite rareSkinSprite;
    public Image questionMark;
    public bool selectable;

    [SerializeField] private GameObject glowImage;
    [SerializeField] private Image icon;
    [SerializeField] private Button button;
    [SerializeField] private GameObject checkmark;
    [SerializeField] private GameObject starParticle;
    
    private void Start()
    {
        // Start reads the Button on this object, while the other methods use the serialized button
        // field. Both need to refer to the same button for the state to agree.
        gameObject.GetComponent<Button>().interactable = selectable;
    }

    public void SetOpacity(bool active)
    {
        glowImage.SetActive(active);
    }

    public void SetWinSprite(bool rare)
    {
        questionMark.gameObject.SetActive(false);
        icon.gameObject.SetActive(true);

        // The rare flag only chooses the sprite; both branches unlock the slot.
        if (rare)
        {
            icon.sprite = rareSkinSprite;
        }
        else if (!rare)
        {
            icon.sprite = commonSkinSprite;
        }

        selectable = true;
        button.interactable = selectable;
    }

    public void SetDefaultSprite()
    {
        questionMark.gameObject.SetActive(true);
        icon.gameObject.SetActive(false);
        // Clearing the sprite keeps no earlier page's icon behind the question mark, since
        // SkinManager reuses the same children for both pages.
        icon.sprite = null;
        selectable = false;
        button.interactable = selectable;
    }

    public void OnSelect()
    {
        // Resetting the scale to zero first makes the checkmark grow from nothing on every select,
        // even if it is already visible.
        checkmark.transform.localScale = Vector3.zero;
        checkmark.transform.DOScale(Vector3.one, 0.25f);
        checkmark.SetActive(true);
    }

    public void OnDeselect()
    {
        checkmark.SetActive(false);
    }

    public void PlayStarParticle()
    {
        starParticle.SetActive(true);
    }
}
