// Stand-in for Unity's audio: AudioClip and AudioSource keep their state only (no sound card).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    // A MonoBehaviour here (Behaviour in Unity) so the engine sends it Update.
    public class AudioSource : MonoBehaviour
    {
        private AudioClip current;

        // As in Unity, a new clip stops the source.
        public AudioClip clip
        {
            get { return current; }
            set
            {
                if (value != current)
                {
                    isPlaying = false;
                }
                current = value;
            }
        }

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = current != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        // Called each frame by the engine: time runs with scaled time while playing.
        private void Update()
        {
            if (isPlaying)
            {
                time += Time.deltaTime;
            }
        }
    }
}
