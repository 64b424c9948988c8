/*
 * Activates the shop camera root when the shop button event fires and deactivates it on leaving
 * the shop. The Start subscriptions last until this component is destroyed.
 */
using UniRx;
using UnityEngine;

public class ShopCamera : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    
    private void Start()
    {
        EventManager.Instance.OnClickShopButton.Subscribe(unit =>
        {
            root.SetActive(true);
        }).AddTo(this);
        
        EventManager.Instance.OnExitShop.Subscribe(unit =>
        {
            root.SetActive(false);
        }).AddTo(this);
    }
}
