/*
 * Spins a bonus wheel each time the start-spin event fires, then pays out for the piece that ends
 * under a ray. Start sets the slice angle and subscribes to the event. Rotate picks a random
 * target piece and eases the wheel's x rotation toward it frame by frame. One second after the
 * spin finishes, it raycasts to find the piece, adds coins and calls WinGame.
 */
using System;
using System.Collections;
using DG.Tweening;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class BonusWheel : MonoBehaviour
{
    [SerializeField]
    private GameEvent onStartSpin;

    [SerializeField]
    private GameManager gameManager;

    private const float circle = 360f;

    [SerializeField]
    private GameConfigs gameConfigs;

    [SerializeField]
    private Transform wheel;

    [SerializeField]
    private Transform rayOrigin;

    [SerializeField]
    private Transform directionPoint;

    /// <summary>
    /// With 10 pieces, angleOnePiece becomes 360 / 10 = 36 degrees.
    /// </summary>
    private int numberOfPiece = 10;

    private int round;
    private float duration;
    private float angleOnePiece;
    private float currentTime;

    private Ray ray;
    private RaycastHit hit;

    private void Start()
    {
        angleOnePiece = circle / numberOfPiece;

        onStartSpin.Subscribe(unit =>
        {
            StartCoroutine(Rotate());
        }).AddTo(this);
    }

    private IEnumerator Rotate()
    {
        round = gameConfigs.BonusWheelNumberRotateRound;
        duration = gameConfigs.BonusWheelRotateDuration;

        var startAngle = wheel.localEulerAngles.x;
        currentTime = 0;
        // The int overload of Range excludes its upper bound, so piece is 1 to 9.
        var piece = UnityEngine.Random.Range(1, numberOfPiece);
        // Subtracting startAngle here and adding it back when setting the rotation makes the end
        // angle absolute. If the ease curve ends at 1, the wheel stops at -(round*360 + 36*piece)
        // whatever its start. For example, 3 rounds and piece 4 target 1080 + 144 = 1224 degrees.
        var angleWant = round * circle + angleOnePiece * piece - startAngle;

        while (currentTime < duration)
        {
            yield return new WaitForEndOfFrame();
            currentTime += Time.deltaTime;
            var angle = angleWant * gameConfigs.BonusWheelRotateEase.Evaluate(currentTime / duration);
            var rotation = new Vector3(-(angle + startAngle), 180, 180);
            wheel.localEulerAngles = rotation;
            if (currentTime > duration)
            {
                // Only the frame that pushes currentTime past duration schedules this delayed
                // payout. The ray then reads the piece resting under the pointer, and the coins
                // are the piece's DiamondValue times 10.
                Observable.Timer(TimeSpan.FromSeconds(1))
                    .Subscribe(l =>
                    {
                        ray = new Ray(rayOrigin.position, directionPoint.position - rayOrigin.position);
                        if (Physics.Raycast(ray, out hit, 10, LayerMask.GetMask("WheelPiece")))
                        {
                            var coinAmount = hit.collider.GetComponent<BonusWheelPiece>().DiamondValue * 10;
                            AppAssets.Scripts.CurrencyMovementHandler.Instance.AddCoins(rayOrigin.position, coinAmount);

                            gameManager.WinGame();
                        }
                    })
                    .AddTo(this);
            }
        }
    }
}
