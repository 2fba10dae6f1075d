// Stand-in for the Unity player loop: the one scene's objects, the messages sent by reflection
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// destruction at the end of the frame and scene loading. Driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        private static readonly List<GameObject> all = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static float fixedAccumulator;
        internal static string pendingScene;

        public static IEnumerable<GameObject> Objects()
        {
            return all.Where(go => go.InScene).ToList();
        }

        public static void Register(GameObject go)
        {
            foreach (GameObject each in Tree(go))
            {
                all.Add(each);
            }
            if (go.InScene && go.activeInHierarchy)
            {
                Activate(go);
            }
        }

        private static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (GameObject each in Tree(child.gameObject))
                {
                    yield return each;
                }
            }
        }

        public static void Reparented(GameObject go, bool wasInScene, bool wasActive)
        {
            bool active = go.InScene && go.activeInHierarchy;
            bool before = wasInScene && wasActive;
            if (!before && active)
            {
                Activate(go);
            }
            else if (before && !active)
            {
                Deactivate(go);
            }
        }

        #region Messages

        public static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            (Type, string, int) key = (type, name, parameters);
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                }
                messages[key] = found;
            }
            return found;
        }

        public static void Send(Component component, string message, params object[] args)
        {
            if (!(component is MonoBehaviour mono))
            {
                return;
            }
            MethodInfo method = FindMessage(component.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(component, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mono, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every enabled script on the object, as physics messages are.</summary>
        public static void SendToObject(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                // Disabled scripts are skipped here, while Unity sends collision and trigger
                // messages to disabled MonoBehaviours too.
                if (c is Behaviour b && b.enabled && !c.destroyed)
                {
                    Send(c, message, arg);
                }
            }
        }

        public static void Awaken(Component component)
        {
            if (component.awoken)
            {
                if (component is Behaviour on && on.enabled)
                {
                    Send(component, "OnEnable");
                }
                return;
            }
            component.awoken = true;
            Send(component, "Awake");
            if (component is Behaviour b && b.enabled && !component.destroyed && component.gameObject.activeInHierarchy)
            {
                Send(component, "OnEnable");
            }
        }

        public static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                if (!c.destroyed && go.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
            foreach (Transform child in go.transform)
            {
                Activate(child.gameObject);
            }
        }

        public static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && b.enabled && c.awoken)
                {
                    Send(c, "OnDisable");
                }
                if (c is MonoBehaviour mono)
                {
                    StopCoroutines(mono, null);
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return Objects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToList())
                .ToList();
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour mono in Live())
            {
                if (mono.enabled && mono.awoken && mono.started && !mono.destroyed && mono.gameObject.activeInHierarchy)
                {
                    Send(mono, message);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mono in Live())
            {
                if (mono.enabled && mono.awoken && !mono.started && !mono.destroyed && mono.gameObject.activeInHierarchy)
                {
                    mono.started = true;
                    Send(mono, "Start");
                }
            }
        }

        #endregion

        #region Frames

        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            if (Time.fixedDeltaTime <= 0f || Time.timeScale <= 0f)
            {
                fixedAccumulator = 0f;
            }
            int steps = 0;
            // Fixed steps are capped at 50 per frame, and the remainder stays in the accumulator
            // for later frames. Unity instead limits each frame's deltaTime to
            // Time.maximumDeltaTime, which Frame never applies.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime && steps++ < 50)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                // Only deltaTime switches to fixedDeltaTime here, so Time.time keeps the frame's
                // value during FixedUpdate, while in Unity Time.time read inside FixedUpdate
                // returns Time.fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics2D.StayAll();
                Resume(Coroutine.Wait.FixedUpdate);
                Time.deltaTime = frameDelta;
            }

            SendAll("Update");
            Resume(Coroutine.Wait.Frame);
            Resume(Coroutine.Wait.Seconds);
            Resume(Coroutine.Wait.Realtime);
            Resume(Coroutine.Wait.Routine);
            SendAll("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            Input.EndFrame();

            foreach (Object obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManager.Activate(scene);
            }
        }

        public static void QueueDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        public static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.InScene && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                foreach (GameObject each in Tree(go).ToList())
                {
                    foreach (Component c in each.components.ToList())
                    {
                        if (c.awoken)
                        {
                            Send(c, "OnDestroy");
                        }
                        c.destroyed = true;
                    }
                    each.destroyed = true;
                    all.Remove(each);
                }
                go.transform.SetParentRaw(null);
                Physics2D.Forget(go);
            }
            else if (obj is Component c)
            {
                GameObject owner = c.gameObject;
                if (c is Behaviour b && b.enabled && c.awoken && owner.activeInHierarchy)
                {
                    Send(c, "OnDisable");
                }
                if (c is MonoBehaviour mono)
                {
                    StopCoroutines(mono, null);
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.destroyed = true;
                owner?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Destroys every object, kept ones too: a fresh start of the player.</summary>
        public static void Clear()
        {
            foreach (GameObject go in all.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            all.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            fixedAccumulator = 0f;
            pendingScene = null;
        }

        public static void UnloadScene()
        {
            foreach (GameObject go in Objects().Where(g => g.transform.parent == null && !g.keptOnLoad).ToList())
            {
                DestroyNow(go);
            }
        }

        #endregion

        #region Coroutines

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public static void StopCoroutines(MonoBehaviour owner, Coroutine only)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && (only == null || c == only)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void Resume(Coroutine.Wait kind)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.wait != kind || c.frame == Time.frameCount && kind == Coroutine.Wait.Frame)
                {
                    continue;
                }
                bool ready = kind == Coroutine.Wait.Seconds ? Time.time >= c.resumeAt
                    : kind == Coroutine.Wait.Realtime ? Time.unscaledTime >= c.resumeAt
                    : kind == Coroutine.Wait.Routine ? c.waitingFor.done
                    : true;
                if (ready)
                {
                    Step(c);
                }
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                c.frame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds seconds:
                        c.wait = Coroutine.Wait.Seconds;
                        c.resumeAt = Time.time + seconds.seconds;
                        return;
                    case WaitForSecondsRealtime realtime:
                        c.wait = Coroutine.Wait.Realtime;
                        c.resumeAt = Time.unscaledTime + realtime.waitTime;
                        return;
                    case WaitForFixedUpdate _:
                        c.wait = Coroutine.Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        c.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        c.wait = Coroutine.Wait.Routine;
                        c.waitingFor = other;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.wait = Coroutine.Wait.Frame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        #endregion
    }
}
