/*
 * Destroys its GameObject once one chosen particle system stops playing. Start picks the
 * longest-duration system among this object and its children, inactive ones included, and turns
 * its looping off so it can finish. Update then polls that system and destroys the whole object
 * when it reports stopped.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    private ParticleSystem _particleSystem;

    void Start()
    {
        _particleSystem = gameObject.GetComponent<ParticleSystem>();

        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            if (_particleSystem == null)
            {
                _particleSystem = particleSystems[i];
            }
            else
            {
                _particleSystem = getMaxDurationParticleSystem(_particleSystem, particleSystems[i]);
            }
        }
         
        // If no particle system exists in the hierarchy, the field stays null and Update never
        // destroys the object.
        if (_particleSystem)
        {
            _particleSystem.loop = false;
        }
    }

    private ParticleSystem getMaxDurationParticleSystem(ParticleSystem particle1, ParticleSystem particle2)
    {
        // The comparison is strict, so a tie keeps the first argument: durations 2 and 2 return
        // particle1.
        return particle1.duration > particle2.duration ? particle1 : particle2;
    }

    void Update()
    {
        if (_particleSystem
            && _particleSystem.isStopped)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
