/*
 * Emits a small random burst from a serialized particle system, reached through a scene instance
 * found once and then cached.
 */
using UnityEngine;

public class HealParticle : MonoBehaviour
{
    private static HealParticle mHealParticle;

    [SerializeField] private ParticleSystem healParticle;

    public static HealParticle GetInstance()
    {
        if (mHealParticle == null)
        {
            // Searched only while the cache is empty or its object was destroyed.
            mHealParticle = FindObjectOfType<HealParticle>();
            if (mHealParticle == null)
            {
                Debug.LogError("Player doesn't has HealParticle Script");
                return null;
            }
        }
        return mHealParticle;
    }

    public void BurstHealParticle()
    {
        // The integer Range excludes its maximum, so each call emits 3, 4 or 5 particles.
        healParticle.Emit(Random.Range(3, 6));
    }
}
