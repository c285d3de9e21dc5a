using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 12: free battle rooms.
    public class FreeBattleTests
    {
        // Free battle top → join room → the number typed is sent to freebattle/entryRoom and the
        // room the server answers is handed to the room popup.
        [Fact]
        public void Join_room_sends_number_and_opens_room_popup_with_reply()
        {
            try
            {
                FrontRig.Start(c => c.Path == "freebattle/entryRoom"
                    ? new Dictionary<string, object> { { "roomNo", 12345 }, { "mapId", 7 }, { "entryCount", 1 }, { "maxEntryCount", 4 } }
                    : null);
                FrontRig.ProvideView<FreeBattleRoomPopup>();
                var top = BattleFrontTests.MakeTop();
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
                top.gameObject.SetActive(true);
                FrameDriver.Step(2);
                var subs = (BaseBattleFrontSubMenu[])FrontRig.Get(top, "m_BattleFrontMenuList");
                ((FreeBattleRoomTopMenu)subs[3]).OnClickJoinRoom();
                FrameDriver.Step(10);
                var join = (FreeBattleJoinRoomMenu)subs[5];
                join.OnInputChangeRoomNoValue("12345");
                join.OnClickJoinRoom();
                FreeBattleRoomPopup popup = null;
                Assert.True(FrontRig.WaitFor(() => (popup = (FreeBattleRoomPopup)Object.FindObjectOfType(typeof(FreeBattleRoomPopup))) != null && FrontRig.Get(popup, "m_RoomInfo") != null));
                var room = (FreeBattleRoomData)FrontRig.Get(popup, "m_RoomInfo");
                Assert.Equal(12345u, room.RoomNo);
                Assert.Equal(7u, room.MapId);
                var call = FrontRig.Calls.Find(c => c.Path == "freebattle/entryRoom");
                Assert.Equal(12345L, System.Convert.ToInt64(call.Params["roomNo"]));
                Assert.Equal(42L, System.Convert.ToInt64(call.Params["userId"]));
            }
            finally { FrameDriver.Reset(); }
        }
    }
}
