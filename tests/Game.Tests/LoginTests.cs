using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    [Collection("frames")]
    public class LoginTests
    {
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };
        readonly ITestOutputHelper m_Out;
        public LoginTests(ITestOutputHelper output) { m_Out = output; }

        [Fact]
        public void Explore()
        {
            string dir = Path.Combine(Path.GetTempPath(), "login-" + Guid.NewGuid().ToString("N"));
            foreach (string s in Folders) Environment.SetEnvironmentVariable(s, Path.Combine(dir, s));
            var loaded = new List<string>();
            Application.logMessageReceived += (c, st, t) => { if (!c.StartsWith("call Title")) m_Out.WriteLine(t + ": " + c); };
            using (var server = new LocalGameServer(call =>
            {
                m_Out.WriteLine("CALL " + call.Path + " " + MiniJSON.Json.Serialize(call.Params));
                switch (call.Path)
                {
                    case "user/createToken": return new Dictionary<string, object> { { "token", "tok1" }, { "expireDate", DateTime.Now.AddHours(1).ToString("yyyy/MM/dd HH:mm:ss") }, { "userId", 42 } };
                    case "user/login": return new Dictionary<string, object> { { "termsFlag", 0 } };
                }
                return null;
            }))
            try
            {
                FrameDriver.Start();
                SceneManager.sceneLoaded += LoadScene;
                SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
                SystemView<TapGuard>("TapGuard", "m_MaskImage", "m_ClickMessage");
                SystemView<FadeView>("FadeView", "background", "m_ObjLoadingAnim");
                SystemView<TipsPopup>("Tips", "rootTips");
                SceneManager.LoadScene("Title");
                TitleMenu title = null;
                bool ready = FrameDriver.RunUntil(() => (title = UnityEngine.Object.FindObjectOfType(typeof(TitleMenu)) as TitleMenu) != null && title.TitleGameStartEnable(), 30 * 15);
                m_Out.WriteLine("ready " + ready + " frames " + Time.frameCount);
                if (!ready) return;
                title.OnClickGameStart();
                bool moved = FrameDriver.RunUntil(() => loaded.Count > 1, 30 * 10);
                m_Out.WriteLine("moved " + moved + " " + string.Join(",", loaded));
            }
            finally
            {
                SceneManager.sceneLoaded -= LoadScene;
                FrameDriver.Reset();
                foreach (string s in Folders) Environment.SetEnvironmentVariable(s, null);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // The title scene's objects as the scene would hold them (see StartTests): the managers, MenuManager's
        // four root canvases, and TitleMenu's panels, texts and gauge that the login path reads.
        static void LoadScene(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "Title") new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            MenuManager menu = Inactive<MenuManager>("MenuManager");
            var roots = new Transform[4];
            var raycasters = new GraphicRaycaster[4];
            for (int i = 0; i < 4; i++)
            {
                raycasters[i] = new GameObject("Root" + i, typeof(RectTransform)).AddComponent<GraphicRaycaster>();
                roots[i] = raycasters[i].transform;
            }
            Set(menu, "m_RootList", new List<Transform>(roots));
            Set(menu, "m_RootGraphicRaycasterList", raycasters);
            Set(menu, "m_Background", Child<Image>(roots[0]));
            Set(menu, "m_ScreenRaycaster", raycasters[3]);
            Set(menu, "m_ScreenMask", Child<Image>(roots[3]));
            Set(menu, "m_Mask", Child<RectTransform>(roots[0]).gameObject);
            menu.gameObject.SetActive(true);
            new GameObject("DebugLogView").AddComponent<DebugLogView>();
            if (scene.name != "Title") return;
            new GameObject("TutorialController").AddComponent<TutorialController>();
            TitleMenu title = Inactive<TitleMenu>("TitleMenu");
            title.screenState = eScreenId.TitleMenu;
            foreach (string name in new[] { "m_TitleParent", "m_LineLogoParent", "m_LogoParent", "m_GameStartRoot", "m_Mask", "m_GaugeRoot", "m_LineLoginParent", "m_GameLoginParent" })
                Set(title, name, Child<RectTransform>(title.transform).gameObject);
            Set(title, "m_GaugeForegroundImg", Child<Image>(title.transform));
            foreach (string name in new[] { "m_StepInfoTxt", "m_AppInfoTxt", "m_GameStartTxt" })
                Set(title, name, Child<Text>(title.transform));
            new GameObject("TitleScene").AddComponent<TitleScene>().m_ScreenTitlePrefabList.Add(title);
        }

        // A system view prefab under Common/Popup/ with the children its fields name.
        static void SystemView<T>(string name, params string[] fields) where T : Component
        {
            T view = Inactive<T>(name);
            foreach (string field in fields)
            {
                Type type = typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).FieldType;
                Component child = type == typeof(Image) ? (Component)Child<Image>(view.transform) : Child<RectTransform>(view.transform);
                Set(view, field, type == typeof(GameObject) ? (object)child.gameObject : type == typeof(Transform) ? child.transform : child);
            }
            Resources.Provide("Common/Popup/" + name, view.gameObject);
            view.gameObject.SetActive(true);
        }

        static T Inactive<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        static T Child<T>(Transform parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
