// Stand-in for the Unity engine's object model: Object, Component, MonoBehaviour, GameObject, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Clones the object with its children and components, points references inside the clone
        /// at the clone's own parts, and wakes it.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, null, map);
            foreach (Object copy in map.Values)
            {
                for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = field.GetValue(copy) as Object;
                        if (value != null && map.TryGetValue(value, out Object mapped))
                            field.SetValue(copy, mapped);
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.activeSelf = source.activeSelf;
            map[source] = go;
            foreach (Component component in source.components)
            {
                var copy = (Component)component.Copy();
                copy.owner = go;
                copy.OnCloned();
                go.components.Add(copy);
                map[component] = copy;
            }
            Transform tf = (Transform)go.components[0];
            go.transform = tf;
            if (parent != null)
            {
                tf.parentTf = parent;
                parent.children.Add(tf);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, tf, map);
            }
            return go;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Debug.Log("DontDestroyOnLoad: " + target.name + " outlives scene loads");
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() where T : class
        {
            return owner.GetComponent<T>();
        }

        internal virtual void OnCloned() { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        internal override void OnCloned()
        {
            awoken = false;
            started = false;
        }

        /// <summary>
        /// Runs the routine up to its first yield at once, then once a frame after Update.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (coroutine.Advance())
                Host.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Host.coroutines.RemoveAll(c => c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time });
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal float resumeAt;
        internal int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            startFrame = Host.frame;
        }

        /// <summary>
        /// Steps the routine once; false when it has ended.
        /// </summary>
        internal bool Advance()
        {
            if (!routine.MoveNext())
                return false;
            var wait = routine.Current as WaitForSeconds;
            resumeAt = wait != null ? Time.time + wait.seconds : 0;
            return true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform)
            {
                transform = new Transform();
                transform.owner = this;
                components.Add(transform);
            }
            Host.objects.Add(this);
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating an object wakes the components of it and its active children that have not
        /// woken yet.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                Host.Wake(this);
        }

        /// <summary>
        /// Adding a RectTransform replaces the Transform, as in Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.owner = this;
            var rect = component as RectTransform;
            if (rect != null)
            {
                Transform old = transform;
                rect.localPosition = old.localPosition;
                rect.localRotation = old.localRotation;
                rect.localScale = old.localScale;
                rect.children = old.children;
                foreach (Transform child in rect.children)
                    child.parentTf = rect;
                if (old.parent != null)
                {
                    old.parent.children.Remove(old);
                    old.parent.children.Add(rect);
                    rect.parentTf = old.parent;
                }
                components[0] = rect;
                transform = rect;
                return component;
            }
            components.Add(component);
            if (activeInHierarchy)
                Host.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                    Host.Call(behaviour, methodName, value);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentTf;
        internal List<Transform> children = new List<Transform>();

        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal override void OnCloned()
        {
            parentTf = null;
            children = new List<Transform>();
        }

        public Vector3 position
        {
            get { return parentTf == null ? localPosition : parentTf.position + parentTf.rotation * localPosition; }
            set { localPosition = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position); }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
            set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        public Transform parent
        {
            get { return parentTf; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Keeps the world position and rotation.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTf != null)
                parentTf.children.Remove(this);
            parentTf = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
