// Stand-in for the Unity engine: the player loop and the object registry that Unity keeps in its native core
// (messages, coroutines, deferred Destroy, Instantiate's copy, scene and prefab building, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        public const float FrameTime = 1f / 30f;
        private const double FrameTimeExact = 1.0 / 30.0;
        private const double TimeEpsilon = 1e-6;
        // How deep EngineHost.Build makes blank children for null serialized fields.
        private const int MaxBuildDepth = 4;
        private const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        private static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
        private static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        private static readonly Dictionary<Type, FieldInfo[]> s_BuildFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        public static int FrameCount;
        public static double GameTime;
        // The time the device spent with the game in the background (EngineHost.Sleep), which only the real-time clock counts.
        public static double SleptTime;
        public static bool InFrame;
        public static string ActiveScene = string.Empty;

        private struct PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        private sealed class PendingLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        private sealed class Messages
        {
            public MethodInfo Awake;
            public MethodInfo OnEnable;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo FixedUpdate;
            public MethodInfo LateUpdate;
            public MethodInfo OnDisable;
            public MethodInfo OnDestroy;
            public MethodInfo OnApplicationPause;
            public MethodInfo OnApplicationFocus;
        }

        // ---- Registry ----

        public static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        public static bool IsAsset(GameObject go)
        {
            return go.m_Transform.root.gameObject.m_IsAsset;
        }

        // Every object of the loaded scenes (and DontDestroyOnLoad), in creation order; not prefab assets.
        public static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
            {
                GameObject go = s_Objects[i];
                if (!go.m_Destroyed && !IsAsset(go))
                {
                    yield return go;
                }
            }
        }

        public static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in LiveObjects())
            {
                if (go.m_Transform.m_Parent is null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        // ---- Components and messages ----

        public static Component AddComponent(GameObject go, Type type, bool addRequired)
        {
            if (go.m_Destroyed)
            {
                return null;
            }
            if (type is null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type + " is not a Component.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.m_Transform;
            }
            if (type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent: cannot add the abstract type " + type + ".");
                return null;
            }
            if (addRequired)
            {
                foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type required in require.Types())
                    {
                        if (go.GetComponent(required) is null)
                        {
                            AddComponent(go, required, true);
                        }
                    }
                }
            }
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
            component.m_GameObject = go;
            go.m_Components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour is object)
            {
                s_Behaviours.Add(behaviour);
                if (go.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
            return component;
        }

        // Called after an object's activeSelf or parent changed: sends Awake/OnEnable or OnDisable below it.
        public static void ActiveStateChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            if (isActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        public static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour.m_Destroyed || !behaviour.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (behaviour.m_Enabled)
            {
                Wake(behaviour);
            }
            else if (behaviour.m_EnableCalled)
            {
                behaviour.m_EnableCalled = false;
                Send(behaviour, GetMessages(behaviour).OnDisable);
            }
        }

        private static void Activate(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectSubtree(go, objects, true);
            List<MonoBehaviour> behaviours = objects.SelectMany(target => target.m_Components).OfType<MonoBehaviour>().ToList();
            int order;
            foreach (MonoBehaviour behaviour in behaviours.OrderBy(b => EngineHost.ExecutionOrder.TryGetValue(b.GetType().Name, out order) ? order : 0))
            {
                if (!behaviour.m_Destroyed && behaviour.m_GameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectSubtree(go, objects, true);
            foreach (GameObject target in objects)
            {
                foreach (Component component in target.m_Components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour is null || behaviour.m_Destroyed)
                    {
                        continue;
                    }
                    StopCoroutines(behaviour);
                    if (behaviour.m_EnableCalled)
                    {
                        behaviour.m_EnableCalled = false;
                        Send(behaviour, GetMessages(behaviour).OnDisable);
                    }
                }
            }
        }

        // Awake once, then OnEnable if the behaviour is enabled, as Unity does for each script in turn.
        private static void Wake(MonoBehaviour behaviour)
        {
            Messages messages = GetMessages(behaviour);
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, messages.Awake);
            }
            if (behaviour.m_Destroyed || !behaviour.m_Enabled || behaviour.m_EnableCalled || !behaviour.m_GameObject.activeInHierarchy)
            {
                return;
            }
            behaviour.m_EnableCalled = true;
            Send(behaviour, messages.OnEnable);
        }

        // The object and its descendants; with activeOnly, children that are switched off are left out with theirs.
        private static void CollectSubtree(GameObject go, List<GameObject> result, bool activeOnly)
        {
            result.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!activeOnly || child.gameObject.m_ActiveSelf)
                {
                    CollectSubtree(child.gameObject, result, activeOnly);
                }
            }
        }

        private static Messages GetMessages(MonoBehaviour behaviour)
        {
            Type type = behaviour.GetType();
            Messages messages;
            if (!s_Messages.TryGetValue(type, out messages))
            {
                messages = new Messages();
                messages.Awake = FindMessage(type, "Awake", null);
                messages.OnEnable = FindMessage(type, "OnEnable", null);
                messages.Start = FindMessage(type, "Start", null);
                messages.Update = FindMessage(type, "Update", null);
                messages.FixedUpdate = FindMessage(type, "FixedUpdate", null);
                messages.LateUpdate = FindMessage(type, "LateUpdate", null);
                messages.OnDisable = FindMessage(type, "OnDisable", null);
                messages.OnDestroy = FindMessage(type, "OnDestroy", null);
                messages.OnApplicationPause = FindMessage(type, "OnApplicationPause", typeof(bool));
                messages.OnApplicationFocus = FindMessage(type, "OnApplicationFocus", typeof(bool));
                s_Messages[type] = messages;
            }
            return messages;
        }

        // The most derived method of that name (public or not) taking no argument, or one argument of that type.
        private static MethodInfo FindMessage(Type type, string name, Type argument)
        {
            for (Type t = type; t is object && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(DeclaredFields))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (argument is null ? parameters.Length == 0 : parameters.Length == 1 && parameters[0].ParameterType == argument)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private static object Send(MonoBehaviour behaviour, MethodInfo method, params object[] arguments)
        {
            if (method is null)
            {
                return null;
            }
            try
            {
                return method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments.Length == 0 ? null : arguments, null);
            }
            catch (Exception e)
            {
                ReportException(e);
                return null;
            }
        }

        public static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            int receivers = 0;
            // Every component that is not destroyed gets the message here, even on an inactive
            // object. Unity's GameObject.SendMessage does not deliver to inactive objects.
            foreach (Component component in go.m_Components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour is null || behaviour.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = FindReceiver(behaviour.GetType(), name, value, hasValue);
                if (method is null)
                {
                    continue;
                }
                receivers++;
                if (method.GetParameters().Length == 0)
                {
                    Send(behaviour, method);
                }
                else
                {
                    Send(behaviour, method, value);
                }
            }
            if (receivers == 0)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // A method of that name taking the value (or nothing), the most derived first.
        private static MethodInfo FindReceiver(Type type, string name, object value, bool hasValue)
        {
            MethodInfo withoutArgument = null;
            for (Type t = type; t is object && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(DeclaredFields))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 1 && hasValue && (value is null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return method;
                    }
                    if (parameters.Length == 0 && withoutArgument is null)
                    {
                        withoutArgument = method;
                    }
                }
            }
            return withoutArgument;
        }

        public static void ReportException(Exception e)
        {
            EngineHost.Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.m_Destroyed && behaviour.m_Enabled && behaviour.m_Awoken && behaviour.m_GameObject.activeInHierarchy;
        }

        // ---- The frame ----

        public static void RunFrame()
        {
            if (InFrame)
            {
                throw new InvalidOperationException("EngineHost.RunFrame was called from inside a frame.");
            }
            InFrame = true;
            try
            {
                FrameCount++;
                // Game time here advances by exactly 1/30 s per frame, so after frame 3 GameTime
                // is 0.1. In Unity, time follows the real length of each frame.
                GameTime = FrameCount * FrameTimeExact;
                RunStarts();
                // FixedUpdate runs exactly once per frame in this stub. Unity runs it zero or more
                // times per frame to keep its own fixed step, which is 0.02 s by default, so at 30
                // frames a second it would often run twice in one frame.
                RunPhase(m => m.FixedUpdate);
                RunPhase(m => m.Update);
                RunCoroutines();
                RunPhase(m => m.LateUpdate);
                RunDestroys();
                RunSceneLoads();
                s_Objects.RemoveAll(go => go.m_Destroyed);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
            finally
            {
                InFrame = false;
            }
        }

        private static void RunStarts()
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = s_Behaviours[i];
                if (behaviour.m_Started || !IsRunning(behaviour))
                {
                    continue;
                }
                behaviour.m_Started = true;
                IEnumerator routine = Send(behaviour, GetMessages(behaviour).Start) as IEnumerator;
                if (routine is object && behaviour.m_GameObject.activeInHierarchy)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
        }

        private static void RunPhase(Func<Messages, MethodInfo> message)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = s_Behaviours[i];
                if (!behaviour.m_Started || !IsRunning(behaviour))
                {
                    continue;
                }
                MethodInfo method = message(GetMessages(behaviour));
                if (method is object)
                {
                    Send(behaviour, method);
                }
            }
        }

        public static void SendToAll(bool isPause, bool value)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Destroyed || !behaviour.m_Awoken || !behaviour.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                Messages messages = GetMessages(behaviour);
                Send(behaviour, isPause ? messages.OnApplicationPause : messages.OnApplicationFocus, value);
            }
        }

        // ---- Coroutines ----

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.m_Done = true;
                }
            }
        }

        private static void RunCoroutines()
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = s_Coroutines[i];
                if (coroutine.m_Done)
                {
                    continue;
                }
                MonoBehaviour owner = coroutine.m_Owner;
                if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
                {
                    coroutine.m_Done = true;
                    continue;
                }
                if (IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            if (FrameCount < coroutine.m_ResumeFrame || GameTime + TimeEpsilon < coroutine.m_ResumeTime)
            {
                return false;
            }
            object waitFor = coroutine.m_WaitFor;
            if (waitFor is Coroutine)
            {
                return ((Coroutine)waitFor).m_Done;
            }
            if (waitFor is AsyncOperation)
            {
                return ((AsyncOperation)waitFor).isDone;
            }
            if (waitFor is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)waitFor).keepWaiting;
            }
            return true;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                IEnumerator top = coroutine.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    coroutine.m_Done = true;
                    return;
                }
                if (coroutine.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0)
                    {
                        coroutine.m_Done = true;
                    }
                    continue;
                }
                object yielded = top.Current;
                coroutine.m_ResumeFrame = FrameCount + 1;
                coroutine.m_ResumeTime = 0.0;
                coroutine.m_WaitFor = null;
                if (yielded is WaitForSeconds)
                {
                    coroutine.m_ResumeTime = GameTime + ((WaitForSeconds)yielded).m_Seconds;
                }
                else if (yielded is Coroutine || yielded is AsyncOperation || yielded is CustomYieldInstruction)
                {
                    coroutine.m_WaitFor = yielded;
                }
                else if (yielded is IEnumerator)
                {
                    coroutine.m_Stack.Push((IEnumerator)yielded);
                    continue;
                }
                return;
            }
        }

        // ---- Destroy ----

        public static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy pending = new PendingDestroy();
            pending.Target = target;
            pending.Time = GameTime + Math.Max(0f, delay);
            s_PendingDestroys.Add(pending);
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> due = new List<Object>();
                s_PendingDestroys.RemoveAll(p =>
                {
                    if (p.Time <= GameTime + TimeEpsilon)
                    {
                        due.Add(p.Target);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object target in due)
                {
                    DestroyNow(target, true);
                }
            }
        }

        // Destroys at once; with messages, OnDisable and then OnDestroy reach the behaviours that had them due.
        public static void DestroyNow(Object target, bool sendMessages)
        {
            if (Object.IsDead(target))
            {
                return;
            }
            if (target is GameObject)
            {
                DestroyGameObject((GameObject)target, sendMessages);
            }
            else if (target is Transform)
            {
                Debug.LogError("Can't destroy the Transform of '" + target.name + "'; destroy its GameObject instead.");
            }
            else if (target is Component)
            {
                DestroyComponent((Component)target, sendMessages);
            }
            else
            {
                target.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go, bool sendMessages)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectSubtree(go, objects, false);
            if (sendMessages)
            {
                foreach (GameObject target in objects)
                {
                    foreach (Component component in target.m_Components.ToArray())
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour is object && behaviour.m_EnableCalled && !behaviour.m_Destroyed)
                        {
                            StopCoroutines(behaviour);
                            behaviour.m_EnableCalled = false;
                            Send(behaviour, GetMessages(behaviour).OnDisable);
                        }
                    }
                }
                foreach (GameObject target in objects)
                {
                    foreach (Component component in target.m_Components.ToArray())
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour is object && behaviour.m_Awoken && !behaviour.m_Destroyed)
                        {
                            Send(behaviour, GetMessages(behaviour).OnDestroy);
                        }
                    }
                }
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent is object)
            {
                parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            foreach (GameObject target in objects)
            {
                target.m_Destroyed = true;
                foreach (Component component in target.m_Components)
                {
                    component.m_Destroyed = true;
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour is object)
                    {
                        StopCoroutines(behaviour);
                    }
                }
            }
        }

        private static void DestroyComponent(Component component, bool sendMessages)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour is object)
            {
                StopCoroutines(behaviour);
                if (sendMessages)
                {
                    Messages messages = GetMessages(behaviour);
                    if (behaviour.m_EnableCalled)
                    {
                        behaviour.m_EnableCalled = false;
                        Send(behaviour, messages.OnDisable);
                    }
                    if (behaviour.m_Awoken)
                    {
                        Send(behaviour, messages.OnDestroy);
                    }
                }
            }
            component.m_GameObject.m_Components.Remove(component);
            component.m_Destroyed = true;
        }

        // ---- Scenes ----

        public static void ScheduleSceneLoad(string name, bool additive, AsyncOperation operation)
        {
            PendingLoad load = new PendingLoad();
            load.Name = name;
            load.Additive = additive;
            load.Operation = operation;
            s_PendingLoads.Add(load);
        }

        private static void RunSceneLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                PendingLoad load = s_PendingLoads[0];
                if (load.Operation is object && !load.Operation.allowSceneActivation)
                {
                    load.Operation.progress = 0.9f;
                    return;
                }
                s_PendingLoads.RemoveAt(0);
                LoadSceneNow(load.Name, load.Additive);
                if (load.Operation is object)
                {
                    load.Operation.SetDone();
                }
            }
        }

        // Destroys every root that is not DontDestroyOnLoad (unless additive), then has the host build the scene.
        public static void LoadSceneNow(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in RootObjects())
                {
                    if (!go.m_DontDestroyOnLoad)
                    {
                        DestroyNow(go, true);
                    }
                }
                ActiveScene = name;
            }
            if (EngineHost.SceneBuilder is null)
            {
                Debug.LogWarning("No EngineHost.SceneBuilder: scene '" + name + "' is empty.");
                return;
            }
            try
            {
                EngineHost.SceneBuilder(name);
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        // ---- Reset ----

        // Destroys every object without messages and forgets all engine state (the tests call it between tests).
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null)
                {
                    DestroyNow(go, false);
                }
            }
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            foreach (Coroutine coroutine in s_Coroutines)
            {
                coroutine.m_Done = true;
            }
            s_Coroutines.Clear();
            s_PendingDestroys.Clear();
            s_PendingLoads.Clear();
            FrameCount = 0;
            GameTime = 0.0;
            SleptTime = 0.0;
            ActiveScene = string.Empty;
            Resources.ClearCache();
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsDead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go is null && component is null)
            {
                // Any other Object is copied here by a shallow memberwise clone, so its lists and
                // serializable class fields stay shared with the original. Unity's Instantiate
                // copies the serialized data into new instances.
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneGameObject(go ?? component.gameObject, parent, map);
            if (go is object)
            {
                return clone;
            }
            object mapped;
            return map.TryGetValue(component, out mapped) ? (Object)mapped : null;
        }

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // A deep copy of the object, its children and components; references into the copied hierarchy point to the copies.
        private static GameObject CloneGameObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject root = CreateShell(source, null, map);
            root.name = source.name + "(Clone)";
            List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);
            foreach (KeyValuePair<object, object> pair in pairs)
            {
                Component from = pair.Key as Component;
                if (from is object && !(from is Transform))
                {
                    CopyComponent(from, (Component)pair.Value, map);
                }
            }
            if (parent is object)
            {
                root.m_Transform.SetParent(parent, false);
            }
            else
            {
                root.m_Transform.m_LocalPosition = source.m_Transform.position;
                root.m_Transform.m_LocalRotation = source.m_Transform.rotation;
            }
            root.m_Dormant = false;
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
            return root;
        }

        private static GameObject CreateShell(GameObject source, GameObject parentCopy, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            if (parentCopy is null)
            {
                copy.m_Dormant = true;
            }
            else
            {
                copy.m_Transform.SetParent(parentCopy.m_Transform, false);
            }
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            RectTransform from = source.m_Transform;
            RectTransform to = copy.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            to.m_SizeDelta = from.m_SizeDelta;
            to.m_AnchorMin = from.m_AnchorMin;
            to.m_AnchorMax = from.m_AnchorMax;
            to.m_Pivot = from.m_Pivot;
            foreach (Component component in source.m_Components.ToArray())
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                Component added = AddComponent(copy, component.GetType(), false);
                if (added is object)
                {
                    map[component] = added;
                }
            }
            foreach (Transform child in source.m_Transform.m_Children.ToArray())
            {
                CreateShell(child.gameObject, copy, map);
            }
            return copy;
        }

        // Engine components copy their whole state; the game's components copy their serialized fields, as Unity does.
        private static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            Behaviour behaviour = from as Behaviour;
            if (behaviour is object)
            {
                ((Behaviour)to).m_Enabled = behaviour.m_Enabled;
            }
            for (Type t = from.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo field in t.GetFields(DeclaredFields))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral)
                    {
                        continue;
                    }
                    if (!engineType && !IsSerializedField(field))
                    {
                        continue;
                    }
                    field.SetValue(to, CloneValue(field.GetValue(from), map));
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t is null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value is null)
            {
                return null;
            }
            object existing;
            if (value is Object)
            {
                return map.TryGetValue(value, out existing) ? existing : value;
            }
            Type type = value.GetType();
            Delegate call = value as Delegate;
            if (call is object && call.Target is object && map.TryGetValue(call.Target, out existing))
            {
                // A listener that a prefab wired to a method of its own points at the copy, as Unity's persistent calls do.
                return Delegate.CreateDelegate(type, existing, call.Method);
            }
            if (type.IsValueType || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            // A plain class object reached twice maps to one shared copy here. Unity's default
            // serializer, without [SerializeReference], gives each field its own separate copy.
            if (map.TryGetValue(value, out existing))
            {
                return existing;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                map[value] = listCopy;
                foreach (object item in (IList)value)
                {
                    listCopy.Add(CloneValue(item, map));
                }
                return listCopy;
            }
            if (type.Namespace is object && type.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    object dictionaryCopy = Activator.CreateInstance(type, value);
                    map[value] = dictionaryCopy;
                    return dictionaryCopy;
                }
                return value;
            }
            // A class instance is copied here without running a constructor, and every field is
            // copied, including private and [NonSerialized] ones. For such a class Unity carries
            // over only the serialized fields.
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            map[value] = copy;
            for (Type t = type; t is object && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(DeclaredFields))
                {
                    field.SetValue(copy, CloneValue(field.GetValue(value), map));
                }
            }
            return copy;
        }

        // Unity's rule: public (not [NonSerialized]) or [SerializeField], not readonly, of a type it can serialize.
        private static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsPointer || type.ContainsGenericParameters)
            {
                return false;
            }
            if (type.Assembly == s_EngineAssembly)
            {
                return true;
            }
            if (type.Namespace is object && type.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsSerializableElement(Type type)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                return false;
            }
            return IsSerializableType(type);
        }

        // ---- Build (scenes and prefabs) ----

        public static GameObject Build(string name, Type[] components, bool asset, Action<GameObject> wire = null)
        {
            GameObject go = new GameObject(name);
            go.m_Dormant = true;
            foreach (Type type in components)
            {
                AddComponent(go, type, true);
            }
            Fill(go, new HashSet<Type>(components), 0);
            if (wire != null)
            {
                wire(go);
            }
            go.m_Dormant = false;
            if (asset)
            {
                go.m_IsAsset = true;
            }
            else if (go.activeInHierarchy)
            {
                Activate(go);
            }
            return go;
        }

        public static Component AddFilled(GameObject go, Type type)
        {
            Component component = go.GetComponent(type) ?? AddComponent(go, type, true);
            HashSet<Type> chain = new HashSet<Type> { type };
            for (Transform t = go.m_Transform.parent; t is object; t = t.parent)
            {
                foreach (Component above in t.gameObject.m_Components)
                {
                    chain.Add(above.GetType());
                }
            }
            Fill(go, chain, 1);
            return component;
        }

        // Gives each null serialized field what loading a scene or prefab would: a blank child object for an
        // object reference, "" for a string, an empty list or array, a new instance of a [Serializable] class.
        private static void Fill(GameObject go, HashSet<Type> chain, int depth)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is Transform)
                {
                    continue;
                }
                foreach (FieldInfo field in GetBuildFields(component.GetType()))
                {
                    Type fieldType = field.FieldType;
                    object value = field.GetValue(component);
                    if (!typeof(Object).IsAssignableFrom(fieldType))
                    {
                        if (value is null)
                        {
                            object blank = BlankValue(fieldType, 0);
                            if (blank is object)
                            {
                                field.SetValue(component, blank);
                                FillSerialized(go, field.Name, blank, chain, depth);
                            }
                        }
                        continue;
                    }
                    if (!Object.IsDead(value as Object))
                    {
                        continue;
                    }
                    // From here on, the stub itself wires a null GameObject, Transform or
                    // component field: to a new blank child named after the field, to a sibling,
                    // or to a component above. In Unity, a reference left unassigned in a scene or
                    // prefab stays null after loading.
                    if (fieldType == typeof(GameObject))
                    {
                        field.SetValue(component, NewChild(go, field.Name));
                        continue;
                    }
                    if (!typeof(Component).IsAssignableFrom(fieldType))
                    {
                        continue;
                    }
                    if (typeof(Transform).IsAssignableFrom(fieldType))
                    {
                        field.SetValue(component, NewChild(go, field.Name).m_Transform);
                        continue;
                    }
                    Component sibling = FindSibling(go, component, fieldType);
                    if (sibling is object)
                    {
                        field.SetValue(component, sibling);
                        continue;
                    }
                    if (InChain(chain, fieldType))
                    {
                        // The one being built above: the reference a scene's file keeps to it.
                        Component above = FindAbove(go, fieldType);
                        if (above is object)
                        {
                            field.SetValue(component, above);
                        }
                        continue;
                    }
                    if (fieldType.IsAbstract || depth >= MaxBuildDepth)
                    {
                        continue;
                    }
                    GameObject child = NewChild(go, field.Name);
                    Component added = AddComponent(child, fieldType, true);
                    if (added is null)
                    {
                        continue;
                    }
                    field.SetValue(component, added);
                    HashSet<Type> childChain = new HashSet<Type>(chain);
                    childChain.Add(fieldType);
                    Fill(child, childChain, depth + 1);
                }
            }
        }

        // The components that a serializable class inside a component points at (an enemy's picture and name in a
        // panel): each on a child of its own under a child named after the class's field.
        private static void FillSerialized(GameObject go, string name, object instance, HashSet<Type> chain, int depth)
        {
            if (depth >= MaxBuildDepth || instance is string || instance is System.Collections.IEnumerable)
            {
                return;
            }
            GameObject holder = null;
            foreach (FieldInfo field in instance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract
                    || typeof(Transform).IsAssignableFrom(field.FieldType) || field.GetValue(instance) is object)
                {
                    continue;
                }
                holder = holder ?? NewChild(go, name);
                GameObject child = NewChild(holder, field.Name);
                Component added = AddComponent(child, field.FieldType, true);
                if (added is object)
                {
                    field.SetValue(instance, added);
                    HashSet<Type> childChain = new HashSet<Type>(chain);
                    childChain.Add(field.FieldType);
                    Fill(child, childChain, depth + 1);
                }
            }
        }

        private static GameObject NewChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.m_Transform.SetParent(parent.m_Transform, false);
            return child;
        }

        private static Component FindSibling(GameObject go, Component owner, Type type)
        {
            foreach (Component component in go.m_Components)
            {
                if (!ReferenceEquals(component, owner) && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        private static Component FindAbove(GameObject go, Type type)
        {
            for (Transform t = go.m_Transform.parent; t is object; t = t.parent)
            {
                foreach (Component component in t.gameObject.m_Components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        return component;
                    }
                }
            }
            return null;
        }

        private static bool InChain(HashSet<Type> chain, Type fieldType)
        {
            foreach (Type type in chain)
            {
                if (fieldType.IsAssignableFrom(type))
                {
                    return true;
                }
            }
            return false;
        }

        private static object BlankValue(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            // Below MaxBuildDepth (4) levels, nested serializable classes stay null here. Unity's
            // serializer allows nesting down to a depth of 10.
            if (type.IsValueType || depth >= MaxBuildDepth || !IsSerializableType(type) || typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            object instance;
            try
            {
                instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is object
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
            for (Type t = type; t is object && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(DeclaredFields))
                {
                    if (IsSerializedField(field) && field.GetValue(instance) is null && !typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        object blank = BlankValue(field.FieldType, depth + 1);
                        if (blank is object)
                        {
                            field.SetValue(instance, blank);
                        }
                    }
                }
            }
            return instance;
        }

        // The game's serialized fields, and the engine components' fields marked [SerializeField].
        private static FieldInfo[] GetBuildFields(Type type)
        {
            FieldInfo[] fields;
            if (s_BuildFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo field in t.GetFields(DeclaredFields))
                {
                    if (!IsSerializedField(field))
                    {
                        continue;
                    }
                    if (engineType && !field.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    list.Add(field);
                }
            }
            fields = list.ToArray();
            s_BuildFields[type] = fields;
            return fields;
        }
    }
}
