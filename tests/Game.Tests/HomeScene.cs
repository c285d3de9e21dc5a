using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    // What the main scene would hold for the home jobs (presents, missions, news, profile, settings, web view):
    // the managers TorokkoManager adds, MenuManager with its four root canvases and the tap guard, and a
    // logged-in player. Built before Awake as a loaded scene would be.
    static class HomeScene
    {
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };

        public static string Build(ulong userId, string texts = "")
        {
            string dir = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid().ToString("N"));
            foreach (string s in Folders) Environment.SetEnvironmentVariable(s, Path.Combine(dir, s));
            MenuRig.Reset();
            FrameDriver.Start();
            SystemView<TapGuard>("TapGuard", "m_MaskImage", "m_ClickMessage");
            SystemView<FadeView>("FadeView", "background", "m_ObjLoadingAnim");
            SystemView<TipsPopup>("Tips", "rootTips");
            Popup popup = Inactive<Popup>("Popup");
            Fields(popup, "tapGuard", "m_TitleTxt", "m_Dialog");
            ((GameObject)Get(popup, "tapGuard")).AddComponent<Image>();
            Resources.Provide("Common/Popup/Popup", popup.gameObject);
            popup.gameObject.SetActive(true);
            AlertDialog alert = Inactive<AlertDialog>("AlertDialog");
            Fields(alert, "m_MessageTxt", "m_ScrollRect", "m_LayoutElement", "tapGuard", "m_ButtonLayoutElement", "m_TitleTxt", "m_Dialog");
            ((GameObject)Get(alert, "tapGuard")).AddComponent<Image>();
            var buttons = new Button[3];
            for (int i = 0; i < 3; i++) { buttons[i] = Child<Button>(alert.transform); Child<Text>(buttons[i].transform); }
            Set(alert, "m_Buttons", buttons);
            Resources.Provide("Common/Popup/AlertDialog", alert.gameObject);
            alert.gameObject.SetActive(true);
            string lang = Path.Combine(dir, "lang.txt");
            FileManager.Write(lang, w => w.Write(texts));
            TextGetter.Initialize(lang, null);
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            MenuManager menu = Inactive<MenuManager>("MenuManager");
            var roots = new Transform[4];
            var raycasters = new GraphicRaycaster[4];
            for (int i = 0; i < 4; i++)
            {
                raycasters[i] = new GameObject("Root" + i, typeof(RectTransform)).AddComponent<GraphicRaycaster>();
                roots[i] = raycasters[i].transform;
                raycasters[i].gameObject.AddComponent<Canvas>();
            }
            Set(menu, "m_RootList", new List<Transform>(roots));
            Set(menu, "m_RootGraphicRaycasterList", raycasters);
            Set(menu, "m_Background", Child<Image>(roots[0]));
            Set(menu, "m_ScreenRaycaster", raycasters[3]);
            Set(menu, "m_ScreenMask", Child<Image>(roots[3]));
            Set(menu, "m_Mask", Child<RectTransform>(roots[0]).gameObject);
            menu.gameObject.SetActive(true);
            FrameDriver.Step(2);
            PlayerManager.Instance.SetMyData(userId);
            PlayerManager.Instance.SetApiToken("tok");
            return dir;
        }

        static void SystemView<T>(string name, params string[] fields) where T : Component
        {
            T view = Inactive<T>(name);
            Fields(view, fields);
            Resources.Provide("Common/Popup/" + name, view.gameObject);
            view.gameObject.SetActive(true);
        }

        // A popup view prefab under Common/Popup/View/, with the named fields as bare children.
        public static T View<T>(params string[] fields) where T : Component
        {
            T view = Inactive<T>(typeof(T).Name);
            Fields(view, fields);
            Resources.Provide("Common/Popup/View/" + typeof(T).Name, view.gameObject);
            return view;
        }

        // The alerts on screen, newest last; Press clicks one of an alert's buttons as a tap would.
        public static List<AlertDialog> Alerts()
        {
            var list = new List<AlertDialog>();
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(AlertDialog))) if (((AlertDialog)o).transform.parent != null) list.Add((AlertDialog)o);
            return list;
        }

        public static void Press(AlertDialog alert, AlertDialog.eButton which)
        {
            alert.GetButtonObject(which).GetComponent<Button>().onClick.Invoke();
        }

        public static void Clear(string dir)
        {
            MenuRig.Reset();
            foreach (string s in Folders) Environment.SetEnvironmentVariable(s, null);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        public static T Inactive<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        public static T Child<T>(Transform parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        // Each named field gets a bare child of its own type (GameObject, Text, Image, ...).
        public static void Fields(Component target, params string[] names)
        {
            foreach (string name in names)
            {
                Type type = Field(target, name).FieldType;
                object value = type == typeof(GameObject) ? Child<RectTransform>(target.transform).gameObject : (object)Child2(target.transform, type);
                Set(target, name, value);
            }
        }

        static Component Child2(Transform parent, Type type)
        {
            var go = new GameObject(type.Name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        static FieldInfo Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void Set(object target, string name, object value) { Field(target, name).SetValue(target, value); }
        public static object Get(object target, string name) { return Field(target, name).GetValue(target); }
    }
}
