/*
 * Tests the bar screens against a fake server started by Boot, whose handler returns a reply body
 * for a path or null for any other path. Each test reloads the unit master, seeds the player's
 * stores, and runs a menu or a network API. It then waits for the server call and checks the
 * request's params and what PlayerManager holds. Finally it disposes the server and resets the
 * rig, so the shared singletons start clean for the next test. Tests in the xUnit collection
 * "frames" don't run in parallel with each other, since they share frame stepping and singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The bar's gacha, rental list and scout, and what they leave in the player's stores.
    [Collection("frames")]
    public class BarTests
    {
        /// <summary>
        /// Builds unit rows as the server sends them, each at level 1 with max level 10. A rental
        /// value of 0 is what these tests use for a unit not on loan.
        /// </summary>
        static List<object> Units(params (int userUnitId, int unitId, int count, int rental)[] units)
        {
            var list = new List<object>();
            foreach (var u in units) list.Add(D("userUnitId", u.userUnitId, "unitId", u.unitId, "level", 1, "maxLevel", 10, "count", u.count, "rentalFlag", u.rental, "haveAvatarNoCsv", "0"));
            return list;
        }

        /// <summary>
        /// The tests expect the player's gold to be 270 after these rows are loaded, which is 250 +
        /// 20 from the first two rows. The itemId 5000 row, with count 4, is the one left in
        /// userItemList.
        /// </summary>
        static readonly List<object> Items = new List<object> { D("id", 1, "itemId", 102, "count", 250), D("id", 2, "itemId", 100, "count", 20), D("id", 3, "itemId", 5000, "count", 4) };

        /// <summary>
        /// Release clears any master an earlier test loaded, then units 7 and 8 are loaded so names
        /// resolve; for example, unit 8 becomes "Eight".
        /// </summary>
        static void Masters()
        {
            MasterUnit.Release();
            MasterUnit.CreateFromJson(MiniJSON.Json.Serialize(new List<object> { D("unitId", 7, "name", "Seven"), D("unitId", 8, "name", "Eight") }));
        }

        [Fact]
        public void Rental_list_opens_with_the_lineup_change_time_and_the_players_gold()
        {
            // Only bar/rentalList gets a reply: one offered entry for unit 7 and the lineup change
            // time. Every other path gets null.
            var server = Boot(c => c.Path == "bar/rentalList"
                ? D("rentalUnitList", new List<object> { D("unitId", 7, "price", 90, "level", 1) }, "changeTime", "2026/12/15 10:00:00") : null);
            try
            {
                Masters();
                PlayerManager.Instance.UpdateUserItemList(Items);
                int ownerShown = 0;
                // the prefabs' parts the list, its entry's detail and the rental popup read (icons, images with an atlas, bars)
                Func<IconComponent> icon = () => Make<IconComponent>(i => Set(i, "m_BgImage", null));
                Func<UnityUI.AlphaSplitImage> img = () => Make<UnityUI.AlphaSplitImage>(i => Set(i, "m_Atlas", new UnityUI.AlphaSplitAtlas()));
                var mini = Make<UnitDetailProfileMini>(m =>
                {
                    Wire(m, "m_SelectNumImage");
                    Set(m, "m_AppealUnit", Make<AppealUnit>());
                    Set(m, "m_SourceAtlas", Make<UnityUIAtlas>(a => a.SetSprites(new Sprite[0])));
                    Set(m, "m_NameAnimator", null); Set(m, "m_StatusAnimator", null);
                    Set(m, "m_CommandButtonMiniList", Enumerable.Range(0, 4).Select(_ => Child<UnitCommandButtonMini>(m.transform)).ToList());
                });
                // the list's row: one cell (its level as text); a scroll area one cell wide
                var cell = Make<RentalListItem>(c => { Set(c, "m_UnitIcon", icon()); foreach (string f in new[] { "m_LevelRoot", "m_UnitType", "m_Element" }) Set(c, f, null); });
                var parts = ListPart<RentalListComponent>();
                var rows = (List<RectTransform>)Get(Get(parts, "m_ListView"), "mListItemList");
                rows.Clear();   // Fill's bare rows: the list has built none
                Set(Get(parts, "m_ListView"), "m_PrefabListItem", Make<RentalListBaseItem>(r => Set(r, "m_CellList", new List<RentalListItem> { cell })).GetComponent<RectTransform>());
                ((RectTransform)Get(parts, "m_ScrollRect")).sizeDelta = new Vector2(156, 400);
                var profile = Make<UnitDetailProfileWithGrouping>(p =>
                {
                    Set(p, "m_UnitIcon", icon());
                    foreach (string f in new[] { "m_Element", "m_TypeIcon" }) Set(p, f, img());
                    foreach (var (f, t) in new[] { ("m_HPBar", StatusBar.eStatusBarType.HP), ("m_AttackBar", StatusBar.eStatusBarType.Attack), ("m_DefenceBar", StatusBar.eStatusBarType.Defence) }) Set(p, f, Make<StatusBar>(b => b.SetStatusBarType(t)));
                    Set(p, "m_AbilityItem", Make<UnitAbilityItem>(a => Set(a, "m_AbilityIcon", img())));
                    Set(p, "m_CommandItemPrefab", Make<UnitCommandItem>(c => Set(c, "m_IconBg", img())));
                });
                Resources.Provide("Common/Popup/View/UnitDetailView", Make<UnitDetailView>(v => { Wire(v, "m_ChangeSelectUnitButton", "m_RentalButton"); Set(v, "m_UnitDetail", profile); Set(v, "m_RentalOuterImage", img()); Set(v, "m_RentalInnerImage", img()); }).gameObject);
                Resources.Provide("Common/Popup/View/RentalPopup", Make<RentalPopup>(v => Set(v, "m_UnitIcon", icon())).gameObject);
                RentalListView view = Make<RentalListView>(v => { Set(v, "m_ListParts", parts); Set(v, "m_UnitDetail", mini); });
                // The owner callback only counts its calls; the test expects 2 once the list is
                // shown and answered.
                view.Initialize("", "", "", () => ownerShown++);
                view.OnPreShow();
                view.OnPostShow();
                // Waits for one server call and for the reply's change time to be parsed into the
                // view, since it stays DateTime.MinValue until then.
                Wait(server, 1, () => view.m_RentalChangeTime != DateTime.MinValue);
                Assert.Equal("bar/rentalList", server.Calls[0].Path);
                // The params arrive as strings, so the user id is compared as "42".
                Assert.Equal("42", server.Calls[0].Params["userId"]);
                Assert.Equal(new DateTime(2026, 12, 15, 10, 0, 0), view.m_RentalChangeTime);
                Assert.Equal(2, ownerShown);
                // The expected gold text comes from the game's own formatter applied to 270, so
                // the test holds whatever that format is.
                Assert.Equal(TorokkoUtil.GetSpaceFormatGold(270), ((Text)typeof(RentalListView).GetField("m_PlayerGoldText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view)).text);

                // the entry's cell tapped, its detail opened (the info button), and the detail's rental button
                ((IconComponent)Get(((List<RentalListItem>)Get(rows[0].GetComponent<RentalListBaseItem>(), "m_CellList"))[0], "m_UnitIcon")).OnClickIcon();
                view.OnClickInfo();
                // Thirty frames let the popup finish opening before its fields are read.
                FrameDriver.Step(30);
                var detail = (UnitDetailView)Get(view, "m_UnitDetailPopup");
                var rental = (TorokkoButton)Get(detail, "m_RentalButton");
                // For a unit offered for rent, the detail's rental button must be both shown and
                // enabled.
                Assert.True(rental.gameObject.activeSelf && rental.interactable);
                // The rental button is pressed through OnClickSelectUnit; after more frames
                // RentalPopup must be open.
                detail.OnClickSelectUnit();
                FrameDriver.Step(30);
                Assert.True(MenuManager.Instance.IsOpenPopup<RentalPopup>());
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Gacha_draw_replaces_the_players_units_and_currency()
        {
            // The gacha reply holds units 11 and 12 (unit 12 being two of unit 8) plus the Items
            // rows.
            var server = Boot(c => c.Path == "bar/execGacha" ? D("userUnitList", Units((11, 7, 1, 0), (12, 8, 2, 0)), "userItemList", Items) : null);
            try
            {
                Masters();
                // Unit 10 is seeded so the test can show the draw replaces the list rather than
                // adding to it: afterwards only 11 and 12 remain, in reply order.
                PlayerManager.Instance.UpdateUserUnitList(Units((10, 8, 1, 0)));
                // as BarMenu.ExecuteGacha draws a kind
                var api = new NetworkAPI_BarExecGacha();
                bool ok = false;
                // Kind 2 reaches the server as the string "2".
                api.Run(2, a => ok = true, a => { });
                Wait(server, 1, () => ok);
                Assert.Equal("2", server.Calls[0].Params["kind"]);
                var units = PlayerManager.Instance.userUnitList;
                Assert.Equal(new ulong[] { 11, 12 }, new List<ulong>(units.Keys).ToArray());
                Assert.Equal("Eight", units[12].Name);
                // Gold is again 250 + 20 = 270, and only the count-4 row stays among the items.
                Assert.Equal(270, PlayerManager.Instance.myData.gold);
                Assert.Equal(4, Assert.Single(PlayerManager.Instance.userItemList.Values).count);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        // A list cell whose prefab writes the level as text and has no level image: the rest of the
        // cell (here the rental marks of a unit not on loan) is still filled.
        [Fact]
        public void Cell_with_its_level_as_text_only_is_filled()
        {
            var server = Boot(c => null);
            try
            {
                Masters();
                var cell = Make<RentalListItem>(c =>
                {
                    Set(c, "m_UnitIcon", Make<IconComponent>(i => Set(i, "m_BgImage", null)));
                    Set(c, "m_LevelAlphaImage", Make<UnityUI.AlphaSplitImage>(i => Set(i, "m_Atlas", new UnityUI.AlphaSplitAtlas())));
                    foreach (string f in new[] { "m_UnitType", "m_Element" }) Set(c, f, null);
                });
                // The cell is filled at level 3 with rental flag 0, and the atlas loader returns
                // an empty atlas for any name.
                cell.Initialize(0, new UserUnitData(D("userUnitId", 10, "unitId", 7, "level", 3, "maxLevel", 10, "rentalFlag", 0, "haveAvatarNoCsv", "0")), name => new UnityUI.AlphaSplitAtlas());
                // m_LevelRoot is left as the prefab made it, not set to null as in the list test,
                // and must end up active. The rental icon must stay hidden for a unit not on loan.
                Assert.True(((GameObject)Get(cell, "m_LevelRoot")).activeSelf);
                Assert.False(((GameObject)Get(cell, "m_RentalIconObj")).activeSelf);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Scout_with_no_units_in_the_reply_keeps_the_players_units()
        {
            // The scout reply holds an empty unit list, still with the Items rows.
            var server = Boot(c => c.Path == "bar/scoutUnit" ? D("userUnitList", new List<object>(), "userItemList", Items) : null);
            try
            {
                Masters();
                PlayerManager.Instance.UpdateUserUnitList(Units((10, 8, 1, 0)));
                var api = new NetworkAPI_BarScoutUnit();
                bool ok = false;
                // Scouts unit 8 with a count of 3; both values are sent as strings.
                api.Run(8, 3, a => ok = true, a => { });
                Wait(server, 1, () => ok);
                Assert.Equal(("8", "3"), ((string)server.Calls[0].Params["unitId"], (string)server.Calls[0].Params["count"]));
                // Unit 10 survives because an empty unit list in the reply leaves the player's
                // units alone, while the gacha test shows a non-empty list replacing them.
                Assert.True(PlayerManager.Instance.userUnitList.ContainsKey(10));
                Assert.Equal(270, PlayerManager.Instance.myData.gold);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }
    }
}
