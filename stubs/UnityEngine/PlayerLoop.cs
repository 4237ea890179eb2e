// Stand-in for Unity's player loop, Time and Input: the host (the example) starts the behaviours,
// plays frames, presses the mouse and quits. Coroutines, Invoke and the Java side's messages run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class Routine { public IEnumerator body; public int frame; public double time; public bool endOfFrame; }
        class Invocation { public MonoBehaviour target; public string method; public double due; public float repeat; }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(int frame, string method, string arg)> messages = new List<(int, string, string)>();
        static int frame;
        static double now;
        static bool frameEnded;

        /// <summary>Forgets the scene, the clock, the mouse and the loaded prefs, for a new start.</summary>
        public static void Clear()
        {
            behaviours.Clear(); bodies.Clear(); routines.Clear(); invocations.Clear(); messages.Clear();
            frame = 0; now = 0; frameEnded = false;
            Input.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Add(Component component)
        {
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
            if (component is Rigidbody2D body) bodies.Add(body);
        }

        /// <summary>Awake, then Start, on each behaviour, as Unity does when the scene loads.</summary>
        public static void Start()
        {
            // Every behaviour gets Awake and Start here, even on an inactive object, and only at
            // this call; Unity skips inactive objects until they are activated and also calls
            // these for components added later.
            foreach (var b in behaviours.ToList()) Call(b, "Awake", false);
            foreach (var b in behaviours.ToList()) Call(b, "Start", false);
            frameEnded = true;
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            frameEnded = false;
            Time.deltaTime = deltaTime;
            now += deltaTime;

            // One physics step per frame, with the frame's deltaTime and before Update; Unity
            // steps physics at a fixed timestep, which may run zero or several times in a frame.
            foreach (var body in bodies) body.Step(deltaTime);
            foreach (var b in behaviours.ToList())
                if (b.gameObject.activeInHierarchy) Call(b, "Update", false);

            foreach (var due in invocations.Where(i => i.due <= now).OrderBy(i => i.due).ToList())
            {
                if (due.repeat < 0) invocations.Remove(due); else due.due += due.repeat;
                Call(due.target, due.method);
            }

            // Coroutines go on while their object is inactive; Unity stops them when the object is
            // deactivated.
            foreach (var r in routines.Where(r => !r.endOfFrame && r.frame <= frame && r.time <= now).ToList())
                if (routines.Contains(r)) Step(r);
            foreach (var r in routines.Where(r => r.endOfFrame && r.frame <= frame).ToList())
                if (routines.Contains(r)) Step(r);
            frameEnded = true;

            foreach (var m in messages.Where(m => m.frame < frame).ToList())
            {
                messages.Remove(m);
                // Each behaviour with a public method of that name taking one string gets the
                // message; in Unity, UnitySendMessage names the one GameObject that receives it.
                foreach (var b in behaviours.ToList())
                    b.GetType().GetMethod(m.method, new[] { typeof(string) })?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, new object[] { m.arg }, null);
            }
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (var b in behaviours.ToList()) Call(b, "OnApplicationQuit", false);
        }

        public static void MouseDown(Vector3 position) => Input.Change(true, position);
        public static void MouseUp(Vector3 position) => Input.Change(false, position);

        internal static object Call(MonoBehaviour target, string method, bool required = true)
        {
            var found = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (found == null && required) throw new MissingMethodException(target.GetType().Name, method);
            return found?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Schedule(MonoBehaviour target, string method, float time, float repeat) =>
            invocations.Add(new Invocation { target = target, method = method, due = now + time, repeat = repeat });

        // A coroutine runs to its first yield at once.
        internal static void Run(IEnumerator body)
        {
            var routine = new Routine { body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void Stop(IEnumerator body) => routines.RemoveAll(r => r.body == body);

        static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.frame = r.endOfFrame && !frameEnded ? frame : frame + 1;
            r.time = r.body.Current is WaitForSeconds wait ? now + wait.seconds : 0;
        }

        // What the Java side sends with UnitySendMessage reaches the behaviours on the next frame.
        internal static void SendLater(string method, string arg) => messages.Add((frame, method, arg));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition { get; private set; }

        // Down and up are true for the one frame of the change, the button while held.
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Change(bool pressed, Vector3 position)
        {
            mousePosition = position;
            held = pressed;
            if (pressed) down = true; else up = true;
        }
        internal static void EndFrame() => down = up = false;
        internal static void Reset() { held = down = up = false; mousePosition = default; }
    }
}
