using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The start as Player runs it: the first scene's objects through the frame driver, the game server a
    // listener on this machine (the SDK stand-in's TRIDENT_GAME_SERVER_URL points there).
    public class StartTests
    {
        static readonly string[] Folders = { "GAME_DATA_PATH", "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };

        [Fact]
        public void TitleFlowSendsTheMaintenanceCheck()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, Path.Combine(dir, f));
            try
            {
                using (var server = new LocalGameServer(call => null))
                {
                    FrameDriver.Start();
                    SceneManager.sceneLoaded += LoadFirstScene;
                    SceneManager.LoadScene(SceneControlManager.eSceneId.Title.ToString());

                    // Until the first call has been answered and the client's request queue is empty again.
                    Assert.True(FrameDriver.RunUntil(() => { lock (server.Calls) return server.Calls.Count > 0 && Server.requestNum == 0; }, 30 * 10), "no request was answered");
                    Assert.Equal("user/checkMaintenance", server.Calls[0].Path);
                }
            }
            finally
            {
                FrameDriver.Reset();
                foreach (string f in Folders) Environment.SetEnvironmentVariable(f, null);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // Player's objects, plus the scene's own references that the start path reads before its first call and
        // that Player leaves out (no scene is written): MenuManager's four root canvases (background, UI, popup,
        // system) with their raycasters and the background image, TitleMenu's gauge, its text and its panels.
        // Each is a bare object, set before Awake as a loaded scene would have it.
        static void LoadFirstScene(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= LoadFirstScene;
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            MenuManager menu = Inactive<MenuManager>("MenuManager");
            var roots = new Transform[4];
            var raycasters = new GraphicRaycaster[4];
            for (int i = 0; i < 4; i++)
            {
                raycasters[i] = new GameObject("Root" + i, typeof(RectTransform)).AddComponent<GraphicRaycaster>();
                roots[i] = raycasters[i].transform;
            }
            Set(menu, "m_RootList", new System.Collections.Generic.List<Transform>(roots));
            Set(menu, "m_RootGraphicRaycasterList", raycasters);
            Set(menu, "m_Background", Child<Image>(roots[0]));
            menu.gameObject.SetActive(true);
            new GameObject("DebugLogView").AddComponent<DebugLogView>();
            new GameObject("TutorialController").AddComponent<TutorialController>();
            TitleMenu titleMenu = Inactive<TitleMenu>("TitleMenu");
            titleMenu.screenState = eScreenId.TitleMenu;
            foreach (string name in new[] { "m_GameStartRoot", "m_Mask", "m_GaugeRoot", "m_LineLoginParent", "m_GameLoginParent" })
                Set(titleMenu, name, Child<RectTransform>(titleMenu.transform).gameObject);
            Set(titleMenu, "m_GaugeForegroundImg", Child<Image>(titleMenu.transform));
            Set(titleMenu, "m_StepInfoTxt", Child<Text>(titleMenu.transform));
            TitleScene titleScene = new GameObject("TitleScene").AddComponent<TitleScene>();
            titleScene.m_ScreenTitlePrefabList.Add(titleMenu);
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
