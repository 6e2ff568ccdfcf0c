// Stand-in for UnityEngine.Light and ParticleSystem: a light's colour only, nothing is lit or emitted.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
