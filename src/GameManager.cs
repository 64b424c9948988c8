/*
 * Tracks started and ended flags for a game session and raises the matching ScriptableObject
 * events; starting also clears the current level's coin reward.
 */
using UnityEngine;
using ScriptableObjectArchitecture;

[CreateAssetMenu(menuName = "Framework/Game/GameManager")]
public class GameManager : ScriptableObject
{
    [SerializeField]
    private GameEventBase onGameStarted = null;

    [SerializeField]
    private GameEventBase onGameWon = null;

    [SerializeField]
    private GameEventBase onGameLost = null;

    [SerializeField]
    private GameEventBase onGameEnded = null;

    public bool IsGameStarted { get; private set; } = false;
    public bool IsGameEnded { get; private set; } = false;

    public void StartGame()
    {
        this.IsGameStarted = true;
        this.IsGameEnded = false;

        Singleton<CoinReward>.Instance.ResetCurrentLevelReward();

        // The flags are set before any event is raised, so listeners already read the new state.
        this.onGameStarted.Raise();
    }

    public void LoseGame()
    {
        this.IsGameStarted = false;
        this.IsGameEnded = true;

        // The outcome event fires before the shared ended event, for both losing and winning.
        this.onGameLost.Raise();
        this.onGameEnded.Raise();
    }

    public void WinGame()
    {
        this.IsGameEnded = true;
        this.IsGameStarted = false;

        this.onGameWon.Raise();
        this.onGameEnded.Raise();
    }
}
