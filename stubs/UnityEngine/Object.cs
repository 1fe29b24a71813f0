// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Only the members the game's scripts call; Host runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false
    /// as a bool, as in the engine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            // The name of a destroyed object is still returned here; the engine throws
            // MissingReferenceException when a destroyed object's name is read.
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>Throws, as the engine does, when a destroyed object is used.</summary>
        internal void Live()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("the " + GetType().Name + " " + name + " was destroyed");
            }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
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
            // Only the same reference counts as equal here, so for a destroyed object Equals(null)
            // is false even though == null is true. The engine's Equals compares the way == does
            // and gives true for a destroyed object against null.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Instantiate(original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.FindObjectOfType<T>();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform)
            {
                Attach(new Transform());
            }
            Host.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            Host.SetActive(this, value);
        }

        public bool CompareTag(string otherTag)
        {
            return tag == otherTag;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform && components.Count > 0)
            {
                // A RectTransform takes the place of the plain Transform, keeping its place in the
                // hierarchy.
                ((Transform)c).TakeOver(transform);
                c.gameObject = this;
                components[0] = c;
                return c;
            }
            Attach(c);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject g in Host.Hierarchy(this))
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    found.AddRange(g.components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c));
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // The object and its parents are searched here whatever their active state, while the
            // engine's GetComponentInParent without includeInactive returns only components found
            // on active game objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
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

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public bool CompareTag(string otherTag)
        {
            return gameObject.CompareTag(otherTag);
        }
    }

    public class Behaviour : Component
    {
        internal bool engineAwoken;
        internal bool engineStarted;
        internal bool engineOn;
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Host.Refresh(this, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Host.StartCoroutine(this, (IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.StopCoroutine(routine);
        }
    }

    /// <summary>
    /// Position, rotation and scale relative to the parent, and the hierarchy of children.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;
        private Vector3 eulerHint;
        private Quaternion eulerHintOf = Quaternion.identity;

        internal void TakeOver(Transform old)
        {
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
            parentTransform = old.parentTransform;
            children = old.children;
            foreach (Transform child in children)
            {
                child.parentTransform = this;
            }
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                // The angles last set are read back while the rotation is unchanged, as the engine
                // keeps them.
                return localRot == eulerHintOf ? eulerHint : localRot.eulerAngles;
            }
            set
            {
                localRot = Quaternion.Euler(value);
                eulerHint = value;
                eulerHintOf = localRot;
            }
        }

        public Vector3 eulerAngles
        {
            get { return parentTransform == null ? localEulerAngles : rotation.eulerAngles; }
            set
            {
                if (parentTransform == null)
                {
                    localEulerAngles = value;
                }
                else
                {
                    rotation = Quaternion.Euler(value);
                }
            }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Host.ActiveChanged(gameObject, wasActive);
        }

        public void SetAsFirstSibling()
        {
            // An object with no parent is left where it is here, while the engine also reorders
            // root objects among the scene's roots.
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(0, this);
            }
        }
    }
}
