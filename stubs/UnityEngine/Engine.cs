// Stand-in for the Unity engine, written for this project: the part of the engine that loads scenes
// and drives frames (lifecycle messages, coroutines, Invoke, destroys). The host (example/) registers
// its scene builders here, steps frames and quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every registered object, component, coroutine, pending Invoke and timed destroy in
    /// static lists, and Step walks them in a fixed order: pending Start calls, FixedUpdate,
    /// physics, particles, fixed-update coroutines, Update, frame and timed coroutines, Invoke
    /// calls, LateUpdate, end-of-frame coroutines, due destroys, and last any scene requested
    /// during the frame. Nothing advances between calls to Step or Run, so game time depends only
    /// on how many frames the host runs.
    /// </summary>
    public static class Engine
    {
        private class Pending
        {
            public Object Target;
            public float Time;
        }

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        private static List<GameObject> objects = new List<GameObject>();
        private static List<Component> components = new List<Component>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Invocation> invocations = new List<Invocation>();
        private static List<Pending> destroys = new List<Pending>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;
        private static string pendingScene;

        /// <summary>The fixed step of one frame, in seconds.</summary>
        public static float FixedStep = 0.02f;

        /// <summary>Exceptions thrown by scripts: the engine logs them and goes on, as the real one does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
        }

        /// <summary>Clears every object, timer and saved setting holder, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
            }
            objects = new List<GameObject>();
            components = new List<Component>();
            coroutines = new List<Coroutine>();
            invocations = new List<Invocation>();
            destroys = new List<Pending>();
            Errors.Clear();
            pendingScene = null;
            SceneManager.active = new Scene(string.Empty);
            Time.time = 0f;
            Time.timeScale = 1f;
            Time.deltaTime = FixedStep;
            FrameCount = 0;
            Physics.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Loads a scene at once (the first scene of a start, or a test's scene).</summary>
        public static void LoadScene(string name)
        {
            Action builder;
            if (!builders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in new List<GameObject>(objects))
            {
                if (!go.transform.root.gameObject.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            Physics.Reset();
            SceneManager.active = new Scene(name);
            building = true;
            try
            {
                builder();
            }
            finally
            {
                building = false;
            }
            foreach (Component c in new List<Component>(components))
            {
                Wake(c);
            }
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            FrameCount++;
            // Every frame lasts exactly FixedStep scaled by timeScale, so deltaTime never follows
            // real elapsed time as it does in Unity; at the default 0.02 and timeScale 1, ten
            // Steps bring Time.time to about 0.2.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.started)
                {
                    mb.started = true;
                    object result = Call(mb, "Start");
                    if (result is IEnumerator)
                    {
                        StartCoroutine(mb, (IEnumerator)result);
                    }
                }
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero, one or
            // several times per frame depending on how much time has passed.
            Broadcast("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            SimulateParticles();
            Resume(Coroutine.Wait.FixedUpdate);
            Broadcast("Update");
            Resume(Coroutine.Wait.Frame);
            RunInvocations();
            Broadcast("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            // PlayerPrefs.Save is called at the end of every frame, whereas Unity writes
            // preferences to disk only on an explicit Save or when the application quits.
            PlayerPrefs.Save();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Sends OnApplicationQuit and keeps the saved settings, as the engine does when it closes.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent and every object stays registered, so scripts get no
            // OnDisable or OnDestroy here, whereas Unity destroys the scene's objects after
            // OnApplicationQuit and those messages arrive too.
            foreach (Component c in new List<Component>(components))
            {
                if (c is MonoBehaviour && c.awoken && !c.destroyed)
                {
                    Call(c, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Register(Component c)
        {
            components.Add(c);
        }

        private static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }

        private static void SimulateParticles()
        {
            foreach (Component c in components.ToArray())
            {
                ParticleSystem ps = c as ParticleSystem;
                if (ps != null && !ps.destroyed && ps.gameObject.activeInHierarchy)
                {
                    ps.Simulate(Time.deltaTime);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (building || c.awoken || c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            c.awoken = true;
            PlayOnAwake(c);
            if (c is MonoBehaviour)
            {
                Call(c, "Awake");
                if (((Behaviour)c).enabled && !c.destroyed)
                {
                    Call(c, "OnEnable");
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            if (building)
            {
                return;
            }
            foreach (Component c in go.GetComponentsInChildren<Component>())
            {
                if (!c.awoken)
                {
                    Wake(c);
                }
                else if (c is MonoBehaviour && ((Behaviour)c).enabled)
                {
                    Call(c, "OnEnable");
                }
                else
                {
                    PlayOnAwake(c);
                }
            }
        }

        // A particle system set to play on awake starts each time its object becomes active.
        private static void PlayOnAwake(Component c)
        {
            ParticleSystem ps = c as ParticleSystem;
            if (ps != null && ps.playOnAwake)
            {
                ps.Play();
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
            {
                if (c is ParticleSystem)
                {
                    ((ParticleSystem)c).Stop();
                }
                if (c is MonoBehaviour && c.awoken && ((Behaviour)c).enabled)
                {
                    StopCoroutines((MonoBehaviour)c);
                    Call(c, "OnDisable");
                }
            }
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is MonoBehaviour && c.awoken)
            {
                Call(c, message, args);
            }
        }

        /// <summary>Sends a message to every active script on an object, as physics and particles do.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                // Only enabled scripts receive these messages, whereas Unity also delivers
                // OnCollision and OnTrigger messages to disabled scripts.
                if (mb != null && mb.awoken && mb.enabled && !mb.destroyed && go.activeInHierarchy)
                {
                    Call(mb, message, arg);
                }
            }
        }

        internal static object Call(Component target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        private static MethodInfo Find(Type type, string name)
        {
            MethodInfo method;
            if (methods.TryGetValue((type, name), out method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        method = m;
                        break;
                    }
                }
                if (method != null)
                {
                    break;
                }
            }
            methods[(type, name)] = method;
            return method;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new Pending { Target = obj, Time = Time.time + t });
        }

        private static void RunDestroys()
        {
            List<Pending> due = destroys.FindAll(p => p.Time <= Time.time + 0.0001f);
            destroys.RemoveAll(p => p.Time <= Time.time + 0.0001f);
            foreach (Pending p in due)
            {
                DestroyNow(p.Target);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.transform.Detach();
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                comp.gameObject.components.Remove(comp);
                DestroyComponent(comp);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "OnDisable");
                }
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
            if (mb != null)
            {
                StopCoroutines(mb);
                invocations.RemoveAll(i => i.Owner == (object)mb);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.FindAll(c => c.owner == (object)owner))
            {
                StopCoroutine(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object current = co.routine.Current;
            co.frame = FrameCount;
            co.wait = Coroutine.Wait.Frame;
            co.until = null;
            if (current is WaitForSeconds)
            {
                co.wait = Coroutine.Wait.Time;
                co.time = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is WaitForFixedUpdate)
            {
                co.wait = Coroutine.Wait.FixedUpdate;
            }
            else if (current is WaitForEndOfFrame)
            {
                co.wait = Coroutine.Wait.EndOfFrame;
            }
            else if (current is Coroutine)
            {
                co.wait = Coroutine.Wait.Other;
                co.until = (Coroutine)current;
            }
            else if (current is IEnumerator)
            {
                co.wait = Coroutine.Wait.Other;
                co.until = StartCoroutine(co.owner, (IEnumerator)current);
            }
            else if (current is WWW)
            {
                co.wait = Coroutine.Wait.Web;
                co.web = (WWW)current;
            }
        }

        private static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co))
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(co);
                    continue;
                }
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.Frame:
                        ready = phase == Coroutine.Wait.Frame && co.frame < FrameCount;
                        break;
                    case Coroutine.Wait.Time:
                        ready = phase == Coroutine.Wait.Frame && co.frame < FrameCount && Time.time >= co.time - 0.0001f;
                        break;
                    case Coroutine.Wait.Web:
                        ready = phase == Coroutine.Wait.Frame && co.frame < FrameCount && co.web.WaitDone();
                        break;
                    case Coroutine.Wait.Other:
                        ready = phase == Coroutine.Wait.Frame && co.until.done;
                        break;
                    default:
                        ready = phase == co.wait;
                        break;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invocations.Exists(i => i.Owner == (object)owner && i.Method == method);
        }

        private static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.Time > Time.time + 0.0001f || !invocations.Contains(i))
                {
                    continue;
                }
                if (i.Repeat > 0f)
                {
                    i.Time += i.Repeat;
                }
                else
                {
                    invocations.Remove(i);
                }
                if (!i.Owner.destroyed)
                {
                    Call(i.Owner, i.Method);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Time,
            FixedUpdate,
            EndOfFrame,
            Web,
            Other
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal float time;
        internal Coroutine until;
        internal WWW web;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime
        {
            // There is only a getter that reads Engine.FixedStep, so scripts cannot assign
            // fixedDeltaTime as they can in Unity; the host changes the step through
            // Engine.FixedStep instead.
            get { return Engine.FixedStep; }
        }
    }
}
