/*
 * Returns a pooled particle effect to the pool once its particle system and all children have
 * finished.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PoolObject))]
public class PoolParticle : MonoBehaviour {
    private ParticleSystem particleParent;

    void Awake() {
        particleParent = base.GetComponentInChildren<ParticleSystem>();
    }

    void OnEnable() {
        // Restarts the watch on each enable, so each reuse from the pool despawns itself again.
        StartCoroutine(AutoDestruct());
    }

    private IEnumerator AutoDestruct() {
        // Polls once per frame; IsAlive(true) includes child systems.
        while (particleParent.IsAlive(true)) {
            yield return null;
        }
        Singleton<PoolManager>.Instance.Despawn(gameObject);
        // Reparents under the pool manager after despawning.
        transform.parent = Singleton<PoolManager>.Instance.transform;
    }
}
