using UnityEngine;

/// <summary>
/// A particle effect that stays on its target (plus offset); Play and Stop start and stop its
/// particle system.
/// </summary>
public class ParticleFollow : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
    private Vector3 offset;

    private ParticleSystem particle;

    void Awake()
    {
        particle = GetComponentInChildren<ParticleSystem>();
    }

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }

    public void Play()
    {
        particle.Play();
    }

    public void Stop()
    {
        particle.Stop();
    }
}
