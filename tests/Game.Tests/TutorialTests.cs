using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MainMenuTests;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The client-side tutorial flow (TutorialController) as the main menu steps it.
    public class TutorialTests
    {
        // The tutorial's last town steps: the guide's two balloons, the second one's tap sends
        // user/tutorialFinish, and the tutorial ends with the menu's buttons unlocked.
        [Fact]
        public void LastTownStepsSendTutorialFinishAndUnlockTheMenu()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.Gacha4End);
                    case "mypage/info": return D("newInfoFlag", 0, "presentCount", 0, "battleKind", 0, "rentalUnitReturnFeasibleFlag", 0);
                }
                return null;
            }))
            {
                MenuRig.TutorialPrefabs();
                rig.Login();
                TutorialController tutorial = TutorialController.Instance;
                Assert.Equal(eTutorialMenuStep.Gacha_End_1, tutorial.GetCurrentStep());

                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = SceneControlManager.AsCurrentMenuType<MainMenu>();
                Assert.Equal(eTutorialMenuStep.Town_End_1, tutorial.GetCurrentStep());   // the town's next step
                Assert.True(((GameObject)MenuRig.Get(menu, "m_BattleFrontLockIconRoot")).activeSelf);

                TapMask();
                MenuRig.BalloonsClosed();
                Assert.Equal(eTutorialMenuStep.Town_End_2, tutorial.GetCurrentStep());
                TapMask();
                Assert.True(rig.RunUntil(() => rig.Server.Calls.Exists(c => c.Path == "user/tutorialFinish")), "no tutorialFinish");
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.myData.tutorialState == eTutorialState.TutorialEnd), "tutorial not finished");
                Assert.Equal("77", rig.Server.Calls.Find(c => c.Path == "user/tutorialFinish").Params["userId"].ToString());
                MenuRig.BalloonsClosed();
                Assert.Equal(eTutorialMenuStep.Finished, tutorial.GetCurrentStep());
                Assert.False(tutorial.IsTutorial);
                Assert.False(((GameObject)MenuRig.Get(menu, "m_BattleFrontLockIconRoot")).activeSelf);
                Assert.Empty(rig.PathErrors());
            }
        }

        // The town's step to the bar: after the guide's two balloons the arrow and the mask on the bar button
        // are shown and the tutorial steps on to the first gacha step, the guidance still on screen.
        [Fact]
        public void TheBarStepKeepsItsArrowAndMaskShown()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.Tutorial5);
                    case "mypage/info": return D("newInfoFlag", 0, "presentCount", 0, "battleKind", 0, "rentalUnitReturnFeasibleFlag", 0);
                }
                return null;
            }))
            {
                MenuRig.TutorialPrefabs();
                rig.Login();
                TutorialController tutorial = TutorialController.Instance;
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = SceneControlManager.AsCurrentMenuType<MainMenu>();
                Assert.Equal(eTutorialMenuStep.Town_6_1, tutorial.GetCurrentStep());

                TapMask();
                MenuRig.BalloonsClosed();
                TapMask();
                MenuRig.BalloonsClosed();
                rig.RunUntil(() => false, 5);
                Assert.Equal(eTutorialMenuStep.Gacha_1_1, tutorial.GetCurrentStep());
                var arrow = (TutorialArrow)UnityEngine.Object.FindObjectOfType(typeof(TutorialArrow));
                Assert.NotNull(arrow);
                Assert.Same(MenuRig.Get(menu, "m_BtnBarTransform"), arrow.transform.parent);
                Assert.NotNull(GameObject.Find("TutorialMask"));
                Assert.Empty(rig.PathErrors());
            }
        }

        // The guide's lines in the bar's tutorial steps (its operator's TextAnimation): a line the text table
        // lacks ("") passes on to the next, a balloon hidden and shown mid-line shows that line whole and
        // keeps it, and a line set at once mid-animation shows whole and ends the talk.
        [Fact]
        public void TheGuidesLinesPlayOnThroughAnEmptyLineAHiddenBalloonAndAFastLine()
        {
            FrameDriver.Start();
            try
            {
                TextAnimation talk = Make<TextAnimation>();
                Text text = (Text)Get(talk, "m_txtMessage");
                int finished = 0, stopped = 0;
                talk.SetFinishCallback(() => finished++);
                talk.SetTalkStopCallback(() => stopped++);
                talk.SetMessage("");
                talk.SetMessage("Hello");
                talk.SetMessage("Next");
                Assert.True(FrameDriver.RunUntil(() => text.text == "He", 30 * 5));
                Assert.Equal(1, finished);

                talk.gameObject.SetActive(false);
                talk.gameObject.SetActive(true);
                Assert.Equal("Hello", text.text);
                Assert.Equal(1, finished);

                Assert.True(FrameDriver.RunUntil(() => text.text == "Ne", 30 * 5));
                int talks = stopped;
                talk.SetMessageFast("Bye!");
                FrameDriver.Step(30);
                Assert.Equal("Bye!", text.text);
                Assert.Equal(talks + 1, stopped);
            }
            finally { MenuRig.Reset(); }
        }

        static void TapMask()
        {
            var mask = GameObject.Find("TutorialMask");
            Assert.NotNull(mask);
            mask.GetComponent<Button>().onClick.Invoke();
        }
    }
}
