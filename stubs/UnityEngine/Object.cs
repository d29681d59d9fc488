// Stand-in for Unity's core objects (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform), which can't be had here. Plain, but the life cycle, the hierarchy and the
// destroyed-equals-null rule work as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_destroyed;
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other == null ? IsNull(this) : other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Takes effect at the end of the frame step, as in Unity.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.QueueDestroy(obj);
        }

        /// <summary>
        /// Any object, child or root, gets marked here. Unity applies this only to root objects or
        /// components on them, and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.m_keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = EngineLoop.Copy(source, parent);
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            m_components.Add(transform);
            EngineLoop.Register(this);
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_activeSelf && !m_destroyed
                    && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            EngineLoop.ChangeHierarchy(this, () => m_activeSelf = value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return m_components.Find(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.m_children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, new object[0]);
        }

        internal void SendMessage(string methodName, object[] arguments)
        {
            foreach (Component component in m_components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    EngineLoop.Send(component, methodName, arguments);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, so a path such as "Canvas/Panel" finds nothing here,
            // whereas Unity's GameObject.Find follows slash-separated hierarchy paths.
            return EngineLoop.s_objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour behaviour && behaviour.m_awoken && gameObject.activeInHierarchy)
                {
                    EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public sealed class Coroutine
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        /// <summary>
        /// Runs to the first yield at once; the frame step advances it once a frame after that.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // There is no check that the object is active. Unity refuses with an error to start a
            // coroutine on an inactive GameObject.
            EngineLoop.StartCoroutine(this, routine);
            return new Coroutine();
        }

        internal void Activate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            if (m_enabled && gameObject.activeInHierarchy)
            {
                EngineLoop.Send(this, "OnEnable");
            }
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return m_parent; }
        }

        public Vector3 position
        {
            // Only the parents' positions are added, and their scale is ignored, unlike Unity. So
            // under a parent scaled by 2, a local x of 1 still lands 1 unit from the parent.
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        List<Transform> Siblings
        {
            get { return m_parent == null ? EngineLoop.s_roots : m_parent.m_children; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            EngineLoop.ChangeHierarchy(gameObject, () =>
            {
                Siblings.Remove(this);
                m_parent = newParent;
                Siblings.Add(this);
            });
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public int GetSiblingIndex()
        {
            return Siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>
        /// Follows a path of child names such as "a/b"; inactive children count too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_children.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }
    }
}
