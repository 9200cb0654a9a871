// Stand-in for Unity's engine (UnityEngine): Input (touches and keys fed by the host through Engine), Touch, TouchPhase, KeyCode.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Only these keys exist in this stub; Unity's KeyCode also has arrows, function keys, mouse
    /// buttons and more, with the same values for the keys shown.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        class Finger { public int id; public Vector2 position, lastFrame; public bool fresh = true, lifting; public TouchPhase phase; }

        static readonly List<Finger> fingers = new List<Finger>();
        static Touch[] frameTouches = new Touch[0];
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyFromName(name)); }

        internal static void SetTouch(int id, Vector2 position)
        {
            var f = fingers.FirstOrDefault(x => x.id == id);
            if (f != null && f.phase == TouchPhase.Ended && !f.fresh) { fingers.Remove(f); f = null; }
            if (f == null) fingers.Add(new Finger { id = id, position = position, lastFrame = position });
            else { f.position = position; f.lifting = false; }
        }

        internal static void LiftAll() { foreach (var f in fingers) f.lifting = true; }
        internal static void Press(KeyCode key) { pressed.Add(key); }
        internal static void Clear() { fingers.Clear(); frameTouches = new Touch[0]; pressed.Clear(); down.Clear(); }

        // Phases as Unity reports them: Began the first frame, then Moved or Stationary, Ended the frame after a lift, then gone.
        internal static void BeginFrame()
        {
            fingers.RemoveAll(f => f.phase == TouchPhase.Ended && !f.fresh);
            foreach (var f in fingers)
            {
                if (f.fresh) { f.fresh = false; f.phase = TouchPhase.Began; }
                else if (f.lifting) f.phase = TouchPhase.Ended;
                else f.phase = f.position != f.lastFrame ? TouchPhase.Moved : TouchPhase.Stationary;
                f.lastFrame = f.position;
            }
            frameTouches = fingers.Select(f => new Touch { fingerId = f.id, position = f.position, phase = f.phase }).ToArray();
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        // Unity's key names: "escape", "return", "space", "backspace", "tab", "a".."z", "0".."9"; KeyCode names also accepted.
        internal static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n == "enter") return KeyCode.Return;
            if (Enum.TryParse(n, true, out KeyCode key) && !int.TryParse(n, out _)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
