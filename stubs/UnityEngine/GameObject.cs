// Stands in for the Unity engine: GameObject, a named holder of components with a Transform, an
// active flag, tag and layer. Adding a component or activating the object sends Awake/OnEnable
// through Host.cs. A GameObject made by Resources (a prefab) is an asset: it never wakes and Find
// does not see it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, m_Asset, m_DontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (!asset) Host.Register(this);
        }

        internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored here; Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and reports an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false; return true; }
        }
        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Host.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            foreach (var a in type.GetCustomAttributes(true))
                if (a.GetType().Name.StartsWith("RequireComponent"))
                    foreach (var f in a.GetType().GetFields())
                        if (f.GetValue(a) is Type req && GetComponent(req) == null) AddComponent(Serialization.Concrete(req));
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in m_Components) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(m_Transform, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(m_Transform, includeInactive, l, false);
            return l.ToArray();
        }
        static bool Collect<T>(Transform t, bool inactive, List<T> into, bool first, bool root = true)
        {
            // GetComponentInChildren (first) also looks at the object it is called on, active or not.
            if (!inactive && !(root ? first || t.m_GameObject.activeInHierarchy : t.m_GameObject.m_Active)) return false;
            foreach (var c in t.m_GameObject.m_Components)
                if (c is T x) { into.Add(x); if (first) return true; }
            foreach (var ch in t.m_Children) if (Collect(ch, inactive, into, first, false)) return true;
            return false;
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }
        public void BroadcastMessage(string methodName, object parameter)
        {
            var targets = new List<Component>();
            Collect(m_Transform, false, targets, false);
            if (!Host.SendToAll(targets, methodName, parameter))
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Host.SendToAll(new List<Component>(m_Components), methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var go in Host.s_Objects)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--) { t = t.m_Parent; if (t == null || t.name != parts[i]) break; }
                if (i < 0 && (!name.StartsWith("/") || t.m_Parent == null)) return go;
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
}
