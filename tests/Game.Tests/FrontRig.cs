using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Scene set-up for the battle front, free battle and mode select tests: the managers the first
    // scene would hold (MenuRig's MenuManager, system views and log view), the game server on 127.0.0.1,
    // and menus given bare serialized objects as an unconfigured prefab would.
    static class FrontRig
    {
        public static LocalGameServer Server { get; private set; }
        public static Func<LocalGameServer.Call, object> Answer = c => null;

        public static void Start(Func<LocalGameServer.Call, object> answer)
        {
            Answer = answer;
            Server = new LocalGameServer(c => Answer(c));
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "front-tests");
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            MenuRig.Reset();
            FrameDriver.Start();
            System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "lang.txt"), "Popup_Yes=Yes\n");
            TextGetter.Initialize(System.IO.Path.Combine(dir, "lang.txt"), null);
            var sys = new GameObject("System");
            sys.AddComponent<SceneControlManager>();
            sys.AddComponent<TutorialController>();
            var pm = sys.AddComponent<PlayerManager>();
            pm.SwitchSaveData();
            pm.SetApiToken("token");
            pm.SetMyData(42UL);
            Program.SystemViews();
            MenuRig.Menu();
            Program.LogView();
            MenuRig.Set(SingletonMonoBehaviour<SceneControlManager>.Instance, "mCurrentScene", Build<BattleFrontScene>("Scene"));
            sys.AddComponent<LineConnectManager>().Initialize();
            MenuRig.SdkStarted();
        }

        // Adds a component of the type to the object and gives its unset serialized engine fields bare
        // objects (lists and arrays empty, as the engine never leaves them null).
        public static Component Build(GameObject go, Type type)
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            var c = go.AddComponent(type);
            Fill(c);
            go.SetActive(active);
            return c;
        }

        // Taps the positive button of the open alert; false when none is open.
        public static bool PressAlert()
        {
            var alert = (AlertDialog)Object.FindObjectOfType(typeof(AlertDialog));
            if (alert == null) return false;
            alert.GetButtonObject(AlertDialog.eButton.Positive).GetComponent<Button>().onClick.Invoke();
            return true;
        }

        // A popup view's prefab under the path MenuManager loads it from.
        public static void ProvideView<T>() where T : BasePopupView
        {
            Resources.Provide("Common/Popup/View/" + typeof(T).Name, Build(new GameObject(typeof(T).Name), typeof(T)));
        }

        public static T Build<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            Fill(c);
            return c;
        }

        static void Fill(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (typeof(Component).IsAssignableFrom(ft) && ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine") && !ft.IsAbstract)
                        f.SetValue(c, Child(c, f.Name).AddComponent(ft));
                }
        }

        static GameObject Child(Component c, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(c.transform, false);
            return go;
        }

        public static List<LocalGameServer.Call> Calls
        {
            get { lock (Server.Calls) return new List<LocalGameServer.Call>(Server.Calls); }
        }

        // Ends a test: the engine's objects, the web request queues and the folder go, the server closes.
        public static void Finish()
        {
            MenuRig.Reset();
            Server.Dispose();
            System.IO.Directory.Delete(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "front-tests"), true);
        }

        public static bool WaitFor(Func<bool> done) => FrameDriver.RunUntil(done, 300);
    }
}
