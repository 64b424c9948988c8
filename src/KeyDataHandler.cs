/*
 * Holds the key count in memory after loading it from PlayerPrefs in Start. It writes the count
 * back only on the game-won event or an explicit SaveKeys call, and three or more keys counts as
 * full.
 */
using UniRx;
using UnityEngine;
public class KeyDataHandler : MonoBehaviour
{
    public static KeyDataHandler Instance;
    private string keyPref = "keyCount";

    private int keyCount;
    public int KeyCount => keyCount;

    private void Start() {
        // Instance is assigned here in Start, so it stays null for any script that reads it before
        // this runs.
        Instance = this;
        keyCount = PlayerPrefs.GetInt(keyPref, 0);
        EventManager.Instance.OnGameWon.Subscribe(unit => {SaveKeys();}).AddTo(this);
    }

    public void AddKey(int amount) {
        keyCount += amount;
    }

    public void SaveKeys() {
        PlayerPrefs.SetInt(keyPref, keyCount);
    }
    public bool KeyFulled() {
        return keyCount >= 3;
    }
}
