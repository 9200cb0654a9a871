// Stand-in for Unity's engine (UnityEngine): Camera, Canvas, AudioSource, Renderer, Material, ParticleSystem, AnimationCurve.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Orthographic: orthographicSize is half the screen height in world units; rotation is ignored.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        static bool Usable(Camera c) { return !c.destroyed && c.enabled && c.go.activeInHierarchy; }
        public static Camera main { get { return Engine.cameras.FirstOrDefault(c => Usable(c) && c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return Engine.cameras.Where(Usable).ToArray(); } }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / HalfWidth * Screen.width / 2f + Screen.width / 2f,
                (position.y - c.y) / orthographicSize * Screen.height / 2f + Screen.height / 2f, position.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth,
                c.y + (position.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize, c.z + position.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    public class Renderer : Component
    {
        [SerializeField] Bounds m_Bounds;
        /// <summary>
        /// Bounds here are only a stored value, set by other code such as the text mesh, while
        /// Unity's Renderer works them out in world space from its mesh and transform.
        /// </summary>
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;

        public Material() { }
        /// <summary>
        /// Copies only the name, colour and main texture offset and scale, while Unity's copy
        /// constructor takes the shader and every property of the source material.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }
    }

    // No particles are drawn: a system is alive for `duration` seconds of scaled time after Play (or of simulated time).
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool playOnAwake = true;
        public float startSize = 1f;

        bool playing, paused;
        double startedAt, extra;

        double Elapsed { get { return paused ? extra : Time.now - startedAt + extra; } }
        bool AliveSelf { get { return playing && Elapsed < duration; } }
        IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public bool IsAlive(bool withChildren = true) { return Systems(withChildren).Any(p => p.AliveSelf); }

        public void Play(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                if (p.AliveSelf && !p.paused) continue;
                if (p.AliveSelf) { p.startedAt = Time.now; p.paused = false; continue; } // paused mid-way: carry on
                p.Restart();
            }
        }

        /// <summary>
        /// Stopping makes IsAlive false at once, whereas Unity's default Stop only halts emission
        /// and the system stays alive until its particles have died.
        /// </summary>
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }

        // Steps the system by t seconds and leaves it paused; restart first rewinds it (Simulate(0) clears it).
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var p in Systems(withChildren))
            {
                if (restart) { p.extra = t; p.playing = t > 0; }
                else { p.extra = p.Elapsed + t; p.playing = true; }
                p.paused = true;
            }
        }

        internal void Restart() { playing = true; paused = false; startedAt = Time.now; extra = 0; }
        internal void Clear() { playing = false; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Evaluate interpolates linearly between keys and holds the end values outside them.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() { keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = (keys ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }
}
