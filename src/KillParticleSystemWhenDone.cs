/*
 * Tints a particle system with explosionColor on its first frame, then destroys the whole object
 * once the system is no longer alive.
 */
using UnityEngine;

public class KillParticleSystemWhenDone : MonoBehaviour
{
    public Color explosionColor = Color.white;

    ParticleSystem particles;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();

        var main = particles.main;
        // The colour is read in Start, so callers such as Mine set explosionColor right after
        // Instantiate, before Start runs.
        main.startColor = explosionColor;
    }

    void Update()
    {
        if (particles.IsAlive() == false)
        {
            Destroy(this.gameObject);
        }
    }
}
