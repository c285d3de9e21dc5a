// Stands in for the Unity engine's player loop: runs [RuntimeInitializeOnLoadMethod] methods, then steps frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class FrameDriver
    {
        static readonly List<(Object obj, float at)> s_Destroy = new List<(Object, float)>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static bool s_Started;
        static List<MethodInfo> s_Before, s_After;
        static double s_NextFrameAt;

        // While set (the default), Step waits so that frames follow the wall clock at Application.targetFrameRate;
        // cleared, frames run back to back (game time then runs ahead of the wall clock).
        public static bool PaceRealTime { get; set; } = true;

        // Set with PaceRealTime, only frames run while a web transfer is under way follow the wall clock; the
        // others run back to back, as nothing off the frame thread is awaited then (a test run's fast-forward),
        // and the real time the game reads (Time.realtimeSinceStartup) moves on by the wait they skipped.
        public static bool PaceOnlyWhileTransferring { get; set; }
        static double s_Skipped;

        public static bool QuitRequested { get; internal set; }

        internal static double RealSeconds => s_Clock.Elapsed.TotalSeconds + s_Skipped;

        // Runs the [RuntimeInitializeOnLoadMethod] methods of every loaded script assembly (one that references
        // UnityEngine; the others, a test host's among them, are not looked into), BeforeSceneLoad first, once
        // per start of the player (again after Reset, as on entering play mode again); the first Step starts it.
        public static void Start()
        {
            if (s_Started) return;
            s_Started = true;
            if (s_Before == null) Find();
            foreach (var m in s_Before) Run(m);
            foreach (var m in s_After) Run(m);
        }

        static void Find()
        {
            var before = new List<MethodInfo>();
            var after = new List<MethodInfo>();
            foreach (var asm in LoadedWithReferences())
            {
                if (Array.TrueForAll(asm.GetReferencedAssemblies(), r => r.Name != "UnityEngine")) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                    if (!t.ContainsGenericParameters)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a == null) continue;
                        (a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(m);
                    }
            }
            s_Before = before;
            s_After = after;
        }

        // The loaded assemblies and, as the engine loads every script assembly at start, those they reference.
        static List<Assembly> LoadedWithReferences()
        {
            var all = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var names = new HashSet<string>();
            foreach (var a in all) names.Add(a.GetName().Name);
            for (int i = 0; i < all.Count; i++)
                foreach (var r in all[i].GetReferencedAssemblies())
                {
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || !names.Add(r.Name)) continue;
                    try { all.Add(Assembly.Load(r)); } catch (System.IO.IOException) { } catch (BadImageFormatException) { }
                }
            return all;
        }

        static void Run(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // Steps one frame: Start, Update, Invoke, coroutines, LateUpdate, destroys, end-of-frame coroutines.
        public static void Step()
        {
            Start();
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            if (PaceRealTime)
            {
                double now = RealSeconds;
                if (s_NextFrameAt > now)
                {
                    if (!PaceOnlyWhileTransferring || Networking.HttpTransfer.Running) Thread.Sleep(TimeSpan.FromSeconds(s_NextFrameAt - now));
                    else s_Skipped += s_NextFrameAt - now;
                }
                s_NextFrameAt = Math.Max(s_NextFrameAt, now) + dt;
            }
            Time.Advance(dt);
            SceneManagement.SceneManager.RunPending();
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Invoker.Run();
            Coroutine.Resume(false);
            Lifecycle.Broadcast("LateUpdate");
            RunDestroys();
            Coroutine.Resume(true);
            Input.EndFrame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // Steps frames until done() is true or maxFrames have run; tells whether done() came true.
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        // Steps frames until Application.Quit is called.
        public static void Run()
        {
            while (!QuitRequested) Step();
        }

        // Steps frames for the given seconds of game time, or until Application.Quit is called.
        public static void RunFor(float seconds)
        {
            float end = Time.time + seconds;
            while (!QuitRequested && Time.time < end) Step();
        }

        // Destroys every GameObject (kept ones too) and drops pending destroys, invokes, scene loads, web transfers,
        // the objects the host provided as resources or in bundles and input, puts back the frame rate and time scale: the state of a player just started, whose
        // [RuntimeInitializeOnLoadMethod] methods run again at the next Start. Time goes on.
        public static void Reset()
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (go.transform.parent == null) Object.DestroyImmediate(go);
            s_Destroy.Clear();
            Coroutine.StopWhere(c => true);
            Invoker.Cancel(null, null);
            SceneManagement.SceneManager.ClearPending();
            Input.SetTouches();
            Input.SetAcceleration();
            Input.EndFrame();
            Networking.HttpTransfer.AbortAll();
            Resources.ClearProvided();
            AssetBundle.ClearProvided();
            Application.targetFrameRate = -1;
            Time.timeScale = 1f;
            QuitRequested = false;
            s_Started = false;
        }

        // Takes the device's current activity through its pause or resume steps, then tells every behaviour that
        // the application was paused or resumed (OnApplicationPause, OnApplicationFocus).
        public static void Pause(bool paused)
        {
            if (paused) AndroidActivity.current.Pause();
            else { AndroidActivity.current.Resume(); AndroidActivity.current.PostResume(); }
            Lifecycle.BroadcastArg("OnApplicationPause", paused);
            Lifecycle.BroadcastArg("OnApplicationFocus", !paused);
        }

        internal static void ScheduleDestroy(Object obj, float at) => s_Destroy.Add((obj, at));

        static void RunDestroys()
        {
            var due = s_Destroy.FindAll(d => d.at <= Time.time);
            s_Destroy.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.obj);
        }

        internal static void Quit()
        {
            Lifecycle.BroadcastArg("OnApplicationQuit", null);
            QuitRequested = true;
        }
    }
}
