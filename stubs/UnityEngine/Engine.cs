// Stand-in for Unity's player loop: the host program and the tests call Engine.Frame() to run a
// frame (Start/Update of active behaviours, then coroutines). Time moves a fixed step a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            foreach (var go in GameObject.scene.ToArray())
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!b.destroyed && b.isActiveAndEnabled)
                    {
                        if (!b.started)
                        {
                            b.started = true;
                            Call(b, "Start");
                        }
                        Call(b, "Update");
                    }
                }
            }
            foreach (var co in coroutines.ToArray())
            {
                co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            Input.pressed.Clear();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Forgets every object and coroutine, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.scene.ToArray())
            {
                go.DestroyTree();
            }
            coroutines.Clear();
            Resources.cache.Clear();
            Input.pressed.Clear();
        }

        internal static void Call(object target, string name)
        {
            string key = target.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m != null)
            {
                try
                {
                    m.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    // The script's exception leaves Frame here and skips the rest of that frame,
                    // whereas Unity logs it and goes on with the other scripts.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static int frameCount;
        /// <summary>
        /// Always one fixed step of 1/30 s here, whereas Unity reports the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// Always 0 here, whereas Unity reports the touches currently on the screen.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary>Host side: the key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting { get { return false; } }
    }

    public class WaitForSeconds : YieldInstruction
    {
        private float until;

        public WaitForSeconds(float seconds)
        {
            // The end time is fixed when the object is built, so a WaitForSeconds that is kept and
            // yielded again waits no longer. Unity starts the wait each time it is yielded.
            until = Time.time + seconds;
        }

        internal override bool keepWaiting { get { return Time.time < until - 0.0001f; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        internal override bool keepWaiting { get { return !isDone; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        private int lastFrame = -1;
        private Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal override bool keepWaiting { get { return !done; } }

        internal void Step()
        {
            if (done || lastFrame == Time.frameCount)
            {
                return;
            }
            lastFrame = Time.frameCount;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }
            var wait = waitingOn as YieldInstruction;
            if (wait != null && wait.keepWaiting)
            {
                return;
            }
            waitingOn = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)top.Current);
                    continue;
                }
                waitingOn = top.Current;
                return;
            }
            done = true;
        }
    }
}
