/*
 * Drives the chat menu that MenuManager builds from a prefab, against a scripted local server.
 * Each test's reply function answers by path, and the rig records every call, so the tests can
 * check the order of chat/groupList, chat/list and chat/send and their parameters. Message, Groups
 * and Group build reply dictionaries with the server's field names. ChatMenuPrefab fills the
 * menu's serialized fields before MenuManager opens it. One test covers reading groups, the first
 * poll, a send and the 2 s polling. Another covers the chat view opened from the menu, and the
 * last covers refused, blank and too-long sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Chat. The chat menu MenuManager makes from its prefab: chat/groupList, then chat/list polled
    // every 2 s from the last chat id it holds, chat/send for a reserved message.
    [Collection("frames")]
    public class ChatTests
    {
        /// <summary>
        /// Builds one chat/list entry for the given group. id becomes chatId, which orders the
        /// menu's list and is sent back as lastChatId on the next poll. Every other field is fixed,
        /// so all entries look alike apart from group, id and text.
        /// </summary>
        internal static Dictionary<string, object> Message(ulong group, uint id, string text)
        {
            return new Dictionary<string, object> { { "chatGroupId", group }, { "userId", 2000001 }, { "name", "Bob" }, { "kind", 1 }, { "message", text }, { "chatId", id }, { "registDate", "2026/12/14 03:00:00" } };
        }

        /// <summary>
        /// Wraps the given group dictionaries as the chatGroupList that a chat/groupList reply
        /// carries. With no arguments the list is empty.
        /// </summary>
        internal static Dictionary<string, object> Groups(params object[] groups)
        {
            return new Dictionary<string, object> { { "chatGroupList", new List<object>(groups) } };
        }

        /// <summary>
        /// Builds one group entry. kind is what IsChatKind is checked against: the test below
        /// treats kind 1 as Guild and kind 0 as not Guild.
        /// </summary>
        internal static Dictionary<string, object> Group(ulong id, int kind, string name)
        {
            return new Dictionary<string, object> { { "chatGroupId", id }, { "kind", kind }, { "name", name }, { "memberCount", 3 } };
        }

        // The chat menu's prefab: canvas group, the two backgrounds, the open button and the input.
        internal static ChatMenu ChatMenuPrefab()
        {
            // Every field is set on this object before MenuManager makes the menu from it. The
            // opened menu is fetched afterwards through GetChatMenu.
            var chat = MenuRig.Inactive<ChatMenu>("ChatMenu");
            chat.gameObject.AddComponent<CanvasGroup>();
            MenuRig.Set(chat, "m_AnimationRoot", MenuRig.Child<RectTransform>(chat.transform).gameObject);
            // m_BgList takes an array, here the two background objects.
            MenuRig.Set(chat, "m_BgList", new[] { MenuRig.Child<RectTransform>(chat.transform).gameObject, MenuRig.Child<RectTransform>(chat.transform).gameObject });
            MenuRig.Set(chat, "m_OpenButton", MenuRig.Child<Button>(chat.transform));
            MenuRig.Set(chat, "m_InputField", MenuRig.Child<InputField>(chat.transform));
            MenuRig.Set(chat, "m_InputDisabler", MenuRig.Child<Image>(chat.transform));
            return chat;
        }

        [Fact]
        public void ChatMenuReadsTheGroupsPollsTheFirstAndSends()
        {
            // groupList returns two groups, All with id 0 first. The first poll, with lastChatId
            // "0", returns ids 7 then 5. Any later poll returns only id 9. Every other path,
            // chat/send included, is answered with null.
            using (var rig = new SocialRig(c =>
            {
                switch (c.Path)
                {
                    case "chat/groupList": return Groups(Group(0, 0, "All"), Group(55, 1, "Guild"));
                    case "chat/list":
                        return c.Params["lastChatId"].ToString() == "0"
                            ? new Dictionary<string, object> { { "chatList", new List<object> { Message(0, 7, "hi"), Message(0, 5, "first") } } }
                            : new Dictionary<string, object> { { "chatList", new List<object> { Message(0, 9, "hello") } } };
                    default: return null;
                }
            }))
            {
                // The prefab must be in place before OpenChatMenu, since the menu is made from it
                // there.
                MenuRig.Set(rig.Menu, "m_PrefabChatMenu", ChatMenuPrefab());
                rig.Menu.OpenChatMenu(true, (int)eScreenId.MainMenu);
                ChatMenu chat = rig.Menu.GetChatMenu();

                // Waits for the group list and the first poll, and for both messages to be stored.
                Assert.True(rig.RunUntilCalls(2, () => chat.ChatDataList.Count == 2));
                Assert.True(chat.initialized);
                Assert.Equal("chat/groupList", rig.Calls[0].Path);
                Assert.Equal("chat/list", rig.Calls[1].Path);
                // The first poll is for group 0, the first group in the reply.
                Assert.Equal("0", rig.Calls[1].Params["chatGroupId"].ToString());
                // The messages arrived as 7 then 5 but are held in chatId order.
                Assert.Equal(new ulong[] { 5, 7 }, chat.ChatDataList.ConvertAll(d => d.ChatId).ToArray());
                Assert.True(chat.IsChatKind(55, BaseChatMenu.eChatKind.Guild));
                Assert.False(chat.IsChatKind(0, BaseChatMenu.eChatKind.Guild));

                NetworkAPI_Base sent = null;
                // Passes the text, a flag and a success callback that receives the API object of
                // the send.
                chat.ReserveSendingMessage("hello", true, api => sent = api);
                // The send is followed at once by a poll, so there are four calls in total. That
                // poll asks from id 7, the highest id held, and its reply adds id 9 as the third
                // entry.
                Assert.True(rig.RunUntilCalls(4, () => chat.ChatDataList.Count == 3));
                Assert.NotNull(sent);
                LocalGameServer.Call send = rig.Calls[2];
                Assert.Equal("chat/send", send.Path);
                Assert.Equal("hello", send.Params["message"]);
                // This send carries msgKind 1.
                Assert.Equal("1", send.Params["msgKind"].ToString());
                Assert.Equal("chat/list", rig.Calls[3].Path);
                Assert.Equal("7", rig.Calls[3].Params["lastChatId"].ToString());
                Assert.Equal("hello", chat.ChatDataList[2].Message);

                // polling goes on every 2 s of game time
                float start = Time.time;
                // Waits for a fifth call with no extra condition. The elapsed game time of about 2
                // s shows the poll is timed, not triggered by the send.
                Assert.True(rig.RunUntilCalls(5, null, 150));
                Assert.Equal("chat/list", rig.Calls[4].Path);
                Assert.InRange(Time.time - start, 1.5f, 2.5f);
            }
        }

        /// <summary>
        /// Fills the chat view's serialized fields. The test below registers it under the resource
        /// path from which the menu loads the view.
        /// </summary>
        static ChatView ChatViewPrefab()
        {
            var view = MenuRig.Inactive<ChatView>("ChatView");
            Transform t = view.transform;
            MenuRig.Set(view, "m_objNativeKeyboardBtn", MenuRig.Child<RectTransform>(t).gameObject);
            MenuRig.Set(view, "m_Title", MenuRig.Child<Text>(t));
            MenuRig.Set(view, "m_ChatGroupImg", MenuRig.Child<Image>(t));
            MenuRig.Set(view, "m_NewChatImg", MenuRig.Child<Image>(t));
            MenuRig.Set(view, "m_ScrollRect", MenuRig.Child<ScrollRect>(t));
            MenuRig.Set(view, "m_Component", MenuRig.Child<ChatComponent>(t));
            MenuRig.Set(view, "m_InputField", MenuRig.Child<InputField>(t));
            MenuRig.Set(view, "m_InputDisabler", MenuRig.Child<Image>(t));
            return view;
        }

        /// <summary>
        /// Opens the chat menu as the first test does. It waits until the two opening calls are
        /// recorded and the menu reports IsAbleToConnect, so later sends are not refused for being
        /// early.
        /// </summary>
        static ChatMenu OpenChatMenu(SocialRig rig)
        {
            MenuRig.Set(rig.Menu, "m_PrefabChatMenu", ChatMenuPrefab());
            rig.Menu.OpenChatMenu(true, (int)eScreenId.MainMenu);
            ChatMenu chat = rig.Menu.GetChatMenu();
            Assert.True(rig.RunUntilCalls(2, () => chat.IsAbleToConnect));
            return chat;
        }

        // The chat view opened from the chat menu shows the menu's current group, marks another group's
        // unread chat, and sends through the menu's chat/send; the menu knows the open view until it closes.
        [Fact]
        public void ChatViewWorksOnTheMenusGroups()
        {
            // Only groupList gets a reply. The guild entry is a copy of Group(55, 1, "Guild") with
            // isBatch 1 added. chat/list gets null, so no messages are held.
            using (var rig = new SocialRig(c => c.Path == "chat/groupList"
                ? Groups(Group(0, 0, "All"), new Dictionary<string, object>(Group(55, 1, "Guild")) { { "isBatch", 1 } })
                : null))
            {
                ChatMenu chat = OpenChatMenu(rig);
                // Registers the view prefab at the path the menu loads it from, before
                // OpenChatView asks for it.
                Resources.Provide("Common/Popup/View/ChatView", ChatViewPrefab());
                chat.OpenChatView();
                // Gives the view two frames to open and fill its title from the menu's current
                // group.
                FrameDriver.Step(2);
                ChatView view = (ChatView)UnityEngine.Object.FindObjectOfType(typeof(ChatView));
                Assert.Equal("All", ((Text)MenuRig.Get(view, "m_Title")).text);
                Assert.True(((Image)MenuRig.Get(view, "m_NewChatImg")).gameObject.activeSelf);
                Assert.False(chat.IsChatViewInitCreateList);

                var input = (InputField)MenuRig.Get(view, "m_InputField");
                input.text = "yo";
                // Counts the calls made so far so the wait is relative to them; the opening calls
                // are already recorded.
                int before = rig.Calls.Count;
                view.OnClickSendMessage();
                // The input is cleared once the send completes.
                Assert.True(rig.RunUntilCalls(before + 1, () => input.text == ""));
                LocalGameServer.Call send = rig.Calls.Find(c => c.Path == "chat/send");
                Assert.Equal("yo", send.Params["message"]);
                // Group 0 is the menu's current group, the first in the list.
                Assert.Equal("0", send.Params["chatGroupId"].ToString());
                // The input disabler, shown while a send is pending, is hidden again, so the input
                // is usable.
                Assert.False(((Image)MenuRig.Get(view, "m_InputDisabler")).gameObject.activeSelf);

                // After the view is dismissed and 30 frames pass, the menu reports the view closed
                // again through IsChatViewInitCreateList.
                view.Dismiss();
                FrameDriver.Step(30);
                Assert.True(chat.IsChatViewInitCreateList);
            }
        }

        // A refused send shows the server's message, gives the input back and frees the slot for the next
        // message; a message too long or blank is never sent.
        [Fact]
        public void SendRefusedOrInvalidLeavesTheMenuReady()
        {
            // groupList has a single group. chat/send always returns popupData with the message
            // "muted", which shows only while the server's Code refuses the call.
            using (var rig = new SocialRig(c => c.Path == "chat/groupList" ? Groups(Group(0, 0, "All"))
                : c.Path == "chat/send" ? new Dictionary<string, object> { { "popupData", new Dictionary<string, object> { { "message", "muted" } } } } : null))
            {
                ChatMenu chat = OpenChatMenu(rig);
                int failed = 0;
                // The fourth argument is the failure callback.
                chat.ReserveSendingMessage(" ", true, null, api => failed++);
                chat.ReserveSendingMessage(new string('a', 129), true, null, api => failed++);
                // Of the blank and the 129-character message, one fails at once. The other opens a
                // single alert, and its failure callback runs only after that alert is dismissed,
                // which takes failed from 1 to 2.
                Assert.Equal(1, failed);
                Assert.Single(MenuRig.Alerts());
                MenuRig.Alerts()[0].Dismiss();
                FrameDriver.Step(10);
                Assert.Equal(2, failed);

                // Code 5 makes the server refuse the send. The failure callback runs and the
                // popupData message is shown in an alert. Only this one chat/send was recorded, so
                // neither invalid message reached the server.
                rig.Server.Code = 5;
                chat.ReserveSendingMessage("hey", true, null, api => failed++);
                Assert.True(rig.RunUntilCalls(1, () => failed == 3));
                Assert.Contains(MenuRig.Alerts(), a => a.m_MessageTxt.text == "muted");
                Assert.Single(rig.Calls.FindAll(c => c.Path == "chat/send"));

                // With Code back to 0 the next reserved message is sent, which shows the refused
                // one did not keep the send slot.
                rig.Server.Code = 0;
                bool sent = false;
                chat.ReserveSendingMessage("again", true, api => sent = true);
                Assert.True(rig.RunUntilCalls(1, () => sent));
                Assert.Equal("again", rig.Calls.FindLast(c => c.Path == "chat/send").Params["message"]);
            }
        }
    }
}
