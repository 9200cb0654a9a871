// Stand-in for Unity's engine (UnityEngine): Component, Transform, RectTransform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tf; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    // Positions ignore rotation: world = parent's world + localPosition scaled by the parent's lossy scale.
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

        public Vector3 position
        {
            get { return par == null ? lp : par.position + Vector3.Scale(par.lossyScale, lp); }
            set { lp = par == null ? value : Divide(value - par.position, par.lossyScale); }
        }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Transform parent { get { return par; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null; // a destroyed parent counts as none
            if (ReferenceEquals(p, par)) return;
            for (var t = p; t != null; t = t.par)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make " + name + " a child of its own descendant"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Engine.ChangeActivity(go, () =>
            {
                if (par != null) par.children.Remove(this);
                par = p;
                if (p != null) p.children.Add(this);
                if (worldPositionStays)
                {
                    position = wp;
                    rotation = wr;
                    ls = par == null ? ws : Divide(ws, par.lossyScale);
                }
            });
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>
        /// Moves along world axes, scaled by nothing; Unity's Translate(x, y, z) defaults to
        /// Space.Self and moves along the object's own rotated axes.
        /// </summary>
        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(forward);
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        /// <summary>
        /// Only undoes position and scale here, whereas Unity's InverseTransformPoint also undoes
        /// the transform's rotation.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position) { return Divide(position - this.position, lossyScale); }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    // AddComponent<RectTransform>() replaces the object's Transform, as in Unity.
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Holds no rect data in this stub; Unity's RectTransform adds anchors, pivot, sizeDelta
        /// and rect.
        /// </summary>
        internal RectTransform() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (go == null || destroyed) return;
                if (value) Engine.Wake(this); else Engine.Sleep(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started; // live: OnEnable delivered and not yet matched by OnDisable
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutine(routine); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) Engine.StopCoroutine(c); }
        public static void print(object message) { Debug.Log(message); }
    }
}
