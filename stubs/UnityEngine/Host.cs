// Stand-in for the Unity engine's player loop: it wakes the scene, sends the messages, runs
// coroutines, the physics step and destroys, and copies objects for Instantiate. Beside it is the
// small host API that the start and the tests drive the engine through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The game time one frame takes: 60 frames a second.</summary>
        public const float frameStep = 1f / 60f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Action> contacts = new List<Action>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool running;
        internal static int frameCount;
        internal static double time;
        internal static double fixedAccumulator;
        internal static bool inFixedStep;

        /// <summary>Whether mouse button 0 (a finger on the screen) is held.</summary>
        public static bool mouseHeld;
        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool quitRequested;

        private static List<(FieldInfo, object)> firstValues;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Starts a fresh launch: every static of the game and the engine goes back to its first
        /// value, as a new process would have it, and PlayerPrefs load from the folder given.
        /// </summary>
        public static void NewLaunch(string persistentDataPath)
        {
            if (firstValues == null)
            {
                // Reading a static runs its type's initializer, so the first launch records the
                // values a new process starts with.
                firstValues = new List<(FieldInfo, object)>();
                foreach (Type type in typeof(Host).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters || type == typeof(Host))
                    {
                        continue;
                    }
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly)
                        {
                            firstValues.Add((field, field.GetValue(null)));
                        }
                    }
                }
            }
            foreach ((FieldInfo field, object value) in firstValues)
            {
                field.SetValue(null, value);
            }
            objects = new List<GameObject>();
            behaviours = new List<Behaviour>();
            coroutines = new List<Coroutine>();
            toDestroy = new List<Object>();
            contacts = new List<Action>();
            keysDown = new HashSet<KeyCode>();
            running = false;
            frameCount = 0;
            time = 0;
            fixedAccumulator = 0;
            inFixedStep = false;
            mouseHeld = false;
            quitRequested = false;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        /// <summary>Turns a built object into a prefab: an asset outside the scene.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                g.prefab = true;
                objects.Remove(g);
                foreach (Component c in g.components)
                {
                    behaviours.Remove(c as Behaviour);
                }
            }
            return go;
        }

        /// <summary>Runs frames for the given game time, at least one.</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameStep));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Holds a key down for the next frame.</summary>
        public static void KeyDown(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void ApplicationPause(bool paused)
        {
            SendAll("OnApplicationPause", paused);
        }

        public static void ApplicationQuit()
        {
            SendAll("OnApplicationQuit");
        }

        /// <summary>
        /// The physics reports a contact between a and b in the next frame's physics step: a
        /// trigger message where either collider is a trigger, else a collision on both, with the
        /// contact normal pointing from b towards a.
        /// </summary>
        public static void Contact(GameObject a, GameObject b, Vector2 normal)
        {
            // Queued contacts run once per frame, after all of that frame's fixed steps and even
            // in a frame that has none, and only Enter messages are sent. Unity sends contact
            // messages from inside each physics step and also sends Stay and Exit messages.
            contacts.Add(() =>
            {
                Collider2D ca = a.GetComponent<Collider2D>();
                Collider2D cb = b.GetComponent<Collider2D>();
                if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy)
                {
                    return;
                }
                if (ca.isTrigger || cb.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", cb);
                    Send(b, "OnTriggerEnter2D", ca);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D(cb, normal));
                    Send(b, "OnCollisionEnter2D", new Collision2D(ca, -normal));
                }
            });
        }

        /// <summary>The live scene objects, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.FindAll(g => !g.destroyed);
        }

        public static void Frame()
        {
            if (!running)
            {
                Wake();
            }
            frameCount++;
            StartPending();
            Time.deltaTime = frameStep * Time.timeScale;
            time += Time.deltaTime;
            Time.time = (float)time;

            // No cap limits how many fixed steps one frame may run here, so a large timeScale runs
            // them all; Unity caps the catch-up with Time.maximumDeltaTime.
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                SendAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            List<Action> reported = contacts;
            contacts = new List<Action>();
            foreach (Action contact in reported)
            {
                contact();
            }

            StartPending();
            SendAll("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.yieldedFrame < frameCount && c.Due())
                {
                    Advance(c);
                }
            }
            SendAll("LateUpdate");
            SendAll("OnGUI");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.wait is WaitForEndOfFrame)
                {
                    Advance(c);
                }
            }
            // Objects queued by Destroy are removed here, after OnGUI and the end-of-frame
            // coroutines; Unity destroys them after the Update loop and before rendering.
            DestroyQueued();
            keysDown.Clear();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject g in Hierarchy(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>The scene's graphics order: roots in creation order, then children in sibling order.</summary>
        internal static IEnumerable<GameObject> DrawOrder()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    foreach (GameObject g in Hierarchy(go))
                    {
                        yield return g;
                    }
                }
            }
        }

        private static void Wake()
        {
            running = true;
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        Refresh(b, false);
                    }
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b && !c.gameObject.prefab)
            {
                behaviours.Add(b);
                Refresh(b, false);
            }
        }

        /// <summary>
        /// Brings a behaviour's Awake, OnEnable and OnDisable up to date with its object's active
        /// state and its enabled flag.
        /// </summary>
        internal static void Refresh(Behaviour b, bool stopCoroutines)
        {
            if (!running || b.gameObject == null || b.gameObject.prefab)
            {
                return;
            }
            bool active = !b.destroyed && b.gameObject.activeInHierarchy;
            if (active && !b.engineAwoken)
            {
                b.engineAwoken = true;
                Send(b, "Awake");
            }
            bool shouldBeOn = active && b.enabled;
            if (shouldBeOn && !b.engineOn)
            {
                b.engineOn = true;
                Send(b, "OnEnable");
            }
            else if (!shouldBeOn && b.engineOn)
            {
                b.engineOn = false;
                Send(b, "OnDisable");
            }
            if (!active && stopCoroutines)
            {
                coroutines.FindAll(c => c.owner == b).ForEach(StopCoroutine);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            bool wasActive = go.activeInHierarchy;
            go.activeSelf = value;
            ActiveChanged(go, wasActive);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (wasActive != go.activeInHierarchy)
            {
                foreach (GameObject g in Hierarchy(go))
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            Refresh(b, true);
                        }
                    }
                }
            }
        }

        private static void StartPending()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.engineOn && !b.engineStarted && !b.destroyed)
                {
                    b.engineStarted = true;
                    Send(b, "Start");
                }
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Calls a message on one behaviour; an exception is logged and the frame goes on.</summary>
        internal static void Send(Behaviour b, string message, params object[] args)
        {
            MethodInfo method = Method(b.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void Send(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.engineAwoken && !b.destroyed)
                {
                    Send(b, message, args);
                }
            }
        }

        private static void SendAll(string message, params object[] args)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.engineOn && !b.destroyed && (b.engineStarted || message.StartsWith("OnApplication")))
                {
                    Send(b, message, args);
                }
            }
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        /// <summary>Runs a coroutine to its next yield; a finished one resumes the one that waits on it.</summary>
        private static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                Coroutine waiter = c.waiter;
                if (waiter != null && !waiter.done && waiter.wait == c)
                {
                    waiter.wait = null;
                    Advance(waiter);
                }
                return;
            }
            c.wait = c.routine.Current;
            c.yieldedFrame = frameCount;
            if (c.wait is WaitForSeconds w)
            {
                c.resumeAt = time + w.seconds;
            }
            else if (c.wait is Coroutine child)
            {
                if (child.done)
                {
                    c.wait = null;
                }
                else
                {
                    child.waiter = c;
                }
            }
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        private static void DestroyQueued()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj.destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    List<GameObject> all = new List<GameObject>(Hierarchy(go));
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.components)
                        {
                            DestroyComponent(c);
                        }
                    }
                    foreach (GameObject g in all)
                    {
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    if (go.transform.parent != null)
                    {
                        go.transform.parent.children.Remove(go.transform);
                    }
                }
                else if (obj is Component c)
                {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.engineOn)
                {
                    b.engineOn = false;
                    Send(b, "OnDisable");
                }
                if (b.engineAwoken)
                {
                    Send(b, "OnDestroy");
                }
                coroutines.FindAll(r => r.owner == b).ForEach(StopCoroutine);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
        #endregion

        #region Instantiate
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (GameObject g in Hierarchy(copy))
            {
                foreach (Component c in g.components)
                {
                    if (c is Behaviour b)
                    {
                        behaviours.Add(b);
                    }
                }
            }
            foreach (GameObject g in Hierarchy(copy))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        Refresh(b, false);
                    }
                }
            }
            return (T)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            copy.transform.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(copy.transform);
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Scripts get their serialized fields copied, engine components all their state; the
        /// references that lead inside the copied hierarchy point at the copies.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name == "parentTransform" || field.Name == "children" || field.GetCustomAttribute<NonSerializedAttribute>() != null)
                    {
                        continue;
                    }
                    // Readonly fields, dictionaries and delegate fields of a script are copied
                    // here too; Unity's serializer skips all three on Instantiate, so the copy
                    // keeps what its own constructor set.
                    if (script && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    field.SetValue(to, Clone(field.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
        }

        private static object Clone(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Array array)
            {
                Array made = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    made.SetValue(Clone(array.GetValue(i), map), i);
                }
                return made;
            }
            if (value is IDictionary dictionary)
            {
                IDictionary made = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    made[Clone(entry.Key, map)] = Clone(entry.Value, map);
                }
                return made;
            }
            if (value is IList list)
            {
                IList made = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    made.Add(Clone(item, map));
                }
                return made;
            }
            if (type.IsValueType || type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object made = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : Activator.CreateInstance(type, true);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only the public fields of a Serializable class are copied here; Unity also
                    // copies its private fields that are marked SerializeField.
                    if (type.IsValueType || field.IsPublic)
                    {
                        field.SetValue(made, Clone(field.GetValue(value), map));
                    }
                }
                return made;
            }
            // A value of any other class is shared by the original and the copy here; Unity does
            // not serialize such a field, so its copy keeps the value its own constructor gave it.
            return value;
        }
        #endregion
    }
}
