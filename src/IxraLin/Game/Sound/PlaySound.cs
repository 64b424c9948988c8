/*
 * Plays clips through one AudioSource and keeps a mute setting in PlayerPrefs that Awake
 * reapplies. The stored flag is 0 for sound on and 1 for off, and a missing key counts as on.
 * EnableSound and DisableSound set the source's mute state and save the flag, so the choice
 * carries across sessions.
 */
using UnityEngine;

namespace IxraLin.Game.Sound
{
    [AddComponentMenu("Framework/Sound/PlaySound")]
    public class PlaySound : MonoBehaviour
    {
        [SerializeField] private AudioClip[] sounds;
        [SerializeField] private AudioSource source;

        private const string soundKey = "sound-enabled";

        private void Awake()
        {
            if (IsActive())
            {
                EnableSound();
            }
            else
            {
                DisableSound();
            }
        }

        public void PlayRandom()
        {
            // Integer Random.Range excludes its upper bound, so every clip index from 0 to
            // Length-1 can be chosen.
            source.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
        }

        public void PlaySoundAtIndex(int index)
        {
            source.PlayOneShot(sounds[index]);
        }
        
        public void PlaySoundByClip(AudioClip clip)
        {
            source.PlayOneShot(clip);
        }

        public void EnableSound()
        {
            source.mute = false;

            PlayerPrefs.SetInt(soundKey, 0);
        }

        public void DisableSound()
        {
            source.mute = true;

            PlayerPrefs.SetInt(soundKey, 1);
        }

        public bool IsActive()
        {
            return PlayerPrefs.GetInt(soundKey, 0) == 0;
        }
    }
}
