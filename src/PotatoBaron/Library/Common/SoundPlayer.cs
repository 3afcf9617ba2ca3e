using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    /// <summary>
    /// Plays short sounds once on the AudioSource beside it; they may overlap.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlayer : MonoBehaviour
    {
        public void PlaySound(string clipName, float volume)
        {
            GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(clipName), volume);
        }
    }
}
