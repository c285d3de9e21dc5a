using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    // The scene the friend, guild and chat jobs run in, as after login: TorokkoManager's managers (the SDK
    // stand-in pointed at one LocalGameServer for all of these tests, as the NetworkAPI classes keep their URL
    // from first use), MenuManager with its four roots and the popup prefab, a text file, the logged-in user.
    public sealed class SocialRig : IDisposable
    {
        public const ulong MyUserId = 100000123;
        static LocalGameServer s_Server;
        static string s_Url;
        public static Func<LocalGameServer.Call, object> Answer;
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "social-" + Guid.NewGuid().ToString("N"));
        public readonly MenuManager Menu;

        public SocialRig(Func<LocalGameServer.Call, object> answer)
        {
            if (s_Server == null) { s_Server = new LocalGameServer(c => Answer(c)); s_Url = Environment.GetEnvironmentVariable("TRIDENT_GAME_SERVER_URL"); }
            Environment.SetEnvironmentVariable("TRIDENT_GAME_SERVER_URL", s_Url);
            Answer = answer;
            s_Server.Code = 0;
            lock (s_Server.Calls) s_Server.Calls.Clear();
            foreach (string s in new[] { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" })
                Environment.SetEnvironmentVariable(s, Path.Combine(m_Dir, s));
            DropDeadServers();
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();

            var popup = Inactive<Popup>("Popup");
            Set(popup, "tapGuard", Child<Image>(popup.transform).gameObject);
            Resources.Provide("Common/Popup/Popup", popup);
            popup.gameObject.SetActive(true);
            var tapGuard = Inactive<TapGuard>("TapGuard");
            Set(tapGuard, "m_MaskImage", Child<Image>(tapGuard.transform));
            Set(tapGuard, "m_ClickMessage", Child<RectTransform>(tapGuard.transform).gameObject);
            Resources.Provide("Common/Popup/TapGuard", tapGuard);
            var tips = Inactive<TipsPopup>("Tips");
            Set(tips, "rootTips", Child<RectTransform>(tips.transform));
            Resources.Provide("Common/Popup/Tips", tips);
            var fade = Inactive<FadeView>("FadeView");
            Set(fade, "background", Child<Image>(fade.transform));
            Resources.Provide("Common/Popup/FadeView", fade);
            var alert = Inactive<AlertDialog>("AlertDialog");
            alert.m_MessageTxt = Child<Text>(alert.transform);
            alert.m_ScrollRect = Child<ScrollRect>(alert.transform);
            alert.m_LayoutElement = Child<LayoutElement>(alert.transform);
            var buttons = new Button[3];
            for (int i = 0; i < 3; i++) { buttons[i] = Child<Button>(alert.transform); Child<Text>(buttons[i].transform); }
            Set(alert, "m_Buttons", buttons);
            Set(alert, "tapGuard", Child<Image>(alert.transform).gameObject);
            Set(alert, "m_TitleTxt", Child<Text>(alert.transform));
            Set(alert, "m_Dialog", Child<RectTransform>(alert.transform));
            Resources.Provide("Common/Popup/AlertDialog", alert);
            alert.gameObject.SetActive(true);
            Menu = Inactive<MenuManager>("MenuManager");
            var roots = new Transform[4];
            var raycasters = new GraphicRaycaster[4];
            for (int i = 0; i < 4; i++)
            {
                raycasters[i] = new GameObject("Root" + i, typeof(RectTransform)).AddComponent<GraphicRaycaster>();
                roots[i] = raycasters[i].transform;
            }
            Set(Menu, "m_RootList", new List<Transform>(roots));
            Set(Menu, "m_RootGraphicRaycasterList", raycasters);
            Set(Menu, "m_Background", Child<Image>(roots[0]));
            Set(Menu, "m_ScreenRaycaster", Child<GraphicRaycaster>(roots[1]));
            Set(Menu, "m_ScreenMask", Child<Image>(roots[1]));
            Menu.gameObject.SetActive(true);

            Directory.CreateDirectory(m_Dir);
            string text = Path.Combine(m_Dir, "text.txt");
            FileManager.Write(text, w => w.Write((object)"Friend_Count_Format={0}/{1}\nFriend_Count_Line=LINE\nFriend_Tab_Friend=Friends\n"));
            bool textDone = false;
            TextGetter.Initialize(text, ok => textDone = true);
            Set(PlayerManager.Instance, "mMyData", new MyUserData(MyUserId));
            if (!FrameDriver.RunUntil(() => textDone && LineConnectManager.GameServerUrl() != null, 300))
                throw new TimeoutException("the SDK stand-in gave no server URL");
        }

        public LocalGameServer Server => s_Server;
        public static LocalGameServer SharedServer => s_Server;

        public List<LocalGameServer.Call> Calls
        {
            get { lock (s_Server.Calls) return new List<LocalGameServer.Call>(s_Server.Calls); }
        }

        // Steps frames until the server has had n calls and the client has had time to read the last reply.
        public bool RunUntilCalls(int n, Func<bool> done = null, int maxFrames = 300)
        {
            return FrameDriver.RunUntil(() => Calls.Count >= n && (done == null || done()), maxFrames);
        }

        // The alerts open now.
        public static List<AlertDialog> Alerts()
        {
            return new List<AlertDialog>((AlertDialog[])Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(AlertDialog)), o => (AlertDialog)o));
        }

        // A request server that a reset destroyed mid-request (the engine keeps them on load, so only a reset
        // does) would stay in Server's list and count as pending for ever.
        static void DropDeadServers()
        {
            var servers = (System.Collections.IList)typeof(Server).GetField("sServerList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            for (int i = servers.Count - 1; i >= 0; i--) if ((Server)servers[i] == null) servers.RemoveAt(i);
        }

        public void Dispose()
        {
            FrameDriver.Reset();
            DropDeadServers();
            foreach (string s in new[] { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" })
                Environment.SetEnvironmentVariable(s, null);
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        public static T Inactive<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static T Child<T>(Transform parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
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
            if (type == typeof(GameObject)) return Child<RectTransform>(parent.transform).gameObject;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            Component child = go.GetComponent(type) ?? go.AddComponent(type);
            if (depth > 1) Fill(child, depth - 1);
            return child;
        }

        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Get(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
