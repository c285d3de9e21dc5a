/*
 * Exercises the friend popups and the player search against the local game server through
 * SocialRig, which takes a reply function and records each call's path and parameters.
 * FriendListPrefab builds by hand the object tree a FriendListView expects, and Resources.Provide
 * puts it under its popup path so MenuManager.OpenPopup instantiates it like a shipped prefab.
 * Each test drives frames until a given number of calls have been made and a condition holds. It
 * then checks the recorded calls, private view fields read through MenuRig, and the AlertDialogs
 * on screen. Setting rig.Server.Code makes the following replies fail, which is how the error
 * paths are reached. The shared "frames" collection keeps xUnit from running these alongside the
 * other frame-driving tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Friends. FriendListView opened as MainMenu opens it, FriendListSearchMenu's FriendUserSearch,
    // UserDetailView; the friend/* and user/getUserInfo calls against LocalGameServer.
    [Collection("frames")]
    public class FriendTests
    {
        /// <summary>
        /// One friend row as friend/friendList returns it, owned by the rig's user; friendUserId is
        /// a string that the view reads back as a ulong FriendUserId.
        /// </summary>
        static Dictionary<string, object> Friend(string id, string name)
        {
            return new Dictionary<string, object> { { "id", "1" }, { "userId", SocialRig.MyUserId.ToString() }, { "friendUserId", id }, { "friendName", name }, { "status", 20 }, { "level", 7 } };
        }

        // The friend list popup as the prefab would hold it: five tab menus, the title, count and badge objects.
        static FriendListView FriendListPrefab()
        {
            // Inactive so that nothing runs until OpenPopup clones and activates it.
            var view = MenuRig.Inactive<FriendListView>("FriendListView");
            Transform t = view.transform;
            // Num is the enum's count, so each array below has one slot per tab.
            int n = (int)FriendListView.eFriendListViewMenu.Num;
            var menus = new FriendListBaseMenu[n];
            var active = new GameObject[n];
            var inactive = new Animator[n];
            var roots = new RectTransform[n];
            // The order must follow eFriendListViewMenu, because menus[i] is later looked up by
            // that enum's value; FriendListLineMenu is the fourth entry.
            Type[] menuTypes = { typeof(FriendListMenu), typeof(FriendListWaitApprovalMenu), typeof(FriendListRequestMenu), typeof(FriendListLineMenu), typeof(FriendListSearchMenu) };
            for (int i = 0; i < n; i++)
            {
                // Each tab menu gets its own RectTransform object, left inactive so the view
                // decides which tab shows.
                var go = new GameObject(menuTypes[i].Name, typeof(RectTransform));
                go.transform.SetParent(t, false);
                go.SetActive(false);
                menus[i] = (FriendListBaseMenu)go.AddComponent(menuTypes[i]);
                // Each tab also gets an active-tab object, an inactive-tab Animator and an
                // animation root, each from its own MenuRig.Child call under the view.
                active[i] = MenuRig.Child<RectTransform>(t).gameObject;
                inactive[i] = MenuRig.Child<Animator>(t);
                roots[i] = MenuRig.Child<RectTransform>(t);
            }
            // Each FriendListMenu gets a loading object of its own.
            foreach (FriendListBaseMenu menu in menus)
                if (menu is FriendListMenu) MenuRig.Set(menu, "m_LoadingObject", MenuRig.Child<RectTransform>(menu.transform).gameObject);
            // The line tab also needs its own loading object and a scroll rect with a scrollbar.
            var line = (FriendListLineMenu)menus[(int)FriendListView.eFriendListViewMenu.FriendListLineMenu];
            MenuRig.Set(line, "m_LoadingObject", MenuRig.Child<RectTransform>(line.transform).gameObject);
            MenuRig.Set(line, "m_ScrollRect", MenuRig.Child<ScrollRect>(line.transform));
            MenuRig.Set(line, "m_ScrollBar", MenuRig.Child<Scrollbar>(line.transform));
            // The field name is spelled as the view declares it.
            MenuRig.Set(view, "m_PrefabFrendListMenuList", menus);
            MenuRig.Set(view, "m_ObjActiveTab", active);
            MenuRig.Set(view, "m_ObjNoneActiveTab", inactive);
            MenuRig.Set(view, "m_ObjNoneActiveAnimationRoot", roots);
            // The plain GameObject fields (count area, loading indicator, backgrounds, invitation
            // button, badge, header and footer) each get a RectTransform child's object.
            foreach (string f in new[] { "m_CountTextObj", "m_LoadingObject", "m_BodyBGObj1", "m_BodyBGObj2", "m_InvitationBtn", "m_FriendBadge", "m_HeaderAnimator", "m_FooterAnimator" })
                MenuRig.Set(view, f, MenuRig.Child<RectTransform>(t).gameObject);
            // Real Text components, so the tests can read what the view writes into them.
            foreach (string f in new[] { "m_CountStrText", "m_CountNumText", "m_TitleText", "m_SubTitleText" })
                MenuRig.Set(view, f, MenuRig.Child<Text>(t));
            MenuRig.Set(view, "m_TitleIconImageLeft", MenuRig.Child<Image>(t));
            MenuRig.Set(view, "m_TitleIconImageRight", MenuRig.Child<Image>(t));
            MenuRig.Set(view, "m_LineRoot", MenuRig.Child<HorizontalLayoutGroup>(t).gameObject);
            return view;
        }

        /// <summary>
        /// Opening with the FriendListMenu tab requested sends one friend/friendList for the user
        /// and ends on the line tab, showing "LINE" and its count of 1, while both friends are kept
        /// in m_FriendList in reply order.
        /// </summary>
        [Fact]
        public void FriendListOpensOnTheLineTabWithTheServersLists()
        {
            // One reply answers every request, with two friends and one line friend.
            using (var rig = new SocialRig(c => new Dictionary<string, object> {
                { "friendList", new List<object> { Friend("200", "A"), Friend("201", "B") } },
                { "lineFriendList", new List<object> { Friend("300", "L") } } }))
            {
                // Makes the popup path load the hand-built prefab.
                Resources.Provide("Common/Popup/View/FriendListView", FriendListPrefab());
                bool? badge = null;
                // OpenPopup creates the view and runs Initialize on it, at scale 0.85 with a
                // fade-only animation.
                FriendListView view = MenuManager.OpenPopup<FriendListView>(v => v.Initialize(FriendListView.eFriendListViewMenu.FriendListMenu, true, b => badge = b), Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);

                // One call and the loading object hidden mean the reply has been applied.
                Assert.True(rig.RunUntilCalls(1, () => !((GameObject)MenuRig.Get(view, "m_LoadingObject")).activeSelf));
                // Thirty more frames let the tab switch settle.
                FrameDriver.Step(30);
                Assert.Equal("friend/friendList", rig.Calls[0].Path);
                Assert.Equal(SocialRig.MyUserId.ToString(), rig.Calls[0].Params["userId"].ToString());
                var line = (FriendListLineMenu)((FriendListBaseMenu[])MenuRig.Get(view, "m_PrefabFrendListMenuList"))[(int)FriendListView.eFriendListViewMenu.FriendListLineMenu];
                Assert.True(line.gameObject.activeSelf);
                Assert.False(line.IsClose);
                Assert.Equal("1", ((Text)MenuRig.Get(view, "m_CountNumText")).text);
                Assert.Equal("LINE", ((Text)MenuRig.Get(view, "m_CountStrText")).text);
                // Count 2 and first id 200 show the friend list is kept in reply order although
                // the line tab is the one shown.
                Assert.Equal(2, ((List<FriendListData>)MenuRig.Get(view, "m_FriendList")).Count);
                Assert.Equal(200UL, ((List<FriendListData>)MenuRig.Get(view, "m_FriendList"))[0].FriendUserId);
            }
        }

        // A found player id gives the user's id; his full data comes from the second call and goes to the
        // search menu's callback.
        [Fact]
        public void SearchFindsTheUserThenReadsHisInfo()
        {
            // friend/search returns only userId and name; every other path gets the full info with
            // level 12 and friendStatus 11.
            using (var rig = new SocialRig(c => c.Path == "friend/search"
                ? new Dictionary<string, object> { { "userId", "2000001" }, { "name", "Bob" } }
                : new Dictionary<string, object> { { "userId", "2000001" }, { "name", "Bob" }, { "level", 12 }, { "guildName", "G" }, { "friendStatus", 11 } }))
            {
                var search = new GameObject("FriendUserSearch").AddComponent<FriendUserSearch>();
                UserInfoData found = null;
                // The callback is set before Init so the result has somewhere to go.
                search.SetSearchCallback(d => found = d);
                // "4711" is the typed player id, which differs from the user id the search
                // returns; the asserts tell the two apart.
                search.Init("4711");

                Assert.True(rig.RunUntilCalls(2, () => found != null));
                Assert.Equal("friend/search", rig.Calls[0].Path);
                Assert.Equal("4711", rig.Calls[0].Params["playerId"].ToString());
                Assert.Equal("user/getUserInfo", rig.Calls[1].Path);
                // The second call's friendUserId is the userId the first reply returned.
                Assert.Equal("2000001", rig.Calls[1].Params["friendUserId"].ToString());
                Assert.Equal(2000001UL, found.UserId);
                Assert.Equal("Bob", found.Name);
                Assert.Equal(12U, found.Level);
                // The test expects friendStatus 11 to read as approval pending.
                Assert.True(found.IsFriendApprovalPending());
                // A successful search raises no alert.
                Assert.Empty(MenuRig.Alerts());
            }
        }

        // Input that is no player id sends nothing and shows an alert; a search the server refuses shows its
        // message and asks for no user info.
        [Fact]
        public void SearchRefusesBadInputAndStopsOnAServerError()
        {
            // Every reply carries the same popupData message; it matters once Server.Code marks
            // the reply as an error.
            using (var rig = new SocialRig(c => new Dictionary<string, object> { { "popupData", new Dictionary<string, object> { { "message", "no such player" } } } }))
            {
                var search = new GameObject("FriendUserSearch").AddComponent<FriendUserSearch>();
                UserInfoData found = null;
                search.SetSearchCallback(d => found = d);
                // "12a" contains a letter, so it is refused on the client: after five frames there
                // is still no call, and there is one alert.
                search.Init("12a");
                FrameDriver.Step(5);
                Assert.Empty(rig.Calls);
                Assert.Single(MenuRig.Alerts());
                // Dismissed so the later check sees only the server's alert.
                MenuRig.Alerts()[0].Dismiss();

                // From here replies fail, and their popupData message is what gets shown.
                rig.Server.Code = 1;
                search.Init("99");
                Assert.True(rig.RunUntilCalls(1, () => MenuRig.Alerts().Exists(a => a.m_MessageTxt.text == "no such player")));
                // Extra frames give a follow-up user/getUserInfo time to appear; the single call
                // and the null result show none was made.
                FrameDriver.Step(10);
                Assert.Single(rig.Calls);
                Assert.Null(found);
            }
        }

        // UserDetailView asks for the user's info; when the server refuses, its message is shown and closing
        // the alert closes the view, whose close callback the caller reads.
        [Fact]
        public void UserDetailClosesAfterAFailedInfoCall()
        {
            using (var rig = new SocialRig(c => new Dictionary<string, object> { { "popupData", new Dictionary<string, object> { { "message", "gone" } } } }))
            {
                // Code 3 makes the info call fail.
                rig.Server.Code = 3;
                // Kept inactive, as with the friend list prefab.
                var prefab = MenuRig.Inactive<UserDetailView>("UserDetailView");
                Resources.Provide("Common/Popup/View/UserDetailView", prefab);
                object closed = null;
                // The close callback receives the closed view as an object.
                UserDetailView view = MenuManager.OpenPopup<UserDetailView>(v => v.Initialize(2000001, false, UserDetailView.eUserDetailType.Information, o => closed = o));

                Assert.True(rig.RunUntilCalls(1, () => MenuRig.Alerts().Count > 0));
                Assert.Equal("user/getUserInfo", rig.Calls[0].Path);
                Assert.Equal("2000001", rig.Calls[0].Params["friendUserId"].ToString());
                AlertDialog alert = MenuRig.Alerts()[0];
                Assert.Equal("gone", alert.m_MessageTxt.text);
                ((Button[])MenuRig.Get(alert, "m_Buttons"))[(int)AlertDialog.eButton.Positive].onClick.Invoke();
                FrameDriver.Step(30);
                // The callback receiving this same view is how the caller learns it closed.
                Assert.Same(view, closed);
                // A view whose load failed reports no friend action.
                Assert.False(view.IsFriendAction());
            }
        }

        // The friend tab shows the friend count against the limit and clears the friend badge once: a refused
        // clear leaves the badge and is tried again on the next visit, a done one is not sent again.
        [Fact]
        public void FriendTabCountsAndClearsTheBadgeOnce()
        {
            // Only friend/friendList has a body; friend/removeBadge is answered with null.
            using (var rig = new SocialRig(c => c.Path == "friend/friendList"
                ? new Dictionary<string, object> { { "friendList", new List<object> { Friend("200", "A"), Friend("201", "B") } } }
                : null))
            {
                Resources.Provide("Common/Popup/View/FriendListView", FriendListPrefab());
                var badges = new List<bool>();
                FriendListView view = MenuManager.OpenPopup<FriendListView>(v => v.Initialize(FriendListView.eFriendListViewMenu.FriendListMenu, true, badges.Add), Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
                Assert.True(rig.RunUntilCalls(1, () => !((GameObject)MenuRig.Get(view, "m_LoadingObject")).activeSelf));
                var badge = (GameObject)MenuRig.Get(view, "m_FriendBadge");
                // The badge shows after the first load.
                Assert.True(badge.activeSelf);

                // Code 9 makes the next reply, the badge clear, fail.
                rig.Server.Code = 9;
                view.OnClickFriendTab();
                // The count text changes on the click, before any reply: 2 friends against 100.
                Assert.Equal("2/100", ((Text)MenuRig.Get(view, "m_CountNumText")).text);
                Assert.Equal("Friends", ((Text)MenuRig.Get(view, "m_CountStrText")).text);
                Assert.True(rig.RunUntilCalls(2, () => !((GameObject)MenuRig.Get(view, "m_LoadingObject")).activeSelf));
                Assert.Equal("friend/removeBadge", rig.Calls[1].Path);
                // After the failed clear the badge stays on and the callback is not called.
                Assert.True(badge.activeSelf);
                Assert.Empty(badges);

                // Code back to 0; leaving the friend tab and returning retries the clear.
                rig.Server.Code = 0;
                view.OnClickLineFriendTab();
                view.OnClickFriendTab();
                // The third call hides the badge, and the callback gets false exactly once.
                Assert.True(rig.RunUntilCalls(3, () => !badge.activeSelf));
                Assert.Equal(new[] { false }, badges);
                // Another visit after a clear that went through sends nothing, so the count stays
                // at 3 after ten frames.
                view.OnClickLineFriendTab();
                view.OnClickFriendTab();
                FrameDriver.Step(10);
                Assert.Equal(3, rig.Calls.Count);
            }
        }
    }
}
