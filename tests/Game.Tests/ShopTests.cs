/*
 * Tests the ruby shop, the purchase flow and the shop lists against a local game server whose
 * answer function is picked by each call's path. Each test boots that server, drives the client
 * through MenuRig helpers and stepped frames, then checks the paths and parameters the server
 * received and the player's gold. Shop gives the shared replies: an empty ruby list, one gold-shop
 * product, order ORD77 for a purchase check, and a result worth 300 paid plus 20 free. Tests that
 * switch the billing result with SetPurchaseResultForTest switch it back in finally, and every
 * test resets the rig there.
 */
using System;
using System.Collections.Generic;
using Trident;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The ruby shop and its purchases through PurchaseManager and the SDK's billing, and the gold shop list.
    [Collection("frames")]
    public class ShopTests
    {
        /// <summary>
        /// The purchase result's user items, with counts 300 and 20, the same split as the reply's
        /// paidKeen and freeKeen.
        /// </summary>
        static readonly List<object> Items = new List<object> { D("id", 1, "itemId", 102, "count", 300), D("id", 2, "itemId", 100, "count", 20) };

        /// <summary>
        /// Paths not listed here get a null answer, so a test only sees replies for the calls it
        /// expects.
        /// </summary>
        static object Shop(LocalGameServer.Call c)
        {
            switch (c.Path)
            {
                case "shop/rubyList": return D("productList", new List<object>());
                case "shop/list": return D("productList", new List<object> { D("torokkoProductId", 5, "productId", "ruby.300", "cpId", "cp.300", "paidKeen", 300, "freeKeen", 20, "money", 480, "img", "ruby_1") });
                case "purchase/check": return D("shopOrderId", "ORD77");
                case "purchase/result": return D("userItemList", Items, "productData", D("paidKeen", 300, "freeKeen", 20, "money", 480));
            }
            return null;
        }

        static List<string> Paths(List<LocalGameServer.Call> calls) => calls.ConvertAll(c => c.Path);

        [Fact]
        public void Ruby_shop_purchase_the_store_leaves_unpaid_is_cancelled_and_grants_nothing()
        {
            var server = Boot(Shop);
            try
            {
                int rubyShown = 0;
                // The list part is set before Initialize so the menu has a list to fill when its
                // shop/rubyList reply arrives.
                ShopRubyMenu menu = Make<ShopRubyMenu>(m => Set(m, "m_ShopListParts", ListPart<ShopListComponent>()));
                menu.Initialize(new ShopRubyMenu.InitData(() => rubyShown++));
                // The tap guard stays open from Initialize until the first reply has been read,
                // which the next Wait checks.
                Assert.True(TapGuardOpen());
                Wait(server, 1, () => !TapGuardOpen());

                // what a row's buy button does with its product
                PurchaseManager.Instance.StartPurchase("5", "ruby.300", "cp.300");
                // With no purchase result set for the test, the store leaves the order unpaid, so
                // the third call is a cancel instead of a result.
                var calls = Wait(server, 3);
                Assert.Equal(new[] { "shop/rubyList", "purchase/check", "purchase/cancel" }, Paths(calls));
                Assert.Equal("5", calls[1].Params["torokkoProductId"]);
                Assert.Equal("ORD77", calls[2].Params["shopOrderId"]);
                // The cancel carries the order id from purchase/check and the billing error's
                // number as a string.
                Assert.Equal(((int)BillingError.BillingCanNotUseMarketError).ToString(), calls[2].Params["lineErrorNo"]);
                Assert.True(TapGuardOpen());
                Assert.Equal(0, PlayerManager.Instance.myData.gold);
                Assert.False(LineConnectManager.Instance.PurchaseFlg);

                // A single dialog waits for OK; the guard only closes a few frames after it is
                // pressed.
                Assert.Equal(1, PressOk());
                FrameDriver.Step(3);
                Assert.False(TapGuardOpen());
                // The close callback from InitData is not run, and no result is ever sent for the
                // cancelled order.
                Assert.Equal(0, rubyShown);
                Assert.DoesNotContain("purchase/result", Paths(server.Calls));
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Ruby_shop_purchase_the_store_answers_paid_is_reported_and_refreshes_the_shop()
        {
            var server = Boot(Shop);
            try
            {
                BillingService.SetPurchaseResultForTest(true);
                int rubyShown = 0;
                ShopRubyMenu menu = Make<ShopRubyMenu>(m => Set(m, "m_ShopListParts", ListPart<ShopListComponent>()));
                menu.Initialize(new ShopRubyMenu.InitData(() => rubyShown++));
                Assert.True(TapGuardOpen());
                Wait(server, 1, () => !TapGuardOpen());

                PurchaseManager.Instance.StartPurchase("5", "ruby.300", "cp.300");
                var calls = Wait(server, 3);
                Assert.Equal(new[] { "shop/rubyList", "purchase/check", "purchase/result" }, Paths(calls));
                Assert.Equal("ORD77", calls[2].Params["shopOrderId"]);
                // 320 is 300 paid plus 20 free from the purchase/result reply, granted before the
                // dialog is closed.
                Assert.Equal(320, PlayerManager.Instance.myData.gold);

                Assert.Equal(1, PressOk());
                // Pressing OK runs the menu's callback once and fetches the list again as the
                // fourth call.
                calls = Wait(server, 4);
                Assert.Equal(1, rubyShown);
                Assert.Equal("shop/rubyList", calls[3].Path);
            }
            finally { BillingService.SetPurchaseResultForTest(false); server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Ruby_shop_refetched_after_a_purchase_shows_the_new_list()
        {
            int lists = 0;
            // The first list answer has price 480 and every later one 960, so a refetch shows up
            // in the rendered price.
            var server = Boot(c => c.Path == "shop/rubyList"
                ? D("productList", new List<object> { D("torokkoProductId", 5, "productId", "ruby.300", "cpId", "cp.300", "paidKeen", 300, "money", ++lists == 1 ? 480 : 960, "img", "ruby_1") })
                : Shop(c));
            try
            {
                BillingService.SetPurchaseResultForTest(true);
                // the list's row: two cells, each showing its product's price
                Func<ShopListItem> cell = () => Make<ShopListItem>(c => Set(c, "m_GoldImage", Make<UnityUI.AlphaSplitImage>(i => Set(i, "m_Atlas", new UnityUI.AlphaSplitAtlas()))));
                var parts = ListPart<ShopListComponent>();
                // The row list is read through reflection so the test can reach the rendered cells
                // after the list is built.
                var rows = (List<RectTransform>)Get(Get(parts, "m_ListView"), "mListItemList");
                rows.Clear();   // Fill's bare rows: the list has built none
                // The prefab row carries two cells and an animator with a controller so that built
                // rows can show and animate.
                Set(Get(parts, "m_ListView"), "m_PrefabListItem", Make<ShopListBaseItem>(r =>
                {
                    Set(r, "m_CellList", new List<ShopListItem> { cell(), cell() });
                    ((Animator)Get(r, "m_Animator")).runtimeAnimatorController = new RuntimeAnimatorController();
                }).GetComponent<RectTransform>());
                ShopRubyMenu menu = Make<ShopRubyMenu>(m => Set(m, "m_ShopListParts", parts));
                menu.Initialize(new ShopRubyMenu.InitData(() => { }));
                Wait(server, 1, () => !TapGuardOpen());
                // Ten frames let the list view build its rows from the first reply before the
                // price is read.
                FrameDriver.Step(10);
                Func<string> price = () => ((Text)Get(((List<ShopListItem>)Get(rows[0].GetComponent<ShopListBaseItem>(), "m_CellList"))[0], "m_PriceValue")).text;
                Assert.Equal("\\¥480", price());

                PurchaseManager.Instance.StartPurchase("5", "ruby.300", "cp.300");
                Wait(server, 3);
                Assert.Equal(1, PressOk());
                // The fourth call is the refetch, and the price cell must now show the second
                // answer's 960.
                Wait(server, 4);
                Assert.Equal("\\¥960", price());
            }
            finally { BillingService.SetPurchaseResultForTest(false); server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Exchange_list_puts_sold_out_items_last_each_part_by_sort_number()
        {
            try
            {
                // as the medal shop gives its rows: the sort number is the server's order, owned vehicles sold out
                var rows = new List<ItemListItemData>();
                // Sort numbers 3, 0, 2, 1 with only 0 not sold out; vehicle ids are 100 plus the
                // sort number.
                foreach (var (sortNo, soldOut) in new[] { (3, true), (0, false), (2, true), (1, true) })
                {
                    var row = new ItemListItemData();
                    row.SetData(new UserVehicleData((uint)(100 + sortNo)), sortNo);
                    row.SetSoldOut(soldOut);
                    rows.Add(row);
                }
                ListPart<ShopItemListComponent>().Initialize(rows, o => { });
                // Initialize sorts the passed list in place: unsold 0 first, then the sold-out 1,
                // 2, 3 by sort number.
                Assert.Equal(new[] { 0, 1, 2, 3 }, rows.ConvertAll(r => r.SortNo));
            }
            finally { MenuRig.Reset(); }
        }

        [Fact]
        public void Soul_and_medal_shops_list_the_item_rewards_of_their_exchange_lists()
        {
            var server = Boot(c => c.Path == "change/itemList"
                ? D("changeItemList", new List<object> { D("changeItemId", 9, "itemId", 100, "count", 5, "rewardKind", 3, "rewardId", 102, "rewardCount", 2) })
                : null);
            try
            {
                Func<ShopItemListComponent> parts = ListPart<ShopItemListComponent>;
                // All three menus share one server reply, so each must read the same exchange row
                // the same way.
                var shops = new List<(ShopListBaseMenu, object)> {
                    (Make<ShopSoulMenu>(m => Set(m, "m_ShopItemListParts", parts())), new ShopSoulMenu.InitData(null)),
                    (Make<ShopMedalMenu>(m => Set(m, "m_ShopItemListParts", parts())), new ShopMedalMenu.InitData(null)),
                    (Make<ShopArenaMedalMenu>(m => Set(m, "m_ShopItemListParts", parts())), new ShopArenaMedalMenu.InitData(null)) };
                foreach (var (menu, init) in shops)
                {
                    // ChangeOpenTab is called before Initialize, in the same order for every menu.
                    menu.ChangeOpenTab();
                    menu.Initialize(init);
                    // Waiting for one call more than the server already has makes each menu wait
                    // for its own request.
                    Wait(server, server.Calls.Count + 1);
                    ItemListItemData row = Assert.Single((List<ItemListItemData>)Get(menu, "m_ItemDataList"));
                    // The reply's count 5 becomes the row's price, itemId 100 its item,
                    // changeItemId 9 its id and rewardId 102 its reward.
                    Assert.Equal((ItemListItemData.eKind.Item, 102u, 5, 9ul, 100u), (row.Kind, row.CastedRewardData.rewardId, row.Price, row.ChangeItemId, row.ItemId));
                }
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Purchase_the_server_refuses_to_check_never_reaches_the_store()
        {
            LocalGameServer server = null;
            // The answer sets code 10 on every call; server is declared first so the lambda can
            // refer to it.
            server = Boot(c => { server.Code = 10; return D("popupData", D("message", "sold out")); });
            try
            {
                BillingService.SetPurchaseResultForTest(true);   // the store would pay: it must not be asked
                bool ended = false;
                Action onEnd = () => ended = true;
                // The event is static, so the handler is removed in finally to keep it from firing
                // in later tests.
                PurchaseManager.eventPurchaseEnd += onEnd;
                try
                {
                    PurchaseManager.Instance.StartPurchase("5", "ruby.300", "cp.300");
                    Wait(server, 1);
                    FrameDriver.Step(10);
                    // Only the check reaches the server; the refusal popup stops the flow before
                    // billing is asked.
                    Assert.Equal(new[] { "purchase/check" }, Paths(server.Calls));
                    Assert.Equal(1, PressOk());
                    Assert.True(ended);
                    Assert.Equal(0, PlayerManager.Instance.myData.gold);
                }
                finally { PurchaseManager.eventPurchaseEnd -= onEnd; }
            }
            finally { BillingService.SetPurchaseResultForTest(false); server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Purchase_result_the_server_fails_is_sent_again_for_the_same_order()
        {
            LocalGameServer server = null;
            int results = 0;
            server = Boot(c => {
                // Only the first result call fails, with code 1 and no body; every other call gets
                // code 0 and Shop's answer.
                if (c.Path == "purchase/result" && ++results == 1) { server.Code = 1; return null; }
                server.Code = 0;
                return Shop(c);
            });
            try
            {
                BillingService.SetPurchaseResultForTest(true);
                PurchaseManager.Instance.StartPurchase("5", "ruby.300", "cp.300");
                Wait(server, 2);
                // No gold is granted while the result has not been accepted.
                Assert.Equal(0, PlayerManager.Instance.myData.gold);
                Assert.Equal(1, PressOk());
                // The retry is sent only after the error dialog's OK, with the same order id as
                // the failed result.
                var calls = Wait(server, 3);
                Assert.Equal(new[] { "purchase/check", "purchase/result", "purchase/result" }, Paths(calls));
                Assert.Equal("ORD77", calls[2].Params["shopOrderId"]);
                Assert.Equal(320, PlayerManager.Instance.myData.gold);
            }
            finally { BillingService.SetPurchaseResultForTest(false); server.Dispose(); MenuRig.Reset(); }
        }

        [Fact]
        public void Gold_shop_list_is_read_into_products()
        {
            var server = Boot(Shop);
            try
            {
                // as ShopGoldMenu asks for its list
                var api = new NetworkAPI_ShopList();
                // Both callbacks do nothing; the test reads the parsed list from the API object
                // after the reply.
                api.Run(a => { }, a => { });
                Wait(server, 1);
                Assert.Equal("shop/list", server.Calls[0].Path);
                ShopData p = Assert.Single(api.m_ShopList);
                // The reply's img value is read into imageName, and torokkoProductId into an
                // unsigned field.
                Assert.Equal((5u, "ruby.300", "cp.300", 300, 20, 480, "ruby_1"), (p.torokkoProductId, p.productId, p.cpId, p.paidKeen, p.freeKeen, p.money, p.imageName));
            }
            finally { server.Dispose(); MenuRig.Reset(); }
        }
    }
}
