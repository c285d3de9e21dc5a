using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // Job 14: the bar's gacha, rental list and scout, and what they leave in the player's stores.
    [Collection("frames")]
    public class BarTests
    {
        static List<object> Units(params (int userUnitId, int unitId, int count, int rental)[] units)
        {
            var list = new List<object>();
            foreach (var u in units) list.Add(D("userUnitId", u.userUnitId, "unitId", u.unitId, "level", 1, "maxLevel", 10, "count", u.count, "rentalFlag", u.rental, "haveAvatarNoCsv", "0"));
            return list;
        }

        static readonly List<object> Items = new List<object> { D("id", 1, "itemId", 102, "count", 250), D("id", 2, "itemId", 100, "count", 20), D("id", 3, "itemId", 5000, "count", 4) };

        static void Masters()
        {
            MasterUnit.Release();
            MasterUnit.CreateFromJson(MiniJSON.Json.Serialize(new List<object> { D("unitId", 7, "name", "Seven"), D("unitId", 8, "name", "Eight") }));
        }

        [Fact]
        public void Rental_list_opens_with_the_lineup_change_time_and_the_players_gold()
        {
            var server = Boot(c => c.Path == "bar/rentalList"
                ? D("rentalUnitList", new List<object>(), "changeTime", "2026/12/15 10:00:00") : null);
            try
            {
                Masters();
                PlayerManager.Instance.UpdateUserItemList(Items);
                int ownerShown = 0;
                RentalListView view = Make<RentalListView>(v => Set(v, "m_ListParts", ListPart<RentalListComponent>()));
                view.Initialize("", "", "", () => ownerShown++);
                view.OnPreShow();
                view.OnPostShow();
                Wait(server, 1, () => view.m_RentalChangeTime != DateTime.MinValue);
                Assert.Equal("bar/rentalList", server.Calls[0].Path);
                Assert.Equal("42", server.Calls[0].Params["userId"]);
                Assert.Equal(new DateTime(2026, 12, 15, 10, 0, 0), view.m_RentalChangeTime);
                Assert.Equal(2, ownerShown);
                Assert.Equal(TorokkoUtil.GetSpaceFormatGold(270), ((Text)typeof(RentalListView).GetField("m_PlayerGoldText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view)).text);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Gacha_draw_replaces_the_players_units_and_currency()
        {
            var server = Boot(c => c.Path == "bar/execGacha" ? D("userUnitList", Units((11, 7, 1, 0), (12, 8, 2, 0)), "userItemList", Items) : null);
            try
            {
                Masters();
                PlayerManager.Instance.UpdateUserUnitList(Units((10, 8, 1, 0)));
                // as BarMenu.ExecuteGacha draws a kind
                var api = new NetworkAPI_BarExecGacha();
                bool ok = false;
                api.Run(2, a => ok = true, a => { });
                Wait(server, 1, () => ok);
                Assert.Equal("2", server.Calls[0].Params["kind"]);
                var units = PlayerManager.Instance.userUnitList;
                Assert.Equal(new ulong[] { 11, 12 }, new List<ulong>(units.Keys).ToArray());
                Assert.Equal("Eight", units[12].Name);
                Assert.Equal(270, PlayerManager.Instance.myData.gold);
                Assert.Equal(4, Assert.Single(PlayerManager.Instance.userItemList.Values).count);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Scout_with_no_units_in_the_reply_keeps_the_players_units()
        {
            var server = Boot(c => c.Path == "bar/scoutUnit" ? D("userUnitList", new List<object>(), "userItemList", Items) : null);
            try
            {
                Masters();
                PlayerManager.Instance.UpdateUserUnitList(Units((10, 8, 1, 0)));
                var api = new NetworkAPI_BarScoutUnit();
                bool ok = false;
                api.Run(8, 3, a => ok = true, a => { });
                Wait(server, 1, () => ok);
                Assert.Equal(("8", "3"), ((string)server.Calls[0].Params["unitId"], (string)server.Calls[0].Params["count"]));
                Assert.True(PlayerManager.Instance.userUnitList.ContainsKey(10));
                Assert.Equal(270, PlayerManager.Instance.myData.gold);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }
    }
}
