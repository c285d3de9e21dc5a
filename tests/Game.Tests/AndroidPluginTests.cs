using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Part 004 on the device stand-in: the activity relays its lifecycle through the proxy the plugin registers.
    public class AndroidPluginTests
    {
        /// <summary>
        /// Implements both listener interfaces, so one object can be given to
        /// ActivityHelper.Prepare or GoogleSignInHelper.Prepare. Each callback appends a short tag
        /// with its arguments as text, so a whole run compares as one string array. An object
        /// argument shows only as null or not: a bool concatenated into a string prints True or
        /// False.
        /// </summary>
        class Recorder : ActivityListener, GoogleSignInListener
        {
            public readonly List<string> Heard = new List<string>();
            public void OnRestart() { Heard.Add("restart"); }
            public void OnStart() { Heard.Add("start"); }
            public void OnResume() { Heard.Add("resume"); }
            public void OnPostResume() { Heard.Add("postresume"); }
            public void OnPause() { Heard.Add("pause"); }
            public void OnStop() { Heard.Add("stop"); }
            /// <summary>
            /// For example, requestCode 20, resultCode -1 and a non-null intent give "result 20 -1
            /// True".
            /// </summary>
            public void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data) { Heard.Add("result " + requestCode + " " + resultCode + " " + (data != null)); }
            public void OnNewIntent(AndroidJavaObject intent) { Heard.Add("intent " + (intent != null)); }
            public void OnReceiveUrlScheme(string url) { Heard.Add("url " + url); }
            public void OnSignIn(string id) { Heard.Add("signin " + id); }
            public void OnSignOut() { Heard.Add("signout"); }
            public void OnResponse(int code) { Heard.Add("response " + code); }
        }

        [Fact]
        public void DemoWritesPauseAndResumeIntoItsText()
        {
            // as a scene holds it: the Text is set on the inactive object before Awake runs
            var go = new GameObject("Demo");
            go.SetActive(false);
            var text = new GameObject("Text").AddComponent<Text>();
            var demo = go.AddComponent<DemoAndroidBase>();
            // m_Text is private, so it is set by reflection while the object is still inactive;
            // activating the object afterwards runs Awake with the Text already in place.
            typeof(DemoAndroidBase).GetField("m_Text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(demo, text);
            go.SetActive(true);

            AndroidActivity.current.Pause();
            AndroidActivity.current.Resume();

            // The expected string shows each callback appending its name and a space, so Pause
            // then Resume leaves a trailing space.
            Assert.Equal("OnPause OnResume ", text.text);
            UnityEngine.Object.DestroyImmediate(go);
        }

        [Fact]
        public void ActivityStepsReachTheListenerWithTheirArguments()
        {
            var listener = new Recorder();
            ActivityHelper.Prepare(listener);
            var activity = AndroidActivity.current;

            activity.Start();
            activity.Resume();
            activity.PostResume();
            activity.Pause();
            activity.Stop();
            activity.Restart();
            activity.ActivityResult(20, -1, new AndroidJavaObject("android.content.Intent"));
            activity.NewIntent(null);
            activity.ReceiveUrlScheme("app://open?p=1");

            // The listener must hear the steps in the order they were driven. The non-null intent
            // passed to ActivityResult shows as True, and the null one passed to NewIntent shows
            // as False.
            Assert.Equal(new[] { "start", "resume", "postresume", "pause", "stop", "restart", "result 20 -1 True", "intent False", "url app://open?p=1" }, listener.Heard);
        }

        [Fact]
        public void GoogleSignInAnswersAsADeviceWithNoAccount()
        {
            // before Prepare there is no Java object, so every call does nothing
            GoogleSignInHelper.SignIn(20);
            GoogleSignInHelper.SignOut();
            GoogleSignInHelper.OnStart();
            GoogleSignInHelper.OnActivityResult(20, 0, null);

            var listener = new Recorder();
            GoogleSignInHelper.Prepare(listener);
            // After Prepare, SignIn answers with response 4 and SignOut with signout; OnStart and
            // OnStop add nothing that the listener hears.
            GoogleSignInHelper.OnStart();
            GoogleSignInHelper.SignIn(20);
            GoogleSignInHelper.SignOut();
            GoogleSignInHelper.OnStop();

            Assert.Equal(new[] { "response 4", "signout" }, listener.Heard);
        }

        [Fact]
        public void AndroidIdComesFromTheSetting()
        {
            // The variable stays set for the rest of the process, since Environment changes last
            // until the process ends.
            Environment.SetEnvironmentVariable("GAME_ANDROID_ID", "a1b2c3d4e5f60718");
            Assert.Equal("a1b2c3d4e5f60718", GoogleUtil.GetAndroidId());
        }
    }
}
