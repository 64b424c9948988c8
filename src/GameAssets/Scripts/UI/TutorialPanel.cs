/*
 * Shows the tutorial content briefly at game start, but only after the first-tutorial event has
 * fired during this object's lifetime.
 */
using System;
using DG.Tweening;
using UnityEngine;

using ScriptableObjectArchitecture;

using UniRx;

namespace GameAssets.Scripts.UI
{
    public class TutorialPanel : MonoBehaviour
    {
        /// <summary>
        /// Reset only in Awake. Once the event sets it, it stays true, so every later game start
        /// also shows the content.
        /// </summary>
        private bool thisTutorialLevel;
        [SerializeField]
        private float skipTutorialDuration = 1f;
        [SerializeField]
        private GameObject content;

        [SerializeField]
        private GameEvent onGameStart;

        [SerializeField]
        private GameEvent onFirstTutorialShowed;
        private void Awake()
        {
            thisTutorialLevel = false;
            content.SetActive(false);
            onFirstTutorialShowed.Subscribe(_ =>
            {
                thisTutorialLevel = true;
            }).AddTo(gameObject);

            onGameStart.Subscribe(_ =>
            {
                if (thisTutorialLevel)
                {
                    content.SetActive(true);
                    // Hides the content after skipTutorialDuration seconds. Each game start begins
                    // its own timer, tied to the gameObject's lifetime.
                    Observable.Timer(TimeSpan.FromSeconds(skipTutorialDuration)).Subscribe(l =>
                    {
                        content.SetActive(false);
                    }).AddTo(gameObject);
                }
            }).AddTo(gameObject);
        }
    }
}
