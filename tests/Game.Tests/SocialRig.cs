using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    // The scene the friend, guild and chat tests run in, as after login: TorokkoManager's managers, MenuRig's
    // MenuManager and system views, a text file, the logged-in user.
    public sealed class SocialRig : IDisposable
    {
        public const ulong MyUserId = 100000123;
        readonly LocalGameServer m_Server;
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "social-" + Guid.NewGuid().ToString("N"));
        public readonly MenuManager Menu;

        public SocialRig(Func<LocalGameServer.Call, object> answer)
        {
            m_Server = CurrentServer = new LocalGameServer(answer);
            foreach (string s in new[] { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" })
                Environment.SetEnvironmentVariable(s, Path.Combine(m_Dir, s));
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();

            Program.SystemViews();
            Menu = MenuRig.Menu();

            Directory.CreateDirectory(m_Dir);
            string text = Path.Combine(m_Dir, "text.txt");
            FileManager.Write(text, w => w.Write((object)"Friend_Count_Format={0}/{1}\nFriend_Count_Line=LINE\nFriend_Tab_Friend=Friends\n"));
            bool textDone = false;
            TextGetter.Initialize(text, ok => textDone = true);
            MenuRig.Set(PlayerManager.Instance, "mMyData", new MyUserData(MyUserId));
            if (!FrameDriver.RunUntil(() => textDone && LineConnectManager.GameServerUrl() != null, 300))
                throw new TimeoutException("the SDK stand-in gave no server URL");
        }

        public LocalGameServer Server => m_Server;
        // The newest rig's server, for an answer function that runs before its rig is assigned.
        public static LocalGameServer CurrentServer { get; private set; }

        public List<LocalGameServer.Call> Calls
        {
            get { lock (m_Server.Calls) return new List<LocalGameServer.Call>(m_Server.Calls); }
        }

        // Steps frames until the server has had n calls and the client has had time to read the last reply.
        public bool RunUntilCalls(int n, Func<bool> done = null, int maxFrames = 300)
        {
            return FrameDriver.RunUntil(() => Calls.Count >= n && (done == null || done()), maxFrames);
        }

        public void Dispose()
        {
            MenuRig.Reset();
            m_Server.Dispose();
            foreach (string s in new[] { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" })
                Environment.SetEnvironmentVariable(s, null);
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        // Gives each empty serialized field of a prefab-made component a bare child object of the field's type
        // (and so on below it, depth levels deep), as a prefab's filled references would be.
        public static T Fill<T>(T c, int depth = 2) where T : Component
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || (f.GetValue(c) as UnityEngine.Object) != null) continue;
                    if (f.FieldType.IsArray && f.GetValue(c) is Array array)
                    {
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) == null) array.SetValue(Made(c, f.FieldType.GetElementType(), f.Name + i, depth), i);
                    }
                    else if (!f.FieldType.IsArray) f.SetValue(c, Made(c, f.FieldType, f.Name, depth) ?? f.GetValue(c));
                }
            return c;
        }

        static object Made(Component parent, Type type, string name, int depth)
        {
            if (type == typeof(GameObject)) return MenuRig.Child<RectTransform>(parent.transform).gameObject;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            Component child = go.GetComponent(type) ?? go.AddComponent(type);
            if (depth > 1) Fill(child, depth - 1);
            return child;
        }
    }
}
