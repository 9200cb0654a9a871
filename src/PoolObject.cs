/*
 * Marks an object as belonging to a pool and toggles its active state on spawn and despawn. It can
 * also send the object back to the pool after a delay.
 */
using UnityEngine;
using System.Collections;

public class PoolObject : MonoBehaviour {
    public string PrefabName { get; set; }

    /// <summary>
    /// Blocks a second delayed despawn from being queued, and is cleared in OnDisable so a reused
    /// object can be scheduled again.
    /// </summary>
    private bool WaitingForDespawn;

    void OnDisable() {
        WaitingForDespawn = false;
    }

    public void OnSpawn() {
        gameObject.SetActive(true);
    }

    public void OnDespawn() {
        gameObject.SetActive(false);
    }

    public void Despawn() {
        Singleton<PoolManager>.Instance.Despawn(gameObject);
    }

    public void DespawnAfterSeconds(float delay) {
        // Does nothing if the object is inactive or a delayed despawn is already pending.
        if (gameObject.activeSelf && !WaitingForDespawn) {
            StartCoroutine(CRDespawnAfterSeconds(delay));
        }
    }
    private IEnumerator CRDespawnAfterSeconds(float delay) {
        WaitingForDespawn = true;
        yield return new WaitForSeconds(delay);
        Despawn();
    }
}
