/*
 * Gives scripts one shared access point for game events through a static Instance. Awake assigns
 * it, so it stays null until then, and the last instance to wake wins.
 */
using ScriptableObjectArchitecture;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public static EventManager Instance;
    
    public GameEvent OnLevelLoaded;
    public GameEvent OnGameStart;
    public GameEvent OnGameFail;
    public GameEvent OnGameWon;
    public GameEvent OnGameEnded;
    public GameEvent OnClickMapButton;
    public GameEvent OnClickShopButton;
    public GameEvent OnExitMap;
    public GameEvent OnExitShop;
    public GameEvent OnStartSpiralAnimation;

    private void Awake()
    {
        Instance = this;
    }
}
