// Stands in for the Unity player loop: scene load, life cycle calls, frames, coroutines and the host's settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Each Frame advances the clock by this fixed step, unlike Unity, where Time.deltaTime
        /// follows the real time between frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static string DataFolder;
        public static string ResourcesFolder;
        public static bool QuitRequested;
        public static readonly Dictionary<string, string> WebHosts = new Dictionary<string, string>();
        public static readonly HashSet<string> InstalledApps = new HashSet<string>();
        public static bool PermissionDenied;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double clock;
        internal static int frameCount;
        static bool loading;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // Destroys every object, clears the engine's state and reads the PlayerPrefs of the data folder.
        public static void Reset(string dataFolder, string resourcesFolder)
        {
            loading = false;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null)
                    DestroyGameObject(go);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            clock = 0;
            frameCount = 0;
            Input.Clear();
            QuitRequested = false;
            DataFolder = dataFolder;
            ResourcesFolder = resourcesFolder;
            if (dataFolder != null)
                Directory.CreateDirectory(dataFolder);
            PlayerPrefs.Load();
            ResetSdks();
        }

        // The SDK stand-ins' records (HostSdk.cs).
        static partial void ResetSdks();

        // Between BeginLoad and EndLoad no life cycle call is made; EndLoad awakes the active objects in creation order.
        public static void BeginLoad() { loading = true; }

        public static void EndLoad()
        {
            loading = false;
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                        UpdateState(mb);
        }

        public static void Frame()
        {
            frameCount++;
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    CallNamed(mb, "Start");
                }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.live && mb.started && !mb.destroyed)
                    CallNamed(mb, "Update");
            Resume();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.live && mb.started && !mb.destroyed)
                    CallNamed(mb, "LateUpdate");
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                    Object.DestroyImmediate(o);
            }
            // Touches and keys last only one frame. A touch that should stay held must be set
            // again before each Frame, whereas Unity keeps reporting a held finger as Stationary.
            Input.Clear();
            clock += FrameTime;
        }

        public static void SetTouches(params Touch[] touches) { Input.Set(touches); }

        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        public static void SendToAll(string message, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb)
                            list.Add(mb);
            return list;
        }

        static List<GameObject> Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
                Tree(child.gameObject, list);
            return list;
        }

        // Awake, OnEnable and OnDisable of the behaviours under go after its activity changed.
        internal static void Refresh(GameObject go)
        {
            if (loading)
                return;
            foreach (GameObject g in Tree(go, new List<GameObject>()))
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                        UpdateState(mb);
        }

        internal static void UpdateState(MonoBehaviour mb)
        {
            if (loading || mb.destroyed)
                return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallNamed(mb, "Awake");
                if (mb.destroyed)
                    return;
                active = mb.gameObject.activeInHierarchy;
            }
            bool live = active && mb.awoken && mb.enabled;
            if (live != mb.live)
            {
                mb.live = live;
                CallNamed(mb, live ? "OnEnable" : "OnDisable");
            }
            if (!active)
                foreach (Coroutine co in coroutines)
                    if (co.owner == mb)
                        co.done = true;
        }

        internal static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = Tree(go, new List<GameObject>());
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.live)
                    {
                        mb.live = false;
                        CallNamed(mb, "OnDisable");
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        CallNamed(mb, "OnDestroy");
            go.transform.parent?.children.Remove(go.transform);
            go.transform.parentTransform = null;
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                    c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live)
                {
                    mb.live = false;
                    CallNamed(mb, "OnDisable");
                }
                if (mb.awoken)
                    CallNamed(mb, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        // A method by name, of any access, declared in the type or a base; with withArg it may take one parameter.
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (withArg ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
            methods[key] = found;
            return found;
        }

        // Runs a callback; an exception is printed with its stack and the loop goes on.
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return null;
            }
        }

        static void CallNamed(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, false);
            // Any of these callbacks that returns an IEnumerator is started as a coroutine here,
            // Update and LateUpdate included. In Unity, of these callbacks only Start may be a
            // coroutine.
            if (m != null && Call(mb, m, null) is IEnumerator routine)
                mb.StartCoroutine(routine);
        }

        static void Resume()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else if (Ready(co))
                    Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        static bool Ready(Coroutine co)
        {
            if (frameCount <= co.waitFrame)
                return false;
            object w = co.waitingFor;
            if (w is WaitForSeconds)
                return clock + 1e-6 >= co.waitUntil;
            if (w is Coroutine inner)
                return inner.done;
            return true;
        }

        // Runs the coroutine to its next yield; a nested IEnumerator runs to its end first.
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    foreach (Coroutine waiting in coroutines.ToArray())
                        if (waiting.waitingFor == co && !waiting.done && waiting.waitFrame < frameCount)
                            Step(waiting);
                    return;
                }
                IEnumerator e = co.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                if (e.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = e.Current;
                co.waitFrame = frameCount;
                if (e.Current is WaitForSeconds wait)
                    co.waitUntil = clock + wait.seconds;
                return;
            }
        }
    }
}
