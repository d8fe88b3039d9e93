// The engine stand-in's own frame loop (no Unity type): the scene registry, message calls by reflection,
// activation, coroutines, Invoke, deferred Destroy and level loading. The host drives it; tests reset it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time that one frame lasts at time scale 1.</summary>
        public const float FrameTime = 0.02f;

        public static bool DebugBuild;
        public static bool QuitRequested;
        public static string DataFolder = Path.Combine(Path.GetTempPath(), "game-data");
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Exceptions and errors logged since the last reset; tests read them.</summary>
        public static readonly List<string> Errors = new List<string>();

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int building;
        static bool inFrame;
        static int pendingLevel = -1;
        static AsyncOperation pendingOperation;
        static float fixedAccumulator;

        internal static string loadedLevelName = "";

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        // ---------------------------------------------------------------- host API

        /// <summary>Destroys everything (kept objects and prefabs too) and starts again from frame 0.</summary>
        public static void Reset(string dataFolder, bool debugBuild, int seed)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject prefab in prefabs)
            {
                MarkDestroyed(prefab);
            }
            gameObjects.Clear();
            behaviours.Clear();
            prefabs.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            resources.Clear();
            Errors.Clear();
            building = 0;
            inFrame = false;
            pendingLevel = -1;
            pendingOperation = null;
            fixedAccumulator = 0f;
            loadedLevelName = "";
            QuitRequested = false;
            DebugBuild = debugBuild;
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            Time.Reset();
            Input.Reset();
            Random.seed = seed;
            PlayerPrefs.Load();
            GUI.Reset();
            Screen.Reset();
            Camera.Reset();
            RenderTexture.Reset();
            RenderSettings.Reset();
            QualitySettings.Reset();
            Shader.Reset();
            AudioListener.Reset();
            Physics.ResetState();
        }

        public static void RegisterScene(string name, Action builder)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, builder));
        }

        /// <summary>Makes a GameObject tree an asset: out of the scene, kept across loads, never awake; Instantiate copies it.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            go.CollectTree(tree);
            foreach (GameObject g in tree)
            {
                g.isPrefab = true;
                gameObjects.Remove(g);
                foreach (Component c in g.components)
                {
                    pendingAwake.Remove(c);
                    behaviours.Remove(c as MonoBehaviour);
                }
            }
            prefabs.Add(go);
            componentsVersion++;
            return go;
        }

        /// <summary>An asset that Resources.Load(path) returns (prefabs and art that scripts look into).</summary>
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        internal static Object FindResource(string path)
        {
            Object o;
            return resources.TryGetValue(path, out o) ? o : null;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, Invoke, LateUpdate, OnGUI,
        /// rendering, end of frame, Destroy, level load.</summary>
        public static void Frame()
        {
            inFrame = true;
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime * 0.999f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.EndFixedStep();
                ResumeCoroutines(c => c.waitingOn is WaitForFixedUpdate);
                RunStarts();
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(IsReady);
            RunInvokes();
            CallAll("LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it once for each GUI event, which means
            // at least a layout pass and a repaint pass every frame.
            CallAll("OnGUI");
            GUI.EndFrame();
            Camera.RenderAll();
            ResumeCoroutines(c => c.waitingOn is WaitForEndOfFrame);
            // Queued destroys take effect only at this point, after rendering and the end-of-frame
            // coroutines, so an object destroyed during Update is still drawn this frame. Unity
            // finishes a Destroy before rendering.
            ProcessDestroyQueue();
            inFrame = false;
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevelNow(level);
            }
            Input.EndFrame();
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            return SceneObjects();
        }

        // ---------------------------------------------------------------- registry

        internal static void RegisterGameObject(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            gameObjects.RemoveAll(g => g.destroyed);
            return new List<GameObject>(gameObjects);
        }

        internal static bool MatchesPath(GameObject go, string[] parts, bool absolute)
        {
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !absolute || t == null;
        }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            bool wantsGameObject = typeof(GameObject).IsAssignableFrom(type);
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (wantsGameObject)
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found;
        }

        /// <summary>The lists AllComponents gave, kept until a component is made or destroyed.</summary>
        static readonly Dictionary<Type, KeyValuePair<int, object>> componentLists = new Dictionary<Type, KeyValuePair<int, object>>();
        static int componentsVersion;

        /// <summary>Every live component of a type in the scene, active or not (physics and rendering use it);
        /// the list is shared: callers only read it.</summary>
        internal static List<T> AllComponents<T>() where T : Component
        {
            KeyValuePair<int, object> cached;
            if (componentLists.TryGetValue(typeof(T), out cached) && cached.Key == componentsVersion)
            {
                return (List<T>)cached.Value;
            }
            List<T> found = new List<T>();
            componentLists[typeof(T)] = new KeyValuePair<int, object>(componentsVersion, found);
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    T t = c as T;
                    if (t != null && !c.destroyed)
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
                if (type != null && typeof(Component).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            return null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            // Only m_Type0 is read and added here. Unity's RequireComponent can also name a second
            // and a third type, and Unity adds those as well.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(require.m_Type0) == null)
                {
                    AddComponent(go, require.m_Type0);
                }
            }
            Component c = CreateComponent(go, type);
            if (building == 0 && !go.isPrefab && go.activeInHierarchy)
            {
                Wake(c);
            }
            return c;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            componentsVersion++;
            if (building > 0)
            {
                Cloner.FillSerializedDefaults(c);
            }
            c.go = go;
            go.components.Add(c);
            if (!go.isPrefab)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    behaviours.Add(mb);
                }
                if (building > 0)
                {
                    pendingAwake.Add(c);
                }
            }
            return c;
        }

        /// <summary>Objects made while a scene is built (or a prefab copied) wake together afterwards, once
        /// their inspector values are set.</summary>
        internal static void BeginBuild()
        {
            building++;
        }

        internal static void EndBuild()
        {
            building--;
            if (building > 0)
            {
                return;
            }
            while (pendingAwake.Count > 0)
            {
                Component c = pendingAwake[0];
                pendingAwake.RemoveAt(0);
                if (!c.destroyed && !c.go.isPrefab && c.go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                c.awoken = true;
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (!mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy)
            {
                Call(mb, "OnEnable", null);
            }
        }

        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            root.CollectTree(tree);
            bool[] before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
            {
                before[i] = tree[i].activeInHierarchy;
            }
            change();
            if (root.isPrefab)
            {
                return;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                bool now = g.activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (now)
                    {
                        if (building > 0)
                        {
                            if (!pendingAwake.Contains(c))
                            {
                                pendingAwake.Add(c);
                            }
                        }
                        else
                        {
                            Wake(c);
                        }
                    }
                    else
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.awoken && mb.enabledFlag)
                        {
                            Call(mb, "OnDisable", null);
                        }
                        if (mb != null)
                        {
                            StopCoroutines(mb);
                        }
                    }
                }
            }
        }

        internal static void ChangeEnabled(Behaviour b, bool value)
        {
            b.enabledFlag = value;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb.awoken && building == 0 && mb.go != null && mb.go.activeInHierarchy)
            {
                Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name) { return FindMethod(type, name, -1); }

        /// <summary>A message by name, most derived first, private ones included: with exactly
        /// <paramref name="parameterCount"/> parameters (OnRenderImage takes two), or, for -1, the one with the
        /// fewest parameters up to one.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = name + "/" + parameterCount;
            Dictionary<string, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                methodCache[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (parameterCount < 0 ? count <= 1 : count == parameterCount)
                        && (found == null || count < found.GetParameters().Length))
                    {
                        found = m;
                    }
                }
            }
            byName[key] = found;
            return found;
        }

        /// <summary>The behaviour whose message is running (IMGUI records it as the owner of what OnGUI draws).</summary>
        internal static MonoBehaviour CurrentBehaviour;

        /// <summary>Calls a message with several arguments if the behaviour has one taking that many.</summary>
        internal static bool CallWithArgs(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m != null)
            {
                Run(mb, m, args);
            }
            return m != null;
        }

        /// <summary>Calls a message on a behaviour if it has one; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            IEnumerator routine = Run(mb, m, Arguments(m, arg)) as IEnumerator;
            if (routine != null && !mb.destroyed)
            {
                StartCoroutine(mb, routine);
            }
            return true;
        }

        internal static object CallByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return Run(mb, m, Arguments(m, arg));
        }

        static object[] Arguments(MethodInfo m, object arg)
        {
            ParameterInfo[] parameters = m.GetParameters();
            if (parameters.Length == 0)
            {
                return null;
            }
            Type p = parameters[0].ParameterType;
            return new[] { arg == null && p.IsValueType ? Activator.CreateInstance(p) : arg };
        }

        static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            MonoBehaviour previous = CurrentBehaviour;
            CurrentBehaviour = mb;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            finally
            {
                CurrentBehaviour = previous;
            }
            return null;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.GetType().Name + ": " + e.Message);
            Output(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void SendMessage(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && Call(mb, name, value))
                    {
                        received = true;
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.started && mb.enabledFlag && mb.go.activeInHierarchy;
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb))
                {
                    Call(mb, name, null);
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            co.resumeTime = float.NegativeInfinity;
            co.stepFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null && other.done)
                {
                    continue;
                }
                WaitForSeconds wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    co.resumeTime = Time.time + wait.seconds;
                }
                co.waitingOn = yielded;
                return;
            }
            coroutines.Remove(co);
        }

        static bool IsReady(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate || co.stepFrame >= Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.resumeTime;
            }
            Coroutine other = w as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            AsyncOperation op = w as AsyncOperation;
            return op == null || op.isDone;
        }

        static void ResumeCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (ready(co))
                {
                    Step(co);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner)
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.owner.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.time > Time.time || !entry.owner.go.activeInHierarchy || !invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.repeat > 0f)
                {
                    entry.time += entry.repeat;
                }
                else
                {
                    invokes.Remove(entry);
                }
                // If the method is missing, CallByName logs the message about a coroutine that
                // couldn't be started. Unity's Invoke instead reports that the invoked method
                // couldn't be called.
                CallByName(entry.owner, entry.method, null);
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            componentsVersion++;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                go.CollectTree(tree);
                foreach (GameObject g in tree)
                {
                    if (g.activeInHierarchy)
                    {
                        foreach (Component c in g.components.ToArray())
                        {
                            MonoBehaviour mb = c as MonoBehaviour;
                            if (mb != null && mb.awoken && mb.enabledFlag)
                            {
                                Call(mb, "OnDisable", null);
                            }
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.awoken)
                        {
                            Call(mb, "OnDestroy", null);
                        }
                    }
                }
                go.transform.DetachFromParent();
                MarkDestroyed(go);
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null && mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy)
                {
                    Call(mb, "OnDisable", null);
                }
                if (mb != null && mb.awoken)
                {
                    Call(mb, "OnDestroy", null);
                }
                component.destroyed = true;
                component.go.components.Remove(component);
                if (mb != null)
                {
                    behaviours.Remove(mb);
                    StopCoroutines(mb);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            componentsVersion++;
            List<GameObject> tree = new List<GameObject>();
            go.CollectTree(tree);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        behaviours.Remove(mb);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- levels

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
        }

        /// <summary>Application.LoadLevel: inside a frame the load happens at its end, outside at once.</summary>
        internal static AsyncOperation RequestLevel(int index, string nameForError)
        {
            AsyncOperation op = new AsyncOperation();
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Level '" + nameForError + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                return op;
            }
            if (inFrame)
            {
                pendingLevel = index;
                pendingOperation = op;
            }
            else
            {
                pendingOperation = op;
                LoadLevelNow(index);
            }
            return op;
        }

        static void LoadLevelNow(int index)
        {
            AsyncOperation op = pendingOperation;
            pendingOperation = null;
            foreach (GameObject go in SceneObjects())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            loadedLevelName = scenes[index].Key;
            BeginBuild();
            try
            {
                scenes[index].Value();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                EndBuild();
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    Call(mb, "OnLevelWasLoaded", index);
                }
            }
            if (op != null)
            {
                op.done = true;
            }
        }

        /// <summary>Prefab copies: built without waking, then woken together (Awake sees the final pose).</summary>
        internal static T Build<T>(Func<T> make)
        {
            BeginBuild();
            try
            {
                return make();
            }
            finally
            {
                EndBuild();
            }
        }
    }
}
