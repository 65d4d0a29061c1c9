// Stand-in for Unity's player loop (object registry, messages, frames, scene loads), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Messages
        {
            /// <summary>
            /// No LateUpdate is looked up or called here, so a project's LateUpdate never runs.
            /// Unity calls it every frame after Update.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Component> pendingStarts = new List<Component>();
        static List<Coroutine> nextFrame = new List<Coroutine>();
        static List<Coroutine> endOfFrame = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int activeScene;
        internal static int pendingLoad = -1;
        internal static bool building;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo> sendCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly bool rethrow = Environment.GetEnvironmentVariable("STUBS_THROW") == "1";

        internal static Messages MessagesOf(Type type)
        {
            if (!messageCache.TryGetValue(type, out Messages m))
            {
                m = new Messages
                {
                    Awake = FindMethod(type, "Awake", 0), OnEnable = FindMethod(type, "OnEnable", 0), Start = FindMethod(type, "Start", 0),
                    FixedUpdate = FindMethod(type, "FixedUpdate", 0), Update = FindMethod(type, "Update", 0),
                    OnDisable = FindMethod(type, "OnDisable", 0), OnDestroy = FindMethod(type, "OnDestroy", 0)
                };
                messageCache[type] = m;
            }
            return m;
        }

        static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo mi in t.GetMethods(Flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    int n = mi.GetParameters().Length;
                    if (n <= maxParams && (best == null || n > best.GetParameters().Length)) best = mi;
                }
                if (best != null) return best;
            }
            return null;
        }

        internal static void Call(Component c, MethodInfo mi, object[] args = null)
        {
            if (mi == null) return;
            try
            {
                mi.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, c.GetType().Name + "." + mi.Name);
            }
        }

        static void Report(Exception e, string where)
        {
            if (rethrow) ExceptionDispatchInfo.Capture(e).Throw();
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        internal static void Send(GameObject go, string methodName, object arg)
        {
            if (go.destroyed || go.prefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var key = (c.GetType(), methodName);
                if (!sendCache.TryGetValue(key, out MethodInfo mi)) sendCache[key] = mi = FindMethod(c.GetType(), methodName, 1);
                if (mi != null) Call(c, mi, mi.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Sync(Component c)
        {
            if (c.destroyed) return;
            GameObject go = c.gameObject;
            if (!IsLive(go))
            {
                c.epoch++;
                if (c.running)
                {
                    c.running = false;
                    Call(c, c.messages.OnDisable);
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, c.messages.Awake);
            }
            bool run = !c.destroyed && IsLive(go) && (!(c is Behaviour b) || b.enabledField);
            if (run && !c.running)
            {
                c.running = true;
                Call(c, c.messages.OnEnable);
                if (!c.started) pendingStarts.Add(c);
            }
            else if (!run && c.running)
            {
                c.running = false;
                Call(c, c.messages.OnDisable);
            }
        }

        static bool IsLive(GameObject go)
        {
            return !go.destroyed && !go.dying && !go.prefab && !go.asleep && go.activeInHierarchy;
        }

        internal static void SyncObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Sync(c);
        }

        internal static void SyncTree(GameObject go)
        {
            SyncObject(go);
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        // ---- frames ----

        internal static void Frame()
        {
            Time.Advance();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, before the physics step. Unity runs it
            // zero or more times per frame to keep a fixed timestep.
            CallAll(false);
            Physics.HostStep();
            CallAll(true);
            ResumeNextFrame();
            MovementEffects.Timing.HostUpdate();
            global::LeanTween.HostUpdate();
            RunStarts();
            ResumeEndOfFrame();
            ProcessDestroys();
            Input.HostEndFrame();
            Rewired.ReInput.HostEndFrame();
            if (pendingLoad >= 0) LoadSceneNow(pendingLoad);
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                Component[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (Component c in batch)
                {
                    if (c.destroyed || !c.running || c.started) continue;
                    c.started = true;
                    Call(c, c.messages.Start);
                }
            }
        }

        static void CallAll(bool update)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !c.running || !c.started) continue;
                Call(c, update ? c.messages.Update : c.messages.FixedUpdate);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, epoch = owner.epoch };
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e, co.owner.GetType().Name + " coroutine");
                return;
            }
            if (!more) return;
            // Only WaitForEndOfFrame is told apart. Every other yielded value, such as
            // WaitForSeconds or another coroutine, resumes on the next frame, whereas Unity waits
            // out the time or the nested routine.
            if (co.routine.Current is WaitForEndOfFrame) endOfFrame.Add(co);
            else
            {
                co.resumeFrame = Time.frameCount + 1;
                nextFrame.Add(co);
            }
        }

        static bool Alive(Coroutine co)
        {
            return !co.owner.destroyed && co.owner.epoch == co.epoch;
        }

        static void ResumeNextFrame()
        {
            List<Coroutine> list = nextFrame;
            nextFrame = new List<Coroutine>();
            foreach (Coroutine co in list)
            {
                if (!Alive(co)) continue;
                if (co.resumeFrame > Time.frameCount) nextFrame.Add(co);
                else Step(co);
            }
        }

        static void ResumeEndOfFrame()
        {
            List<Coroutine> list = endOfFrame;
            endOfFrame = new List<Coroutine>();
            foreach (Coroutine co in list)
                if (Alive(co)) Step(co);
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay - 1e-4));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (destroyQueue[i].Value > Time.timeD) continue;
                    due.Insert(0, destroyQueue[i].Key);
                    destroyQueue.RemoveAt(i);
                }
                if (due.Count == 0) break;
                foreach (Object o in due)
                {
                    if (o is GameObject go) DestroyNow(go);
                    else if (o is Component c) DestroyNow(c);
                }
            }
            Compact();
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed || go.dying) return;
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree) g.dying = true;
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c.running)
                    {
                        c.running = false;
                        Call(c, c.messages.OnDisable);
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken) Call(c, c.messages.OnDestroy);
            Transform parent = go.transform.parentField;
            if (!ReferenceEquals(parent, null)) parent.children.Remove(go.transform);
            go.transform.parentField = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        internal static void DestroyNow(Component c)
        {
            if (c.destroyed) return;
            if (c is Transform)
            {
                Console.Error.WriteLine("Can't destroy Transform component of '" + c.gameObject.name + "'.");
                return;
            }
            if (c.running)
            {
                c.running = false;
                Call(c, c.messages.OnDisable);
            }
            if (c.awoken) Call(c, c.messages.OnDestroy);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // ---- scenes ----

        internal static void LoadSceneNow(int index)
        {
            pendingLoad = -1;
            if (!builders.TryGetValue(index, out Action builder))
                throw new InvalidOperationException("Scene with build index " + index + " is not registered (Host.RegisterScene).");
            // Unloaded in reverse creation order, so the scene's first objects (its LevelManager)
            // still stand while the later ones are disabled.
            GameObject[] unloading = objects.ToArray();
            for (int i = unloading.Length - 1; i >= 0; i--)
            {
                GameObject go = unloading[i];
                if (go.destroyed || go.prefab || !ReferenceEquals(go.transform.parentField, null) || go.kept) continue;
                DestroyNow(go);
            }
            Compact();
            activeScene = index;
            int first = objects.Count;
            building = true;
            try
            {
                builder();
            }
            finally
            {
                building = false;
            }
            List<GameObject> made = objects.GetRange(first, objects.Count - first);
            foreach (GameObject go in made) go.asleep = false;
            foreach (GameObject go in made) SyncObject(go);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            pendingStarts.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            destroyQueue.Clear();
            builders.Clear();
            activeScene = 0;
            pendingLoad = -1;
            building = false;
            Time.Reset();
        }
    }
}
