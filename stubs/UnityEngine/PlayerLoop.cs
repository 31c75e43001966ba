// Stand-in for the game engine: the player loop that the host calls each frame, time, keyboard input,
// the log and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int frame;

        // One frame: Awake and OnEnable for every new object before any Start; Start before a behaviour's
        // first Update; the fixed steps, each FixedUpdate followed by the physics step; Update; coroutines; OnGUI.
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.now += deltaTime;
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var component in go.components.ToArray())
                        if (!component.awake) component.OnActive();
            Call("Start");
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = deltaTime;
            Call("Start");
            Call("Update");
            foreach (var co in coroutines.ToArray())
                if (co.frame < frame && Time.now >= co.resumeAt && coroutines.Remove(co))
                    Resume(co);
            GUILayout.labels.Clear();
            Call("OnGUI");
            objects.RemoveAll(o => o.gone);
        }

        static void Call(string message)
        {
            foreach (var go in objects.ToArray())
                foreach (var component in go.components.ToArray())
                {
                    if (component is not MonoBehaviour script || !script.enabled || !script.awake || !go.activeInHierarchy) continue;
                    if (message == "Start")
                    {
                        if (script.started) continue;
                        script.started = true;
                    }
                    else if (!script.started) continue;
                    script.Send(message);
                }
        }

        internal static void Resume(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            co.frame = frame;
            co.resumeAt = Time.now + (co.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            coroutines.Add(co);
        }

        internal static void StopInactiveCoroutines() => coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);

        // A new scene: no objects, time at zero, the seed and the devices as at the start.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            frame = 0;
            Time.now = Time.fixedNow = 0;
            Time.deltaTime = 0;
            Input.SetKeys();
            Input.SetKeys(); // none held now or before
            GUILayout.labels.Clear();
            Physics.touching.Clear();
            Random.InitState(1);
            XR.XRSettings.enabled = false;
            XR.XRSettings.loadedDeviceName = "";
            XR.Management.XRGeneralSettings.Instance.Manager.subsystemsRunning = false;
            Application.quitRequested = false;
        }
    }

    public static class Time
    {
        internal static double now, fixedNow;
        public static float time => (float)now;
        // The frame's time, and the fixed step inside FixedUpdate.
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
    }

    // The keys held in the current frame, set by the host each frame; buttons and axes are read
    // from the project's input settings, ProjectSettings/InputManager.txt.
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static Dictionary<string, (string[] positive, string[] negative)> axes;

        public static void SetKeys(params string[] keys)
        {
            before = held;
            held = new HashSet<string>(keys);
        }

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyUp(string name) => before.Contains(name) && !held.Contains(name);
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));
        public static bool GetButton(string name) => Axis(name).positive.Any(GetKey);
        public static bool GetButtonDown(string name) => Axis(name).positive.Any(k => held.Contains(k) && !before.Contains(k));

        public static float GetAxisRaw(string name)
        {
            var axis = Axis(name);
            return (axis.positive.Any(GetKey) ? 1f : 0f) - (axis.negative.Any(GetKey) ? 1f : 0f);
        }

        // Keys and buttons give no analogue values, so the axis is the raw one.
        public static float GetAxis(string name) => GetAxisRaw(name);

        static string Name(KeyCode key) => key.ToString().ToLowerInvariant();

        static (string[] positive, string[] negative) Axis(string name)
        {
            axes ??= Load(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.txt"));
            return axes.TryGetValue(name, out var axis) ? axis : throw new ArgumentException($"Input Axis {name} is not setup.");
        }

        // Each line: name = positive keys [/ negative keys], keys separated by commas; # starts a comment.
        static Dictionary<string, (string[], string[])> Load(string path) =>
            File.ReadLines(path)
                .Where(line => line.Contains('=') && !line.TrimStart().StartsWith('#'))
                .Select(line => line.Split('=', 2))
                .ToDictionary(p => p[0].Trim(), p =>
                {
                    var sides = p[1].Split('/');
                    return (Keys(sides[0]), sides.Length > 1 ? Keys(sides[1]) : Array.Empty<string>());
                });

        static string[] Keys(string list) => list.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // Read by the host, which ends the run.
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }
}
