/*
 * Keeps one placement-sound player for the scene. The first instance to wake becomes the static
 * instance, and any later copy destroys its own GameObject, so callers reach the clip through
 * instance.
 */
using UnityEngine;

namespace SYMENIA
{
    public class AudioPlayer : MonoBehaviour
    {
        public AudioClip placementSound;
        public AudioSource audioSource;

        public static AudioPlayer instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void PlayPlacementSound()
        {
            // With no clip assigned the call does nothing. When a clip is set, audioSource must be
            // assigned too.
            if (placementSound != null)
            {
                audioSource.PlayOneShot(placementSound);
            }
        }
    }
}
