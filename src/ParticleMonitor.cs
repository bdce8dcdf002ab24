/*
 * Watches a particle system and invokes particleSystemDone once per run, when the system goes from
 * alive to not alive. It never fires before the system has first been seen alive.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleMonitor : MonoBehaviour
{
    public UnityEvent particleSystemDone; 
    
    ParticleSystem particles;
    bool particlesStarted;
    void Start()
    {
        particles = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (particles)
        {
            if (particlesStarted)
            {
                if (!particles.IsAlive())
                {
                    particlesStarted = false;
                    particleSystemDone?.Invoke();
                }
            }
            else
            {
                if (particles.IsAlive())
                    particlesStarted = true;
            }
        }
    }

}
