/*
 * Fills one leaderboard row with rank, name and currency text. When flag is true, a random flag
 * sprite from gameConfigs.Flags is shown. When it is false, the flag image is made fully
 * transparent and the diamond image is hidden.
 */
using GameAssets.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PersonPanel : MonoBehaviour
{
    [SerializeField]
    private GameConfigs gameConfigs;

    public TMP_Text rank;

    public TMP_Text name;

    public TMP_Text currency;
    public Image    flag;
    public Image    diamondImage;

    public void SetContent(string rank, string name, string currency,bool flag=true)
    {
        this.rank.text = rank;
        this.name.text = name;
        this.currency.text = currency;
        if (!flag)
        {
            this.flag.color = new Color(0, 0, 0, 0);
            diamondImage.gameObject.SetActive(false);
        }
        else
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Flags.Length -
            // 1 can be picked.
            this.flag.sprite = gameConfigs.Flags[Random.Range(0, gameConfigs.Flags.Length)];
        }
    }
}
