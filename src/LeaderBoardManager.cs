/*
 * Scrolls the leaderboard list. Start seeds the saved rank on first run, fills the rank and
 * currency texts, and aligns the container so child 45, the player's row, is in view. The target
 * row is rankUpAmount rows above it, a value read from PersonManager, so PersonManager's OnEnable
 * must already have run. While the onGameWon reference is assigned, each frame starts a coroutine
 * that waits 1.2 seconds, eases the container one step toward the target and shows the new rank.
 */
using Framework.Game.Currency;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using TMPro;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LeaderBoardManager : MonoBehaviour
{
    [SerializeField] private Currency currency;
    [SerializeField] private GameConfigs gameConfigs;
    [SerializeField] private ScrollRect _scrollRectComponent;
    [SerializeField] private RectTransform _container;
    [SerializeField] private RectTransform targetPos;
    [SerializeField] private RectTransform playerPos;
    [SerializeField] private TMP_Text playerRank;
    [SerializeField] private TMP_Text playerCurrency;
    [SerializeField] private GameEvent onGameWon;
    
    private int rankUpAmount;
    private bool startRanking;
    
    private float scrollSpeed = 5f;

    
    private int playerRankPos=45;
    
    
    private void Start()
    {
        // PlayerPrefs returns 0 for a missing key, so 0 means no rank is stored yet.
        if (PlayerPrefs.GetInt("PlayerRank") == 0)
        {
            PlayerPrefs.SetInt("PlayerRank", 1500);
        }
        scrollSpeed = gameConfigs.ScrollSpeed;
        rankUpAmount = PersonManager.Instance.rankUpAmount;
        playerRank.text = "#" +PlayerPrefs.GetInt("PlayerRank",1500);
        playerCurrency.text = currency.TotalEarnedCurrency.ToString();
        
        
        playerPos = _container.GetChild(playerRankPos).GetComponent<RectTransform>();
        // With rankUpAmount 10, the target is child 35. The value must not exceed 45, or the index
        // goes negative.
        targetPos = _container.GetChild(playerRankPos-rankUpAmount).GetComponent<RectTransform>();
        // Forces the layout to rebuild so the child positions are current before they are
        // measured.
        Canvas.ForceUpdateCanvases();
        // The container offset is the difference between the container's position and the row's
        // position in the scroll rect's local space, which places the player row at the
        // container's reference point.
        _container.anchoredPosition = (Vector2)_scrollRectComponent.transform.InverseTransformPoint(_container.position)
                                      - (Vector2)_scrollRectComponent.transform.InverseTransformPoint(playerPos.position);
    }

    private void Update()
    {
        if (onGameWon)
        {
            StartCoroutine(Ranking());
        }
    }


    private void SnapTo()
    {
        Canvas.ForceUpdateCanvases();
        // Each call moves a fraction scrollSpeed × deltaTime of the remaining distance. At speed 5
        // and 60 fps, that is about 8%, so repeated calls close in on the target row.
        _container.anchoredPosition = Vector2.Lerp(_container.anchoredPosition,
            (Vector2) _scrollRectComponent.transform.InverseTransformPoint(_container.position)
            - (Vector2) _scrollRectComponent.transform.InverseTransformPoint(targetPos.position),
            scrollSpeed*Time.deltaTime);
        
        playerRank.text = "#" + PersonManager.Instance.playerRank.ToString();
    }

    private IEnumerator Ranking()
    {
        yield return new WaitForSeconds(1.2f);
        SnapTo();
    }
}
