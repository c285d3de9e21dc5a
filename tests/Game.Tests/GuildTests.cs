using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Job 18: guild. GuildMenu as the guild scene's screen: guild/info, the guild chat, guild/loginMemberList.
    [Collection("frames")]
    public class GuildTests
    {
        static Dictionary<string, object> Member(uint id, string name)
        {
            return new Dictionary<string, object> { { "userId", id }, { "name", name }, { "guildMemberKind", 1 }, { "memberKind", 0 }, { "level", 10 } };
        }

        static Dictionary<string, object> GuildInfo()
        {
            return new Dictionary<string, object> {
                { "guildData", new Dictionary<string, object> { { "guildId", 77 }, { "name", "Rails" }, { "iconId", 3 }, { "classKind", 2 }, { "ranking", 5 }, { "masterUserName", "Bob" } } },
                { "requestCount", 2 },
                { "guildMemberList", new List<object> { Member(2000001, "Bob"), Member((uint)SocialRig.MyUserId, "Me") } } };
        }

        static GuildMenu GuildMenuOnScreen(out GuildChatMenu chat)
        {
            var menu = SocialRig.Inactive<GuildMenu>("GuildMenu");
            menu.screenState = eScreenId.GuildTopMenu;
            Transform t = menu.transform;
            SocialRig.Set(menu, "m_TxtGuildName", SocialRig.Child<Text>(t));
            SocialRig.Set(menu, "m_TxtGuildMemberCount", SocialRig.Child<Text>(t));
            SocialRig.Set(menu, "m_TxtRequestBadge", SocialRig.Child<Text>(t));
            SocialRig.Set(menu, "m_ObjRequestBadge", SocialRig.Child<RectTransform>(t).gameObject);
            var icon = SocialRig.Child<IconComponent>(t);
            SocialRig.Set(icon, "m_IconImage", SocialRig.Child<Image>(icon.transform));
            SocialRig.Set(menu, "m_GuildIcon", icon);
            SocialRig.Set(menu, "m_GuildRankIcon", SocialRig.Child<GuildRankIconComponent>(t));
            var members = SocialRig.Child<GuildChatMemberListComponent>(t);
            var list = SocialRig.Child<ListView>(SocialRig.Child<ScrollRect>(members.transform).transform);
            SocialRig.Set(list, "m_PrefabListItem", SocialRig.Inactive<GuildMemberListItem>("GuildMemberListItem").GetComponent<RectTransform>());
            SocialRig.Set(members, "m_ListView", list);
            SocialRig.Set(menu, "m_GuildChatMemberListComp", members);
            chat = SocialRig.Child<GuildChatMenu>(t);
            SocialRig.Set(chat, "m_InputField", SocialRig.Child<InputField>(chat.transform));
            SocialRig.Set(chat, "m_InputDisabler", SocialRig.Child<Image>(chat.transform));
            SocialRig.Set(menu, "m_GuildChatMenu", chat);
            return menu;
        }

        [Fact]
        public void GuildMenuShowsTheGuildStartsItsChatAndPollsWhoIsOnline()
        {
            using (var rig = new SocialRig(c =>
            {
                switch (c.Path)
                {
                    case "guild/info": return GuildInfo();
                    case "chat/groupList": return ChatTests.Groups(ChatTests.Group(0, 0, "All"), ChatTests.Group(55, 1, "Rails"));
                    case "chat/list": return new Dictionary<string, object> { { "chatList", new List<object> { ChatTests.Message(55, 3, "gm") } } };
                    case "guild/loginMemberList": return new Dictionary<string, object> { { "loginMemberList", new List<object> { new Dictionary<string, object> { { "userId", 2000001 } } } } };
                    default: return null;
                }
            }))
            {
                new GameObject("TutorialController").AddComponent<TutorialController>();
                GuildMenu menu = GuildMenuOnScreen(out GuildChatMenu chat);
                menu.gameObject.SetActive(true);

                Assert.True(rig.RunUntilCalls(1, () => ((Text)SocialRig.Get(menu, "m_TxtGuildName")).text == "Rails"));
                Assert.Equal("guild/info", rig.Calls[0].Path);
                Assert.True(rig.RunUntilCalls(3, () => rig.Calls.Exists(c => c.Path == "guild/loginMemberList") && chat.ChatDataList.Count == 1));
                Assert.Equal(55UL, chat.CurrentChatGroupId);
                Assert.Equal("gm", chat.ChatDataList[0].Message);
                Assert.Equal("77", rig.Calls.Find(c => c.Path == "guild/loginMemberList").Params["guildId"].ToString());
                Assert.Equal("2", ((Text)SocialRig.Get(menu, "m_TxtRequestBadge")).text);
                Assert.True(((GameObject)SocialRig.Get(menu, "m_ObjRequestBadge")).activeSelf);
            }
        }
    }
}
