/*
 * Starts the game when the start button is pressed down, on pointer down rather than on click. The
 * subscription ends when this component is disabled.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class StartGameButton : MonoBehaviour
{
    [SerializeField]
    private Button startButton;

    [SerializeField]
    private GameManager gameManager;

    private void OnEnable()
    {
        startButton.OnPointerDownAsObservable().TakeUntilDisable(this).Subscribe(data =>
        {
            gameManager.StartGame();
        }).AddTo(this);
    }
}
