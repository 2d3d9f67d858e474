// Stands in for UnityEngine.GameObject: components, activity, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, null) { }
        public GameObject(string name, params Type[] components) : this(name, Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)), components) { }

        internal GameObject(string name, bool rect, Type[] types)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
            if (types != null)
                foreach (Type t in types)
                    AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// In this stub any string is accepted. Unity throws when a tag is set that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                Host.UpdateState(mb);
            return c;
        }

        void ReplaceTransform(RectTransform rt)
        {
            Transform old = transform;
            rt.gameObject = this;
            rt.parentTransform = old.parentTransform;
            rt.children.AddRange(old.children);
            foreach (Transform child in old.children)
                child.parentTransform = rt;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            rt.localScale = old.localScale;
            rt.localPosition = old.localPosition;
            components[0] = rt;
            transform = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        // of active objects only, as Unity's default
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T t)
                    found.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = Host.FindMethod(c.GetType(), methodName, true);
                if (m == null)
                    continue;
                received = true;
                object result = Host.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Host.objects)
            {
                if (go.name != path[0] || !go.activeInHierarchy || (rootOnly && go.transform.parent != null))
                    continue;
                if (path.Length == 1)
                    return go;
                Transform t = go.transform.Find(path[1]);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // In this stub a tag that is not defined gives an empty array, unlike Unity, which
            // throws for a tag that is not defined.
            return Host.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
