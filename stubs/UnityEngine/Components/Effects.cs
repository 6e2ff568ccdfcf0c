// Stand-in for UnityEngine.Light and ParticleSystem: values and play state only, nothing is lit or emitted.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
    }

    public class ParticleSystem : Component
    {
        private bool playing;
        public int particleCount;       // counts Emit calls' particles

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Emit(int count) => particleCount += count;
    }
}
