/*
 * Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
 * MonoBehaviour, Transform): Unity's "fake null" for destroyed objects, components found by type,
 * messages sent by name, and a translation-only transform hierarchy. See PlayerLoop.cs for when
 * the messages run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool isAsset;
        string m_name = string.Empty;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Destroyed at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) { if (obj != null) PlayerLoop.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { if (obj != null) PlayerLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null) go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in PlayerLoop.FindAll(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) { return PlayerLoop.FindAll(type).ToArray(); }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject) return ((GameObject)original).Clone(null);
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject clone = c.gameObject.Clone(null);
                return clone.GetComponent(c.GetType());
            }
            return original == null ? null : (Object)original.MemberwiseClone();
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool keep;
        public string tag = "Untagged";
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            m_transform = new Transform();
            m_transform.go = this;
            components.Add(m_transform);
            if (!asset) PlayerLoop.Register(this);
        }

        public Transform transform { get { return m_transform; } }

        /// <summary>Unity 4's active: the object's own switch.</summary>
        public bool active { get { return activeSelf; } set { activeSelf = value; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            c.isAsset = isAsset;
            // In this stub a BoxCollider added beside a MeshFilter gets a fixed size of 1 by 1 by
            // 0, whatever the mesh holds, while Unity fits a new box to the mesh's bounds.
            if (c is BoxCollider && GetComponent<MeshFilter>() != null) ((BoxCollider)c).size = new Vector3(1, 1, 0);
            components.Add(c);
            if (!isAsset) PlayerLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole, so a path such as a parent and child joined by a slash
            // finds nothing here, while Unity's Find also follows such paths.
            foreach (GameObject go in PlayerLoop.Objects) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.Objects) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c is MonoBehaviour) received |= PlayerLoop.Send((MonoBehaviour)c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>A copy of this object, its components (their own fields) and its children.</summary>
        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(parent == null ? name + "(Clone)" : name);
            PlayerLoop.Deferring(() =>
            {
                clone.tag = tag;
                clone.activeSelf = activeSelf;
                clone.transform.localScale = transform.localScale;
                clone.transform.localEulerAngles = transform.localEulerAngles;
                if (parent != null) clone.transform.parent = parent;
                clone.transform.localPosition = transform.localPosition;
                foreach (Component c in components)
                {
                    if (c is Transform || c.destroyed) continue;
                    Component copy = clone.AddComponent(c.GetType());
                    // The walk stops at Behaviour, so its enabled field is not copied and every
                    // cloned script starts enabled, unlike Unity, which keeps it; fields are also
                    // copied as they stand, so a reference to the original's own object, component
                    // or child still points there, where Unity points it at the copy.
                    for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(copy, f.GetValue(c));
                }
                foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(clone.transform);
            });
            return clone;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
        public Renderer renderer { get { return go.renderer; } }
        public GUITexture guiTexture { get { return go.guiTexture; } }

        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
    }

    /// <summary>World position is the parent's plus the local one: translation only.</summary>
    public class Transform : Component
    {
        Vector3 m_local;
        Vector3 m_euler;
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return m_local; } set { m_local = value; } }
        public Vector3 position
        {
            get { return m_parent == null ? m_local : m_parent.position + m_local; }
            set { m_local = m_parent == null ? value : value - m_parent.position; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null) m_parent.children.Remove(this);
                m_parent = value;
                if (m_parent != null) m_parent.children.Add(this);
                position = world;
            }
        }

        public Vector3 localEulerAngles { get { return m_euler; } set { m_euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); } }
        /// <summary>
        /// Here rotation reads and writes the local angles and ignores any parent, unlike Unity,
        /// where it is the world rotation.
        /// </summary>
        public Quaternion rotation { get { return Quaternion.Euler(m_euler); } set { localEulerAngles = value.eulerAngles; } }
        public void Rotate(Vector3 eulerAngles) { localEulerAngles = m_euler + eulerAngles; }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        static float Wrap(float angle) { return ((angle % 360f) + 360f) % 360f; }
    }
}
