/*
 * Plays the game's sound effects through one AudioSource, which other code reaches through the
 * static Instance set on enable. Several effects nudge the pitch up or down. These changes add up
 * over rapid calls, and a UniRx timer puts the pitch back to 1 after the configured duration. The
 * mute choice is kept in PlayerPrefs, and OnEnable applies the stored choice again.
 */
using System;
using GameAssets.Scripts;
using UniRx;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip collectBatteryClip;
    [SerializeField] private AudioClip socketClip;
    [SerializeField] private AudioClip toyFillClip;
    [SerializeField] private AudioClip obstacleClip;
    [SerializeField] private AudioClip coinClip;
    [SerializeField] private AudioClip failClip;
    [SerializeField] private AudioClip successClip;
    [SerializeField] private AudioClip pistonClip;
    [SerializeField] private GameConfigs gameConfigs;

    public static AudioManager Instance;

    private IDisposable disposable;
    /// <summary>
    /// The stored int is 0 when sound is on and 1 when muted; a key that was never written reads as
    /// 0, so sound starts enabled.
    /// </summary>
    private const string soundKey = "sound-enabled";
    
    private void OnEnable()
    {
        Instance = this;
        
        if (IsActive())
        {
            EnableSound();
        }
        else
        {
            DisableSound();
        }
    }

    /// <summary>
    /// True means sound is enabled, which covers both a stored 0 and a key that was never saved.
    /// </summary>
    public bool IsActive()
    {
        return PlayerPrefs.GetInt(soundKey, 0) == 0;
    }

    public void PlaySocketClip()
    {
        audioSource.PlayOneShot(socketClip);
        // Each call raises the pitch by 0.2, so three quick sockets take it from 1 to 1.6 before
        // the reset timer fires.
        SetPitch(0.2f);
    }
    
    public void PlayFinishSocketClip()
    {
        audioSource.PlayOneShot(socketClip);
        SetPitch(0.01f);
    }

    public void PlayCollectClip()
    {
        audioSource.PlayOneShot(collectBatteryClip);
        SetPitch(0.2f);
    }

    public void PlayObstacleClip()
    {
        audioSource.PlayOneShot(obstacleClip);
        SetPitch(-0.05f);
    }
    
    public void PlayJumpClip()
    {
        audioSource.PlayOneShot(pistonClip);
    }

    public void PlayCoinClip()
    {
        audioSource.PlayOneShot(coinClip);
        audioSource.volume = 0.35f;
    }

    private void PlayFailClip()
    {
    }
    
    private void PlaySuccessClip()
    {
    }

    public void PlayLuggageClip()
    {
        audioSource.PlayOneShot(socketClip);
        SetPitch(0.025f);
    }

    /// <summary>
    /// The pending reset timer is disposed first, so only the most recent call's timer restores
    /// pitch 1. The pitch is kept within -1 to 3, so from 2.9 another +0.2 stops at 3. The timer is
    /// tied to this component through AddTo.
    /// </summary>
    private void SetPitch(float multiplier)
    {
        disposable?.Dispose();
        
        audioSource.pitch += multiplier;
        if (audioSource.pitch < -1)
        {
            audioSource.pitch = -1;
        }
        if (audioSource.pitch > 3)
        {
            audioSource.pitch = 3;
        }
        
        disposable = Observable.Timer(TimeSpan.FromSeconds(gameConfigs.PitchDefaultDuration)).Subscribe(l =>
        {
            audioSource.pitch = 1;
        }).AddTo(this);
        
    }
    
    public void EnableSound()
    {
        audioSource.mute = false;
        
        PlayerPrefs.SetInt(soundKey, 0);
    }

    public void DisableSound()
    {
        audioSource.mute = true; 
        
        PlayerPrefs.SetInt(soundKey, 1);
    }
}
