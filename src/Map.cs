/*
 * Opens the map root and turns the scene fog off when the map button event fires, then hides the
 * root and turns fog back on when the map is exited. RenderSettings.fog is global, so this affects
 * the whole scene.
 */
using GameAssets.Scripts.Level;
using UniRx;
using UnityEngine;
public class Map : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private Station[] stations;
    [SerializeField] private GameLevelSystem gameLevelSystem;

    private int currentCurrency;
    
    private void Start() {
        EventManager.Instance.OnClickMapButton.Subscribe(unit => {
            root.SetActive(true);
            RenderSettings.fog = false;
        }).AddTo(this);
        
        EventManager.Instance.OnExitMap.Subscribe(unit => {
            root.SetActive(false);
            RenderSettings.fog = true;
        }).AddTo(this);
    }
}
