// Stands in for UnityEngine.AudioSource and AudioClip: a source knows its clip, settings and whether it
// plays. Nothing is heard: a clip that does not loop stops once its length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        private float played;

        public void Play()
        {
            isPlaying = clip != null;
            played = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        private void Update()
        {
            if (isPlaying && !loop)
            {
                played += Time.deltaTime;
                isPlaying = played < clip.length;
            }
        }
    }
}
