/*
 * Destroys its GameObject once the first particle system found on it or its children, including
 * that system's sub-systems, has no live particles.
 */
using UnityEngine;

public class ParticleAutoDestruct : MonoBehaviour
{
    private ParticleSystem particleParent;


    void Awake()
    {
        particleParent = GetComponentInChildren<ParticleSystem>();
    }

    void Update()
    {
        if (particleParent.IsAlive(true) == false)
        {
            Destroy(this.gameObject);
        }
    }
}
