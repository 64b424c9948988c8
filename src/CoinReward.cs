/*
 * Runs the end-of-level reward screen. Gameplay adds to currentLevelReward through the increase
 * and reset methods. On enable, an indicator swings between 0 and -140 degrees, and each frame its
 * angle picks the multiplied reward shown on the ad button. Tapping the reward button locks that
 * shown value and opens a rewarded video, whose success pays it. Continue pays only the base
 * reward.
 */
using DG.Tweening;
using Framework.Game.Currency;
using GameAssets.Scripts;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CoinReward : Singleton<CoinReward>
{
    [SerializeField] private int blueArea;
    [SerializeField] private int yellowArea;
    [SerializeField] private int orangeArea;

    [SerializeField] private Button rewardButton;
    [SerializeField] private TextMeshProUGUI adRewardTextField;
    [SerializeField] private TextMeshProUGUI defaultRewardTextField;

    [SerializeField] private GameObject indicator;
    [SerializeField] private UnityEvent onRewardSuccess;
    [SerializeField] private Currency currency;
    [SerializeField] private Button continueButton;

    private Tween indicatorTween;
    private bool hasClickedGet;
    private int adReward;

    private int currentLevelReward;
    public int CurrentLevelReward => currentLevelReward;

    private void OnEnable()
    {
        // Resets on each enable, so the reward button works once per showing.
        hasClickedGet = false;
        rewardButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(OnClickRewardButton).AddTo(this);
        continueButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(unit => currency.AddCurrency(currentLevelReward)).AddTo(this);

        // The rotation is killed and snapped to zero so the yoyo always starts from the same
        // point.
        indicatorTween?.Kill();
        indicator.transform.DOLocalRotate(Vector3.zero, 0);
        indicatorTween = indicator.transform.DOLocalRotate(Vector3.back * 140, 1).SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear);

        defaultRewardTextField.text = currentLevelReward.ToString();

        // These streams end on disable, as do the button subscriptions above.
        Observable.EveryUpdate().TakeUntilDisable(this).Subscribe(UpdateText);
        // The text changes only when the indicator crosses into another band, so each crossing
        // gives one soft haptic.
        adRewardTextField.ObserveEveryValueChanged(ugui => ugui.text).TakeUntilDisable(this).Subscribe(s =>
        {
            HapticController.Instance.SoftImpact();
            Debug.Log("Soft Haptic");
        });
    }

    private void UpdateText(long obj)
    {
        // localEulerAngles.z lies in 0..360, so subtracting 360 maps a tilt of -40 (reported as
        // 320) back to -40. At exactly zero this gives -360, which matches no band and leaves the
        // text as it was.
        var angle = indicator.transform.localEulerAngles.z - 360;
        // The bands need 0 > blueArea > yellowArea > orangeArea > -140. With -30, -60 and -100, an
        // angle of -45 shows ×5. An angle equal to a boundary matches no branch.
        if (angle < 0 && angle > blueArea)
        {
            adRewardTextField.text = $"{currentLevelReward * 2}";
        }
        else if (angle < blueArea && angle > yellowArea)
        {
            adRewardTextField.text = $"{currentLevelReward * 5}";
        }
        else if (angle < yellowArea && angle > orangeArea)
        {
            adRewardTextField.text = $"{currentLevelReward * 3}";
        }
        else if (angle < orangeArea && angle > -140)
        {
            adRewardTextField.text = $"{currentLevelReward * 2}";
        }
    }

    public void IncreaseCurrentLevelReward(int amount)
    {
        currentLevelReward += amount;
    }

    public void ResetCurrentLevelReward()
    {
        currentLevelReward = 0;
    }

    private void OnClickRewardButton(Unit obj)
    {
        if (!hasClickedGet)
        {
            hasClickedGet = true;
            indicatorTween?.Kill();
            // Parsing the displayed text makes the paid amount exactly what the player saw when
            // tapping.
            adReward = int.Parse(adRewardTextField.text);
            VoodooChinese.TrackCustomEvent("FinishMultiplierRV", null, null, null, null);
            AdsHandler.Instance.ShowRewardedVideo(RewardSuccess);
        }
    }

    private void RewardSuccess()
    {
        onRewardSuccess.Invoke();
        currency.AddCurrency(adReward);
    }
}
