// Stand-in for Unity's player loop, which can't be had here: the one frame step that the host
// calls (scene load, Start, Update, coroutines, physics, image effects, destroys), message calls
// by name, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Transform> s_roots = new List<Transform>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> s_coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static Dictionary<(Collider2D, Collider2D), bool> s_contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        internal static string s_pendingScene;

        /// <summary>
        /// The root objects of the scene, in order.
        /// </summary>
        public static IReadOnlyList<Transform> Roots
        {
            get { return s_roots; }
        }

        /// <summary>
        /// Forgets every object and all static engine state, as a new start of the game would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                go.m_components.ForEach(c => c.m_destroyed = true);
            }
            s_objects.Clear();
            s_roots.Clear();
            s_pendingDestroy.Clear();
            s_coroutines.Clear();
            s_contacts.Clear();
            s_pendingScene = null;
            Application.s_quitRequested = false;
            PlayerPrefs.Forget();
            AudioListener.volume = 1f;
            Screen.SetResolution(1920, 1080, false);
            Input.mousePosition = new Vector3();
            Time.deltaTime = 0f;
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                foreach (Transform root in s_roots.ToArray())
                {
                    if (!root.gameObject.m_keepOnLoad)
                    {
                        DestroyNow(root.gameObject);
                    }
                }
                SceneManager.RaiseLoaded(scene);
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.m_started && IsLive(behaviour))
                {
                    behaviour.m_started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.m_started && IsLive(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> coroutine in s_coroutines.ToArray())
            {
                // A coroutine is moved on once a frame whatever it yields, so WaitForSeconds gives
                // no delay here, unlike Unity, which waits out such yield instructions.
                if (!coroutine.Key || !coroutine.Key.gameObject.activeInHierarchy || !coroutine.Value.MoveNext())
                {
                    s_coroutines.Remove(coroutine);
                }
            }
            // Contacts are found once per Step, after Update, with no fixed timestep, unlike
            // Unity, which runs 2D physics in its fixed-update stage before Update.
            StepPhysics();
            Graphics.blits.Clear();
            Camera main = Camera.main;
            if (main != null)
            {
                RenderTexture source = new RenderTexture(Screen.width, Screen.height, 0);
                RenderTexture destination = new RenderTexture(Screen.width, Screen.height, 0);
                foreach (Component component in main.gameObject.m_components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && IsLive(behaviour))
                    {
                        Send(behaviour, "OnRenderImage", source, destination);
                    }
                }
            }
            foreach (Object obj in s_pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            s_pendingDestroy.Clear();
        }

        static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour.m_destroyed && behaviour.m_enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// The enabled behaviours of type T on active objects.
        /// </summary>
        internal static List<T> Live<T>() where T : Behaviour
        {
            List<T> found = new List<T>();
            foreach (GameObject go in s_objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.m_components)
                    {
                        if (component is T behaviour && behaviour.m_enabled)
                        {
                            found.Add(behaviour);
                        }
                    }
                }
            }
            return found;
        }

        static void StepPhysics()
        {
            List<Collider2D> colliders = Live<Collider2D>();
            Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Any two live colliders can touch here without a Rigidbody2D, unlike Unity,
                    // where a contact needs a Rigidbody2D on at least one of them.
                    if (colliders[i].Overlaps(colliders[j].transform.position, colliders[j].Extent))
                    {
                        contacts[(colliders[i], colliders[j])] = colliders[i].isTrigger || colliders[j].isTrigger;
                    }
                }
            }
            Dictionary<(Collider2D, Collider2D), bool> previous = s_contacts;
            s_contacts = contacts;
            foreach (KeyValuePair<(Collider2D a, Collider2D b), bool> pair in contacts)
            {
                if (previous.ContainsKey(pair.Key))
                {
                    continue;
                }
                if (pair.Value)
                {
                    SendToObject(pair.Key.a, "OnTriggerEnter2D", pair.Key.b);
                    SendToObject(pair.Key.b, "OnTriggerEnter2D", pair.Key.a);
                }
                else
                {
                    SendToObject(pair.Key.a, "OnCollisionEnter2D", new Collision2D(pair.Key.b.gameObject));
                    SendToObject(pair.Key.b, "OnCollisionEnter2D", new Collision2D(pair.Key.a.gameObject));
                }
            }
            // Only trigger exits are sent, and no Stay messages at all, unlike Unity, which also
            // sends OnCollisionExit2D and the Stay messages.
            foreach (KeyValuePair<(Collider2D a, Collider2D b), bool> pair in previous)
            {
                if (pair.Value && !contacts.ContainsKey(pair.Key))
                {
                    SendToObject(pair.Key.a, "OnTriggerExit2D", pair.Key.b);
                    SendToObject(pair.Key.b, "OnTriggerExit2D", pair.Key.a);
                }
            }
        }

        static void SendToObject(Component target, string message, object argument)
        {
            if (target.gameObject.activeInHierarchy)
            {
                target.gameObject.SendMessage(message, new[] { argument });
            }
        }

        /// <summary>
        /// Calls a message method by name, private ones too; a message the script lacks is skipped.
        /// </summary>
        internal static void Send(Component target, string message, params object[] arguments)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message + "/" + arguments.Length;
            if (!s_methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == arguments.Length)
                        {
                            method = m;
                        }
                    }
                }
                s_methods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, arguments.Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException e)
            {
                // The script's exception ends the whole Step, unlike Unity, which logs it and goes
                // on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            s_roots.Add(go.transform);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                s_coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            s_pendingDestroy.Add(obj);
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_children)
            {
                Collect(child.gameObject, into);
            }
        }

        /// <summary>
        /// Runs a change to the hierarchy, then sends Awake, OnEnable and OnDisable to the objects
        /// whose activeInHierarchy it changed.
        /// </summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> objects = new List<GameObject>();
            Collect(root, objects);
            bool[] before = objects.ConvertAll(o => o.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < objects.Count; i++)
            {
                bool now = objects[i].activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }
                foreach (Component component in objects[i].m_components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && objects[i].activeInHierarchy == now)
                    {
                        if (now)
                        {
                            behaviour.Activate();
                        }
                        else if (behaviour.m_awoken && behaviour.m_enabled)
                        {
                            Send(behaviour, "OnDisable");
                        }
                    }
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.SetActive(false);
                }
                List<GameObject> objects = new List<GameObject>();
                Collect(go, objects);
                (go.transform.m_parent == null ? s_roots : go.transform.m_parent.m_children).Remove(go.transform);
                foreach (GameObject o in objects)
                {
                    // Destroyed objects get OnDisable but never OnDestroy, unlike Unity, which
                    // calls OnDestroy on their scripts.
                    o.m_destroyed = true;
                    o.m_components.ForEach(c => c.m_destroyed = true);
                    s_objects.Remove(o);
                }
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour behaviour && behaviour.m_enabled && component.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "OnDisable");
                }
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
            }
        }

        /// <summary>
        /// Instantiate's copy: the objects with their children and components, field values
        /// copied, references inside the copied tree pointed at the copies, UI events fresh. The
        /// copy keeps the original's active state.
        /// </summary>
        internal static GameObject Copy(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component original && !(original is Transform))
                {
                    CopyFields(original, (Component)pair.Value, map);
                }
            }
            copy.transform.SetParent(parent, false);
            copy.SetActive(source.m_activeSelf);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_activeSelf = false;
            copy.tag = source.tag;
            copy.layer = source.layer;
            // Only localPosition and localScale are copied, unlike Unity's Instantiate, which
            // copies the rotation too.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.m_components)
            {
                if (!(component is Transform))
                {
                    Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.gameObject = copy;
                    copy.m_components.Add(clone);
                    map[component] = clone;
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.m_activeSelf = child.gameObject.m_activeSelf;
            }
            return copy;
        }

        static void CopyFields(Component original, Component copy, Dictionary<Object, Object> map)
        {
            if (copy is Behaviour behaviour)
            {
                behaviour.m_enabled = ((Behaviour)original).m_enabled;
            }
            for (Type t = original.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field is copied, private unserialized ones too, and lists or plain
                    // objects are shared with the original, unlike Unity, which copies only
                    // serialized fields and gives the copy its own.
                    object value = field.GetValue(original);
                    if (value is UnityEventBase)
                    {
                        // UnityEvents start empty here, unlike Unity, which keeps the listeners
                        // set in the Inspector.
                        value = Activator.CreateInstance(value.GetType());
                    }
                    else if (value is Object reference && map.TryGetValue(reference, out Object mapped))
                    {
                        value = mapped;
                    }
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
