using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    // What the main scene would hold for the home screens (presents, missions, news, profile, settings, web view):
    // the managers TorokkoManager adds, MenuRig's MenuManager and system views, and a logged-in player.
    // Built before Awake as a loaded scene would be.
    static class HomeScene
    {
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };

        public static string Build(ulong userId, string texts = "")
        {
            string dir = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid().ToString("N"));
            foreach (string s in Folders) Environment.SetEnvironmentVariable(s, Path.Combine(dir, s));
            MenuRig.Reset();
            FrameDriver.Start();
            Program.SystemViews();
            string lang = Path.Combine(dir, "lang.txt");
            FileManager.Write(lang, w => w.Write(texts));
            TextGetter.Initialize(lang, null);
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            MenuRig.Menu();
            FrameDriver.Step(2);
            MenuRig.SdkStarted();
            PlayerManager.Instance.SetMyData(userId);
            PlayerManager.Instance.SetApiToken("tok");
            return dir;
        }

        // A popup view prefab under Common/Popup/View/, with the named fields as bare children.
        public static T View<T>(params string[] fields) where T : Component
        {
            T view = Program.Prefab<T>(typeof(T).Name, fields);
            Resources.Provide("Common/Popup/View/" + typeof(T).Name, view.gameObject);
            return view;
        }

        public static void Clear(string dir)
        {
            MenuRig.Reset();
            foreach (string s in Folders) Environment.SetEnvironmentVariable(s, null);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }
}
