// Stand-in for UnityEngine.AudioSource and AudioClip: no sound, only what plays and for how long.
namespace UnityEngine
{
    /// <summary>A placeholder sound of a given length in seconds.</summary>
    public class AudioClip : Object
    {
        [SerializeField] private float mLength;

        public AudioClip(string name, float length)
        {
            this.name = name;
            mLength = length;
        }

        public float length => mLength;
    }

    /// <summary>isPlaying stays true for the clip's length (unscaled time; loop keeps it on), one-shots too.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private float left, shotLeft;

        public bool isPlaying => playing || shotLeft > 0f;

        public void Play()
        {
            playing = clip != null;
            left = clip != null ? clip.length : 0f;
        }

        public void Stop()
        {
            playing = false;
            shotLeft = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) shotLeft = Mathf.Max(shotLeft, clip.length);
        }

        private void Update()
        {
            float dt = Time.unscaledDeltaTime;
            shotLeft -= dt;
            if (playing && !loop && (left -= dt) <= 0f) playing = false;
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
