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
    // scene would hold, the game server on 127.0.0.1, and menus given bare serialized objects as
    // an unconfigured prefab would.
    static class FrontRig
    {
        static LocalGameServer s_Server;
        static string s_Url;
        public static Func<LocalGameServer.Call, object> Answer = c => null;

        // One server for all these tests: the calls keep their URL in static fields once built.
        public static LocalGameServer Server
        {
            get
            {
                if (s_Server == null)
                {
                    s_Server = new LocalGameServer(c => Answer(c));
                    s_Url = Environment.GetEnvironmentVariable("TRIDENT_GAME_SERVER_URL");
                }
                return s_Server;
            }
        }

        public static void Start(Func<LocalGameServer.Call, object> answer)
        {
            Answer = answer;
            lock (Server.Calls) Server.Calls.Clear();
            Server.Code = 0;
            Environment.SetEnvironmentVariable("TRIDENT_GAME_SERVER_URL", s_Url);
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "front-tests");
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            FrameDriver.Reset();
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
            MakeMenuManager();
            var log = Build<DebugLogView>("DebugLogView");
            Set(log, "m_ListView", Build(new GameObject("ListView"), typeof(ListView)));
            log.gameObject.SetActive(true);
            Set(SingletonMonoBehaviour<SceneControlManager>.Instance, "mCurrentScene", Build<BattleFrontScene>("Scene"));
            sys.AddComponent<LineConnectManager>().Initialize();
            FrameDriver.RunUntil(() => !string.IsNullOrEmpty(LineConnectManager.GameServerUrl()), 300);
        }

        static void MakeMenuManager()
        {
            foreach (var name in new[] { "TapGuard", "FadeView", "Tips" })
            {
                var type = name == "Tips" ? typeof(TipsPopup) : Type.GetType(name + ", Trident");
                Resources.Provide("Common/Popup/" + name, Build(new GameObject(name), type));
            }
            ProvideAlert();
            Resources.Provide("Common/Popup/Popup", Build(new GameObject("Popup"), typeof(Popup)));
            var go = new GameObject("MenuManager");
            go.SetActive(false);
            var mm = go.AddComponent<MenuManager>();
            var roots = new List<Transform>();
            for (int i = 0; i < 4; i++) roots.Add(new GameObject("Root" + i).AddComponent<RectTransform>());
            Set(mm, "m_RootList", roots);
            Set(mm, "m_RootGraphicRaycasterList", roots.ConvertAll(r => r.gameObject.AddComponent<GraphicRaycaster>()).ToArray());
            Fill(mm);
            go.SetActive(true);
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

        // The alert prefab: three buttons (negative, neutral, positive) with their labels, a tap guard image.
        static void ProvideAlert()
        {
            var go = new GameObject("AlertDialog");
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            var alert = go.AddComponent<AlertDialog>();
            Fill(alert);
            var buttons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                buttons[i] = new GameObject("Button" + i).AddComponent<Button>();
                buttons[i].transform.SetParent(go.transform, false);
                new GameObject("Text").AddComponent<Text>().transform.SetParent(buttons[i].transform, false);
            }
            Set(alert, "m_Buttons", buttons);
            ((GameObject)Get(alert, "tapGuard")).AddComponent<Image>();
            Resources.Provide("Common/Popup/AlertDialog", alert);
            go.SetActive(true);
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

        public static void Set(object o, string field, object value)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(o, value); return; }
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }

        public static object Get(object o, string field)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }

        public static List<LocalGameServer.Call> Calls
        {
            get { lock (Server.Calls) return new List<LocalGameServer.Call>(Server.Calls); }
        }

        // Ends a test: the engine's objects go, and so do the web request queues a callback that threw
        // left behind (a coroutine that throws never reaches its Dequeue), so no later test counts them.
        public static void Finish()
        {
            FrameDriver.Reset();
            ((List<Server>)typeof(Server).GetField("sServerList", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            typeof(Server).GetField("sInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        public static bool WaitFor(Func<bool> done) => FrameDriver.RunUntil(done, 300);
    }
}
