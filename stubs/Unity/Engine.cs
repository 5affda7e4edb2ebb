// Stand-in for the Unity engine's player loop: the frame (Start, Update, coroutines, LateUpdate),
// coroutines with Unity's rules, and Time, Screen, Application, Debug and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // Not a Unity API: the engine's own part, which the host and the tests drive.
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        public static int frameCount { get; private set; }

        // Forgets the scene, the coroutines, the clock, the input and the log: a fresh start.
        public static void Reset()
        {
            roots.Clear();
            coroutines.Clear();
            frameCount = 0;
            Time.time = 0;
            Input.Reset();
            Application.quitRequested = false;
            SimpleFileBrowser.FileBrowser.Reset();
            Debug.exceptions.Clear();
        }

        // The objects of the scene, in the order they were made.
        public static GameObject[] Roots()
        {
            return roots.ToArray();
        }

        // One frame: Start where due, then Update, then the coroutines, then LateUpdate.
        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // Awake, OnEnable and OnDisable are never called in this stub; Unity calls Awake
                // and OnEnable before Start, and OnDisable when a behaviour is disabled or its
                // object deactivated.
                if (behaviour.started || !Runs(behaviour)) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour)) Call(behaviour, "Update");
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Due()) Advance(co);
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour)) Call(behaviour, "LateUpdate");
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray())
            {
                result.AddRange(root.AllComponents<MonoBehaviour>(true));
            }
            return result;
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = null;
            for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
            {
                info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (info == null) return;
            try
            {
                info.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == owner) Finish(co);
            }
        }

        // Runs the coroutine up to its next wait: a yielded IEnumerator runs nested at once and the
        // caller goes on when it ends; a yielded Coroutine is waited for; null waits a frame.
        private static void Advance(Coroutine co)
        {
            co.waitFrame = -1;
            co.waitUntil = -1;
            co.waitFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other)
                {
                    if (other.done) continue;
                    co.waitFor = other;
                    return;
                }
                if (yielded is WaitForSeconds wait)
                {
                    co.waitUntil = Time.time + wait.seconds;
                    return;
                }
                co.waitFrame = frameCount + 1;
                return;
            }
            Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (waiting.waitFor == co && !waiting.done) Advance(waiting);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitFrame;
        internal float waitUntil;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Due()
        {
            if (waitFor != null) return waitFor.done;
            if (waitUntil >= 0) return Time.time >= waitUntil - 1e-4f;
            return Engine.frameCount >= waitFrame;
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

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            // Fixed at one sixtieth of a second in this stub; Unity reports the measured length of
            // the last frame.
            get { return 1f / 60f; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, which reports the real screen or
        /// window size.
        /// </summary>
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class Application
    {
        /// <summary>
        /// Both paths are settable in this stub; in Unity they are read-only and chosen by the
        /// platform.
        /// </summary>
        public static string persistentDataPath { get; set; }
        public static string temporaryCachePath { get; set; }

        // Not a Unity API: set by Quit, read by the loop that runs the frames.
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            // Only sets the flag here; Unity closes the running player.
            quitRequested = true;
        }
    }

    public static class Debug
    {
        // Not a Unity API: where the log goes, and the exceptions logged since the last Engine.Reset.
        public static TextWriter log = Console.Error;
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void Log(object message)
        {
            log.WriteLine(message);
        }

        public static void LogError(object message)
        {
            log.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            exceptions.Add(exception);
            log.WriteLine(exception);
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist in this stub; Unity's KeyCode has many more, and gives these the
        /// same values.
        /// </summary>
        None = 0,
        Backspace = 8,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> downFrames = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> upFrames = new Dictionary<KeyCode, int>();
        private static int mouseUpFrame = -1;

        /// <summary>
        /// Settable in this stub; Unity's mousePosition is read-only and follows the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        internal static void Reset()
        {
            downFrames.Clear();
            upFrames.Clear();
            mouseUpFrame = -1;
            mousePosition = Vector3.zero;
        }

        // Not a Unity API: the key goes down in the next frame and up in the one after.
        public static void PressKey(KeyCode key)
        {
            downFrames[key] = Engine.frameCount + 1;
            upFrames[key] = Engine.frameCount + 2;
        }

        // Not a Unity API: the mouse button is released in the next frame.
        public static void ReleaseMouse()
        {
            mouseUpFrame = Engine.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downFrames.TryGetValue(key, out int frame) && frame == Engine.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upFrames.TryGetValue(key, out int frame) && frame == Engine.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            // Only button 0 ever reports a release here; Unity also reports the right and middle
            // buttons.
            return button == 0 && mouseUpFrame == Engine.frameCount;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
