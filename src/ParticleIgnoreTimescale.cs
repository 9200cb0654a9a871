using UnityEngine;

/// <summary>
/// Keeps particles moving when Time.timeScale is not 1, for example while the game is paused, by
/// stepping them on real time.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleIgnoreTimescale : MonoBehaviour
{
    float _timeAtLastFrame = 0f;
    float _deltaTime = 0f;
    ParticleSystem _particleSystem;

    public void Awake()
    {
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    public void OnEnable()
    {
        // Play is called on every enable because OnDisable rewinds the system. The clock restarts too,
        // so the first step does not cover the time spent disabled.
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystem.Play();
    }

    public void OnDisable()
    {
        // Simulating 0 seconds clears the system so it starts fresh the next time it is enabled.
        _particleSystem.Simulate(0f);
    }

    public void Update()
    {
        _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
        _timeAtLastFrame = Time.realtimeSinceStartup;

        // At normal time scale the particle system updates itself, and stepping it here too would
        // double its speed.
        if (Time.timeScale != 1f)
        {
            // Steps children as well, without restarting. Once finished, the object deactivates
            // itself.
            _particleSystem.Simulate(_deltaTime, true, false);
            if (!_particleSystem.IsAlive(true))
                gameObject.SetActive(false);
        }
    }
}
