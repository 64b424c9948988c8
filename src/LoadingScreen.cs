/*
 * Shows the loading bar only on the first enable in a session, because the static isLoaded flag is
 * shared by every instance. The bar fills from 0 to 1 over two seconds, and RuleManager's rule
 * check then runs; its callback hides the root. Later enables hide the root at once. Start wires
 * the age-tips button to a dialogue.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Voodoo.Chinese.Internal;
using Voodoo.Chinese.Internal.Rule;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField]
    private Image loadingBar;

    [SerializeField]
    private GameObject root;

    private string loading = "Loading";

    private static int isLoaded;

    [SerializeField]
    private Button btnAgeTips;

    private void Start()
    {
        // Unity calls OnEnable before Start, so the fill tween is already running when PreInitial
        // runs. CheckRules comes only after the two-second fill.
        RuleManager.Instance.PreInitial();
        btnAgeTips.onClick.AddListener(delegate
        {
            PopupRoot.Instance.ShowDialogue("适龄提示说明", "1）本游戏是一款玩法简单的休闲益智类游戏，适用于年满8周岁及以上的用户，建议未成年人在家长监护下使用游戏产品。\r\n2）本游戏基于架空的故事背景和幻想世界观，内容简单且积极向上，没有基于真实历史和现实事件的改编内容。游戏玩法基于肢体操作，鼓励玩家通过行动达到目标。游戏中没有基于文字和语音的陌生人社交系统。\r\n3）本游戏中有用户实名认证系统，认证未成年人的用户将接受以下管理：\r\n未成年人用户只能在周五、周六、周日和法定节假日每日20时至21时使用不超过1小时的游戏服务。\r\n游戏中无收费内容。\r\n4）本游戏以益智闯关为主题，有助于锻炼玩家的大脑反应速度和手眼协调能力，能够带给玩家积极愉悦的情绪体验，增强玩家的自信心。");
        });
    }

    private void OnEnable()
    {
        if (isLoaded.Equals(0))
        {
            root.SetActive(true);
            DOVirtual.Float(0f, 1f, 2, (float value) =>
            {
                loadingBar.fillAmount = value;
            }).OnComplete(delegate
            {
                RuleManager.Instance.CheckRules(delegate
                {
                    root.SetActive(false);
                });
            });
            // This is set as soon as the tween starts, not when it finishes, so a re-enable during
            // the fill already takes the else branch.
            isLoaded = 1;
        }
        else
        {
            root.SetActive(false);
        }
    }
}
