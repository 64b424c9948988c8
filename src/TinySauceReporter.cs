/*
 * Reports level start, loss and win to VoodooChinese. It labels the level as "Level" followed by
 * LevelSystem's UI index and passes the current currency amount as the finish score.
 */
using UnityEngine;
using Framework.Game.Currency;

[CreateAssetMenu(menuName = "Framework/Analytics/TinySauceReporter")]
public class TinySauceReporter : ScriptableObject
{
    [SerializeField]
    private Currency currency = null;
    [SerializeField]
    private LevelSystem levels = null;

    public void OnGameStart()
    {
        // For Event track.
        VoodooChinese.OnGameStarted("Level" + levels.VirtualLevelIndexForUI,null,null);
    }

    public void OnGameLost()
    {
        // For Event track.
        VoodooChinese.OnGameFinished(false, currency.CurrentCurrency, "Level" + levels.VirtualLevelIndexForUI.ToString(), null, null);
    }

    /// <summary>
    /// VoodooChinese parses a label such as "Level5" back to 5 for its pass-level report.
    /// </summary>
    public void OnGameWon()
    {
        // For Event track.
        VoodooChinese.OnGameFinished(true, currency.CurrentCurrency, "Level" + levels.VirtualLevelIndexForUI.ToString(), null, null);
    }
}
