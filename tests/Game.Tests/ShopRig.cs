using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    // What the first scene and the menu prefabs hold for the shop, bar and unit jobs: the managers
    // (MenuManager with bare engine objects in its serialized fields, the system views and the alert
    // under their resource paths), the SDK started by LineConnectManager, a signed-in user 42, and the
    // game server on this machine.
    static class ShopRig
    {
        public static LocalGameServer Boot(Func<LocalGameServer.Call, object> answer)
        {
            string dir = Path.Combine(Path.GetTempPath(), "menurig-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            var server = new LocalGameServer(answer);
            // a text file with no texts, written as the game writes its files: every text reads empty
            FileManager.Write(Path.Combine(dir, "text.txt"), w => w.Write("#\n"));
            TextGetter.Initialize(Path.Combine(dir, "text.txt"), ok => { });
            foreach (var view in new (string, Type)[] { ("TapGuard", typeof(TapGuard)), ("Tips", typeof(TipsPopup)), ("FadeView", typeof(FadeView)) })
            {
                var prefab = new GameObject(view.Item1);
                prefab.SetActive(false);
                Resources.Provide("Common/Popup/" + view.Item1, Fill(prefab.AddComponent(view.Item2)));
                prefab.SetActive(true);   // an asset: active as saved, woken only in its copies
            }
            var alert = new GameObject("AlertDialog");
            alert.AddComponent<RectTransform>();
            Resources.Provide("Common/Popup/AlertDialog", Fill(alert.AddComponent<AlertDialog>()));
            Make<MenuManager>();
            var go = new GameObject("managers");
            go.AddComponent<LineConnectManager>();
            go.AddComponent<PlayerManager>();
            Make<DebugLogView>();
            FrameDriver.Step(3);
            PlayerManager.Instance.SetMyData(42);
            return server;
        }

        // A component as a loaded scene gives it: serialized fields set before Awake.
        public static T Make<T>(Action<T> before = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.AddComponent<RectTransform>();
            go.SetActive(false);
            T c = (T)Fill(go.AddComponent<T>());
            before?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        // A list part of a menu: its ListView inside a scroll view, the rest bare.
        public static T ListPart<T>() where T : BaseListComponent => Make<T>(c =>
        {
            var list = new GameObject("List", typeof(RectTransform));
            list.transform.SetParent(new GameObject("Scroll", typeof(RectTransform), typeof(ScrollRect)).transform, false);
            list.SetActive(false);
            ListView view = (ListView)Fill(list.AddComponent<ListView>());
            list.SetActive(true);
            typeof(BaseListComponent).GetField("m_ListView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, view);
        });

        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        // Engine-typed fields (GameObject, Text, Image, Button, Transform, ... and lists of them) get bare objects.
        static Component Fill(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null && !(f.GetValue(c) is IList held && held.Count == 0)) continue;
                    bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : list ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    if (e != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(e) && e.Assembly == typeof(GameObject).Assembly)) continue;
                    if (f.FieldType.IsArray) { Array a = Array.CreateInstance(e, 4); for (int i = 0; i < 4; i++) a.SetValue(Bare(e, c), i); f.SetValue(c, a); }
                    else if (list) { var l = (IList)Activator.CreateInstance(f.FieldType); for (int i = 0; i < 4; i++) l.Add(Bare(e, c)); f.SetValue(c, l); }
                    else f.SetValue(c, Bare(e, c));
                }
            return c;
        }

        static object Bare(Type e, Component owner)
        {
            var go = new GameObject(e.Name);
            go.transform.SetParent(owner.transform, false);
            if (e == typeof(GameObject)) { go.AddComponent<Image>(); return go; }
            if (e == typeof(Transform) || e == typeof(RectTransform)) return go.AddComponent<RectTransform>();
            if (e == typeof(Button)) new GameObject("Text").AddComponent<Text>().transform.SetParent(go.transform, false);
            return go.AddComponent(e);
        }

        // The player presses the positive button of every open alert.
        public static int PressOk()
        {
            int n = 0;
            foreach (AlertDialog a in UnityEngine.Object.FindObjectsOfType(typeof(AlertDialog)))
            {
                ((Button[])typeof(AlertDialog).GetField("m_Buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a))[(int)AlertDialog.eButton.Positive].onClick.Invoke();
                n++;
            }
            FrameDriver.Step(10);
            return n;
        }

        public static bool TapGuardOpen()
        {
            foreach (TapGuard t in UnityEngine.Object.FindObjectsOfType(typeof(TapGuard))) if (t.isOpen) return true;
            return false;
        }

        public static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        public static List<LocalGameServer.Call> Wait(LocalGameServer server, int calls, Func<bool> handled = null)
        {
            FrameDriver.RunUntil(() => server.Calls.Count >= calls && (handled == null || handled()), 300);
            FrameDriver.Step(5);
            lock (server.Calls) return new List<LocalGameServer.Call>(server.Calls);
        }
    }
}
