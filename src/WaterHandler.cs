/*
 * Holds a GameLevelSystem reference and a GameLevel field; its Start body is empty.
 */
using GameAssets.Scripts.Level;
using UnityEngine;

public class WaterHandler : MonoBehaviour
{
    [SerializeField] private GameLevelSystem gameLevelSystem;
    private GameLevel currentLevel;
    void Start()
    {
        
    }

    
}
