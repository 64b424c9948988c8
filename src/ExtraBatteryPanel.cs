/*
 * Offers extra batteries for a rewarded video. After the ad completes, the reward button spawns 15
 * batteries, raises onSpawnedExtraBatteries, hides the panel and sets Time.timeScale back to 1.
 * The no-thanks button only restores the time scale and hides the panel. Button subscriptions are
 * made on each enable.
 */
using System;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ExtraBatteryPanel : MonoBehaviour
{
    [SerializeField]
    private Button rewardButton;

    [SerializeField]
    private Button noThanksButton;

    [SerializeField]
    private GameEvent onSpawnedExtraBatteries;

    private void OnEnable()
    {
        // TakeUntilDisable ends these subscriptions when the panel is disabled, so re-enabling
        // does not stack a second handler.
        rewardButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickRewardButton).AddTo(this);
        noThanksButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickNoThanksButton).AddTo(this);
    }

    private void OnClickRewardButton(Unit obj)
    {
        VoodooChinese.TrackCustomEvent("ExtraFinishBatteriesRV");

        AdsHandler.Instance.ShowRewardedVideo(() =>
        {
            for (int i = 0; i < 15; i++)
            {
                BatteryContainer.Instance.SpawnBattery();
            }

            onSpawnedExtraBatteries.Raise();
            // Hiding the panel also ends both button subscriptions through TakeUntilDisable.
            gameObject.SetActive(false);
            Time.timeScale = 1;
        });
    }

    private void OnClickNoThanksButton(Unit obj)
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }
}
