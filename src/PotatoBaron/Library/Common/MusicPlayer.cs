using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    /// <summary>
    /// Plays one music clip at a time, looped, on the AudioSource beside it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class MusicPlayer : MonoBehaviour
    {
        public void PlayMusic(string clipName, float volume)
        {
            var audioSource = GetComponent<AudioSource>();
            audioSource.clip = Resources.Load<AudioClip>(clipName);
            audioSource.volume = volume;
            audioSource.loop = true;
            audioSource.Play();
        }
    }
}
