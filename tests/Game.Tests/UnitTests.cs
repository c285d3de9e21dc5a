/*
 * Tests the unit detail panels' power-up, limit break, deck change, drag and join effect against
 * LocalGameServer. Player loads two master units and a login-shaped reply into PlayerManager, and
 * Model adds a TorokkoManager with scene control disabled and provides a bare model for unit 7
 * through AssetBundle.Provide, dressed by the caller when needed. Each test sets up the stores,
 * triggers one panel action, waits on the server's call count and a condition, then checks both
 * the parameters sent and what the stores and texts hold afterwards. Every test disposes the
 * server and resets MenuRig in finally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The unit detail's power-up and deck change, and what they leave in the player's stores.
    [Collection("frames")]
    public class UnitTests
    {
        /// <summary>
        /// Every unit has count 1, rentalFlag 0 and avatar list "0"; maxLevel defaults to 10, which
        /// the limit-break panel shows before its reply.
        /// </summary>
        static Dictionary<string, object> Unit(int userUnitId, int unitId, int level, int maxLevel = 10) =>
            D("userUnitId", userUnitId, "unitId", unitId, "level", level, "maxLevel", maxLevel, "count", 1, "rentalFlag", 0, "haveAvatarNoCsv", "0");

        // the player as the login reply leaves him: units 11..14 with 11, 12 in deck 5 (slots 0, 1), 320 gold
        static void Player()
        {
            // Released first so master data created by an earlier test is replaced, not merged.
            MasterUnit.Release();
            MasterUnit.CreateFromJson(MiniJSON.Json.Serialize(new List<object> { D("unitId", 7, "name", "Seven", "maxHp", 100), D("unitId", 8, "name", "Eight") }));
            // Deck 5 holds 11 and 12 in slots 0 and 1, with the last two slots empty as 0.
            PlayerManager.Instance.SetMyData(D("userData", D("userDeckId", 5, "userVehicleId", 9),
                "userUnitList", new List<object> { Unit(11, 7, 3), Unit(12, 8, 1), Unit(13, 8, 2), Unit(14, 7, 1) },
                "userDeckList", new List<object> { D("userDeckId", 5, "no", 1, "userUnitId1", 11, "userUnitId2", 12, "userUnitId3", 0, "userUnitId4", 0) },
                "userItemList", new List<object> { D("id", 1, "itemId", 102, "count", 300), D("id", 2, "itemId", 100, "count", 20) }));
        }

        // the menus' TorokkoManager (no scene to control) and a bare model of unit 7, dressed, in its bundle
        static void Model(Action<GameObject> dress = null)
        {
            // The SceneControlManager added with it is disabled, so no scene change runs during
            // the test.
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>().GetComponent<SceneControlManager>().enabled = false;
            // The object's name and the bundle path below must agree for the loader to find this
            // model.
            var model = new GameObject("ch_00007_0");
            model.AddComponent<Animation>();
            dress?.Invoke(model);
            // Keyed by the download data path plus the platform path, the same place the loader
            // looks.
            AssetBundle.Provide(System.IO.Path.Combine(Util.GetDownloadDataPath() + AssetBundles.Utility.GetPlatformPath(), "chara/ch_00007_0"), "ch_00007_0", model);
        }

        [Fact]
        public void Power_up_raises_the_unit_one_level_and_charges_the_gold()
        {
            // The reply sets unit 11 to level 4 and the keen to 250 paid and 5 free.
            var server = Boot(c => c.Path == "unit/levelUp" ? D("userUnitData", Unit(11, 7, 4), "keenData", D("paidKeen", 250, "freeKeen", 5)) : null);
            try
            {
                Player();
                UserUnitData unit = PlayerManager.Instance.userUnitList[11];
                bool done = false;
                UnitDetailPowerUp panel = Make<UnitDetailPowerUp>();
                // UnitDetailMenu's effect (switched off by its Start), with a bare model of unit 7 in its bundle and the two effects it spawns
                Model();
                // The two effect prefabs the power-up effect loads from Resources.
                foreach (string e in new[] { "uef_joinLvupText/Prefab/uef_levelupText", "uef_charaBright/Prefab/uef_charaBright" }) Resources.Provide("Effects/CommonEffects/" + e, new GameObject(e));
                UnitEffectPowerUp effect = Make<UnitEffectPowerUp>();
                // Kept inactive so Start never runs; its private fields are set by reflection
                // instead.
                UnitDetailMenu menu = Inactive<UnitDetailMenu>("UnitDetailMenu");
                Set(menu, "m_EffectPowerUp", effect);
                Set(menu, "m_UnitPowerUp", panel);
                Set(menu, "m_UserUnitData", unit);
                // The menu's CallbackUnitPowerUpEffect is passed as the panel's effect callback,
                // linking the reply to the effect and its refresh.
                panel.Initialize(unit, () => done = true, null, menu.CallbackUnitPowerUpEffect);
                panel.OnClickPowerUp();
                Wait(server, 1, () => done);
                // nextLevel is the current level 3 plus one, sent as text.
                Assert.Equal(("11", "4"), ((string)server.Calls[0].Params["userUnitId"], (string)server.Calls[0].Params["nextLevel"]));
                // the effect counts up to 4 and ends in the menu's FinishPowerUpEffect, whose refresh shows the panel's level 4
                Text level = (Text)Get(panel, "m_LevelText");
                // Up to 300 frames for the effect's count-up and the refresh that follows it.
                Assert.True(FrameDriver.RunUntil(() => level.text == "4", 300));
                Assert.Equal("4", ((Text)Get(effect, "m_LevelValue")).text);
                // The stored unit is updated in place, so the reference held before the call sees
                // level 4.
                Assert.Same(unit, PlayerManager.Instance.userUnitList[11]);
                Assert.Equal(4, unit.level);
                // The new gold is the reply's 250 paid plus 5 free.
                Assert.Equal(255, PlayerManager.Instance.myData.gold);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Power_up_the_server_refuses_leaves_the_unit_and_the_button_usable()
        {
            LocalGameServer server = null;
            // Every call gets code 10 and a popup message.
            server = Boot(c => { server.Code = 10; return D("popupData", D("message", "not enough gold")); });
            try
            {
                Player();
                UserUnitData unit = PlayerManager.Instance.userUnitList[11];
                UnitDetailPowerUp panel = Make<UnitDetailPowerUp>();
                panel.Initialize(unit, null, null, null);
                panel.OnClickPowerUp();
                // The button is private, so it is read by reflection.
                Button button = (Button)typeof(UnitDetailPowerUp).GetField("m_PowerUpButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
                // The button is disabled while the request is in flight and usable again after the
                // refusal, with the level still 3 and one popup to close.
                Assert.False(button.interactable);
                Wait(server, 1, () => button.interactable);
                Assert.True(button.interactable);
                Assert.Equal(3, unit.level);
                Assert.Equal(1, PressOk());
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Deck_change_puts_the_unit_in_the_chosen_slot_once_the_server_accepts()
        {
            var server = Boot(c => null);
            try
            {
                // SceneControlManager carries the DECK_IN_NO transfer value the deck change reads.
                Make<SceneControlManager>();
                Player();
                UnitDetailHome home = Make<UnitDetailHome>();
                home.Initialize(PlayerManager.Instance.userUnitList[13], UnitDetailHome.eHomeType.Edit, null, null, null, null);
                // DECK_IN_NO 1 picks slot index 1, the slot unit 12 holds.
                SceneControlManager.Instance.SetTransferData("DECK_IN_NO", 1);
                home.OnClickDeckChange();
                UserDeckData deck = PlayerManager.Instance.userDeckList[5];
                Assert.Equal(12ul, deck.userUnitIdList[1]);   // nothing changes before the answer
                Wait(server, 1, () => deck.userUnitIdList[1] == 13);
                Assert.Equal("user/deck", server.Calls[0].Path);
                // All four slots are sent as one comma-separated list with 0 for an empty slot:
                // 11,13,0,0.
                Assert.Equal(("1", "11,13,0,0"), ((string)server.Calls[0].Params["no"], (string)server.Calls[0].Params["userUnitIds"]));
                Assert.Equal(new ulong[] { 11, 13, 0, 0 }, deck.userUnitIdList.ToArray());
                // Unit 12 loses its deck flag, unit 13 gains it, and the transfer value is removed
                // once used.
                Assert.False(PlayerManager.Instance.userUnitList[12].isDeckIn);
                Assert.True(PlayerManager.Instance.userUnitList[13].isDeckIn);
                Assert.Null(SceneControlManager.Instance.GetTransferData("DECK_IN_NO"));
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Detail_model_whose_prefab_carries_its_appeal_effect_turns_on_drag()
        {
            var server = Boot(c => null);
            try
            {
                Player();
                // appeal effect data for unit 7, whose model already carries an AppealEffect
                string json = System.IO.Path.Combine(Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH"), "appeal.json");
                // Appeal data naming unit 7 with avatar 0, matching the model Model provides.
                FileManager.Write(json, w => w.Write("{\"unitDatas\":[{\"unitId\":\"7\",\"avatarNo\":\"0\"}]}"));
                AppealEffectJSONData.Create(json);
                Model(model => model.AddComponent<AppealEffect>());
                UnitDetailHome home = Make<UnitDetailHome>(h => Set(h, "m_Drag", new GameObject("Drag").AddComponent<DragReceiver>()));
                home.Initialize(PlayerManager.Instance.userUnitList[11], UnitDetailHome.eHomeType.Edit, null, null, null, null);
                // The model loads over several frames; up to 300 are allowed before it exists.
                Assert.True(FrameDriver.RunUntil(() => home.GetCharaObject() != null, 300));
                FrameDriver.Step(5);
                ((DragReceiver)Get(home, "m_Drag")).OnCustomDrag.Invoke(100f);
                Assert.Equal(40f, home.GetCharaObject().transform.localEulerAngles.y, 3);
            }
            finally { AppealEffectJSONData.Release(); server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Join_effect_fades_each_outline_back_to_its_own_colour()
        {
            var server = Boot(c => null);
            try
            {
                Player();
                // unit 7's model in two parts whose outlines differ, one of them with a full red channel
                Color body = new Color(0.2f, 0.3f, 0.4f), hair = new Color(1f, 0.5f, 0f);
                Model(model =>
                {
                    foreach (Color outline in new[] { body, hair })
                    {
                        // A material with no shader is enough to hold the _OutlineColor property.
                        var part = new Material((Shader)null);
                        part.SetColor("_OutlineColor", outline);
                        var mesh = new GameObject("part");
                        mesh.AddComponent<MeshRenderer>().materials = new[] { part };
                        mesh.transform.SetParent(model.transform, false);
                    }
                });
                foreach (string e in new[] { "uef_flash/Prefab/uef_flash", "uef_joinLvupText/Prefab/uef_joinText", "uef_charaBright/Prefab/uef_charaBright" }) Resources.Provide("Effects/CommonEffects/" + e, new GameObject(e));
                UnitEffectBirthShort effect = Make<UnitEffectBirthShort>();
                Color[] shown = null;
                // Snapshots each part's outline colour at the moment the wait after the fade-in
                // ends.
                effect.OnFinishWaitStart = () => shown = Array.ConvertAll(((GameObject)Get(effect, "m_CharaObj")).GetComponentsInChildren<Renderer>(true), r => r.materials[0].GetColor("_OutlineColor"));
                effect.Startup(7, null);
                // once the white fade-in has ended, each part shows its own outline again
                Assert.True(FrameDriver.RunUntil(() => shown != null, 600));
                // The colours come back in child order, body then hair, each equal to its own
                // original.
                Assert.Equal(new[] { body, hair }, shown);
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        // A limit break raises the unit's max level: the panel shows the max level of the reply and
        // the material unit is gone.
        [Fact]
        public void Limit_break_shows_the_max_level_of_the_reply()
        {
            // The limit-break reply raises unit 11's maxLevel to 20 and leaves its level at 3.
            var server = Boot(c => c.Path == "unit/limitBreak" ? D("userUnitData", Unit(11, 7, 3, 20)) : null);
            try
            {
                Player();
                UserUnitData unit = PlayerManager.Instance.userUnitList[11];
                bool done = false;
                UnitDetailLimitBreak panel = Make<UnitDetailLimitBreak>();
                panel.Initialize(unit, () => done = true, null, null);
                Text max = (Text)Get(panel, "m_MaxLevelText");
                // Before the reply the panel shows the default maxLevel of 10.
                Assert.Equal("10", max.text);
                panel.OnClickLimitBreak();
                Wait(server, 1, () => done);
                // Unit 14 is the other unit with unitId 7 in Player's list, and it is sent as the
                // material.
                Assert.Equal(("11", "14"), ((string)server.Calls[0].Params["userUnitId"], (string)server.Calls[0].Params["materialUserUnitId"]));
                // Called directly in place of running the effect; it is what updates the max level
                // text.
                panel.FinishEffect();
                Assert.Equal("20", max.text);
                Assert.Same(unit, PlayerManager.Instance.userUnitList[11]);
                // The material unit is removed from the store, while unit 11 stays the same
                // object.
                Assert.False(PlayerManager.Instance.userUnitList.ContainsKey(14));
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }
    }
}
