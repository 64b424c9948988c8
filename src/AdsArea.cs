/*
 * When an object tagged Battery enters the trigger, disables the base collider, sends a custom
 * event and shows a rewarded video with an empty completion callback.
 */
using UnityEngine;

public class AdsArea : MonoBehaviour
{
    [SerializeField] private Collider baseCollider;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Battery"))
        {
            baseCollider.enabled = false;
            VoodooChinese.TrackCustomEvent("RedZoneRV");
            AdsHandler.Instance.ShowRewardedVideo(()=>{});
        }
    }
}
