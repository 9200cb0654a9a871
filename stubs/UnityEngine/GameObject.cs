// Stand-in for Unity's engine (UnityEngine): GameObject, a scene object holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool selfActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Attach(this, tf = new Transform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tf; } }
        /// <summary>
        /// Any int is kept; Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted; Unity throws when a tag is set that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return selfActive && (tf.par == null || tf.par.go.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (value != selfActive && !destroyed) Engine.ChangeActivity(this, () => selfActive = value);
        }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var tree = new List<GameObject>();
            Collect(tree, includeInactive);
            foreach (var g in tree) foreach (var c in g.components) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var tree = new List<GameObject>();
            Collect(tree, includeInactive);
            var found = new List<T>();
            foreach (var g in tree) foreach (var c in g.components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        // This object and its descendants, depth first; inactive ones (and so their subtrees) only when asked.
        internal void Collect(List<GameObject> into, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            into.Add(this);
            foreach (var child in tf.children) child.go.Collect(into, includeInactive);
        }
    }
}
