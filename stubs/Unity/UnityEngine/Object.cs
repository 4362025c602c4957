// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour).
// Unity is not here: objects live in the hierarchy that Engine keeps, and the life-cycle messages
// (Awake, OnEnable, OnDisable, Start, Update) are sent as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Object, == is not overridden here, so a destroyed object or component does
    /// not compare equal to null.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Destruction happens at once here, while Unity delays it until after the current Update
        /// loop, and no OnDestroy message is sent, only OnDisable through Refresh.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.DestroyNow();
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                (component as MonoBehaviour)?.Refresh();
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform transform = target is GameObject gameObject ? gameObject.transform : ((Component)target).transform;
            while (transform.parent != null)
            {
                transform = transform.parent;
            }
            transform.gameObject.kept = true;
        }

        /// <summary>
        /// Clones the object's game object with its children and components; references that point
        /// inside the original point inside the clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = source.CloneInto(map);
            clone.name = source.name + "(Clone)";
            foreach (Object copy in map.Values)
            {
                (copy as Component)?.Remap(map);
            }
            clone.Refresh();
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool destroyed;
        bool self = true;

        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform(this);
            Engine.roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return self; }
        }

        public bool activeInHierarchy
        {
            get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (Engine.mainThread != null && Thread.CurrentThread != Engine.mainThread)
            {
                throw new InvalidOperationException("SetActive can only be called from the main thread.");
            }
            self = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            // The Transform is never put in components, so GetComponent<Transform>() gives null
            // here, whereas Unity returns the object's Transform.
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Brings every script below this object in line with its activity in the hierarchy.
        /// </summary>
        internal void Refresh()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Refresh();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal void DestroyNow()
        {
            destroyed = true;
            Refresh();
            transform.Link(null);
            Engine.roots.Remove(this);
        }

        internal GameObject CloneInto(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { self = self };
            map[this] = clone;
            map[transform] = clone.transform;
            foreach (Component component in components)
            {
                Component copy = component.CloneFor(clone);
                map[component] = copy;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneInto(map).transform.Link(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            // MemberwiseClone copies every field, private and unserialized ones too, whereas
            // Unity's Instantiate copies only serialized fields and leaves the rest at their
            // initial values.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out Object copy))
                    {
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform(GameObject owner)
        {
            gameObject = owner;
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            Link(newParent);
            gameObject.Refresh();
        }

        internal void Link(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }

            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.roots.Add(gameObject);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        bool awoken;
        internal bool live;
        internal bool started;

        /// <summary>
        /// Returns void where Unity returns a Coroutine, and the routine is not handed this
        /// behaviour, whereas Unity stops a behaviour's coroutines when its object is deactivated
        /// or destroyed.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            new Routine(routine);
        }

        /// <summary>
        /// Awake at the first activation in the hierarchy (after the scene's build, while one is
        /// being built), OnEnable at each activation, OnDisable at each deactivation.
        /// </summary>
        internal void Refresh()
        {
            bool active = gameObject.activeInHierarchy && gameObject.components.Contains(this);
            if (active && !live && !Engine.building)
            {
                if (!awoken)
                {
                    awoken = true;
                    Send("Awake");
                    if (!gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                live = true;
                Send("OnEnable");
            }
            else if (!active && live)
            {
                live = false;
                Send("OnDisable");
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneFor(owner);
            copy.awoken = copy.live = copy.started = false;
            return copy;
        }

        internal void Send(string message)
        {
            MethodInfo method;
            lock (messages)
            {
                if (!messages.TryGetValue((GetType(), message), out method))
                {
                    for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    {
                        method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                    }
                    messages[(GetType(), message)] = method;
                }
            }

            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
