/*
 * Builds the leaderboard rows under this object and advances the saved player rank. OnEnable reads
 * the saved rank, defaulting to 1500, and picks how many places to climb from configured bands.
 * Start fills each child PersonPanel with a rank, a random name from the config text asset and a
 * currency figure. It then subtracts the climb from the rank, floors the result at 1 and saves it.
 * LeaderBoardManager reads playerRank and rankUpAmount through the static Instance.
 */
using Framework.Game.Currency;
using GameAssets.Scripts;
using UnityEngine;

public class PersonManager : MonoBehaviour
{
    [SerializeField] private Currency currency;
    public static PersonManager Instance;
    [SerializeField] private GameConfigs gameConfigs;
    [HideInInspector] public int playerRank;
    [HideInInspector] public int rankUpAmount;

    private int personCount;
    private Sprite[] flags;
    private string[] names;

    private TextAsset textSourceData;

    private string[] data;


    private void OnEnable()
    {
        Instance = this;
        playerRank = PlayerPrefs.GetInt("PlayerRank", 1500);
        textSourceData = gameConfigs.Names;
        flags = gameConfigs.Flags;
        // The bands are 1000–1500, 750–999, 500–749, 100–499, 2–99 and exactly 1. A rank outside
        // them leaves rankUpAmount at its current value, which starts at 0.
        if (playerRank >= 1000 && playerRank <= 1500)
        {
            rankUpAmount = gameConfigs.RankUpPointUntil1000;
        }
        else if (playerRank >= 750 && playerRank < 1000)
        {
            rankUpAmount = gameConfigs.RankUpPointUntil750;
        }
        else if (playerRank >= 500 && playerRank < 750)
        {
            rankUpAmount = gameConfigs.RankUpPointUntil500;
        }
        else if (playerRank >= 100 && playerRank < 500)
        {
            rankUpAmount = gameConfigs.RankUpPointUntil100;
        }
        else if (playerRank > 1 && playerRank < 100)
        {
            rankUpAmount = gameConfigs.RankUpPointUntil1;
        }
        else if (playerRank == 1)
        {
            rankUpAmount = 0;
        }
    }

    private void ReadFile()
    {
        if (!(textSourceData == null))
        {
            // Splitting on both CR and LF with empty entries removed gives one name per line for
            // either line ending.
            data = textSourceData.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
            Debug.LogError("Source File Error");
        }
    }

    private void Start()
    {
        ReadFile();
        personCount = this.gameObject.transform.childCount;
        int prizeAmount = 10;
        
        for (int i = 0; i < personCount; i++)
        {
            // Child 44 shows the current rank. For playerRank 1500, child 0 shows #1456.
            string rank = "#" + (i-44+playerRank);
            // Names are drawn with replacement, so rows can repeat. This needs ReadFile to have
            // filled data.
            string name = data[Random.Range(0, data.Length)];

            // This equals total + (44 - rankUpAmount - i) × prizeAmount. Row 44 - rankUpAmount
            // matches the player's total, rows above it show more and rows below show less. With
            // rankUpAmount 10 and step 9, child 5 shows total + 261.
            string curr = (currency.TotalEarnedCurrency + (44 - rankUpAmount) * prizeAmount - i * prizeAmount).ToString();
            transform.GetChild(i).gameObject.transform.GetComponent<PersonPanel>().SetContent(rank, name, curr, true);

            // The step drops after children 0, 10, 20 and so on, but never below 2. Child 0 uses
            // 10, children 1–10 use 9, and so on.
            if (i % 10 == 0 && prizeAmount > 2)
            {
                prizeAmount -= 1;
            }
        }

        // Decrements the rank only after the rows are filled, so the rows reflect the rank before
        // the climb.
        playerRank -= rankUpAmount;
        if (playerRank <= 0)
        {
            playerRank = 1;
        }

        PlayerPrefs.SetInt("PlayerRank", playerRank);
        // Near the top, there is no one left above the player, so one row (rank 2) or two rows
        // (rank 1), counted back from index 44 - rankUpAmount, are blanked with null and empty
        // content.
        if (playerRank == 2)
        {
            this.gameObject.transform.GetChild(44 - rankUpAmount-2).gameObject.transform.GetComponent<PersonPanel>().SetContent(null,"",null,false);
        }
        else if(playerRank ==1)
        {
            this.gameObject.transform.GetChild(44 - rankUpAmount-1).gameObject.transform.GetComponent<PersonPanel>().SetContent(null,"",null,false);
            this.gameObject.transform.GetChild(44 - rankUpAmount-2).gameObject.transform.GetComponent<PersonPanel>().SetContent(null,"",null,false);
        }
       
    }
}
