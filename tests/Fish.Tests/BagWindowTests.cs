/*
 * Opens the lobby bag window against the local test servers and works it as a player would. Rows
 * are selected through their tap handlers, and the left and right buttons open buy, sell, use or
 * card dialogs found under UI.canvas. Message boxes are read and closed through LoginTests. Each
 * test copies the server-side player's items first and puts them back with Restore in a finally
 * block, because the UserState is shared with later tests. Counts are checked both on the client
 * widgets and on the server's UserState.
 */
using System;
using System.Collections.Generic;
using FishServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The bag window as the lobby opens it, its dialogs and the server stand-in's answers.</summary>
    public class BagWindowTests
    {
        /// <summary>A returning player owning those items (item id, count), in the lobby with the bag open.</summary>
        private static UserBag OpenBag(UserState user, long diamond, params int[] items)
        {
            // Items come as flat pairs, so an odd-length array fails on the last pair's count.
            // Clearing first makes the server hold exactly these items.
            user.Items.Clear();
            for (int i = 0; i < items.Length; i += 2)
            {
                user.Items[items[i]] = items[i + 1];
            }
            LobbyTests.Returning(2101, 10000, true, diamond);
            // The bag is ready once the client holds one entry per pair; for example, four ints
            // give two items. The popup is opened only after that.
            Fixture.FramesUntil(() => Bag.itemArr.Count == items.Length / 2);
            UserBag bag = Popup.Show<UserBag>("ui_bag", "user_bag");
            Fixture.Frames(2);
            return bag;
        }

        /// <summary>Puts back what a test changed of the player on the server.</summary>
        internal static void Restore(UserState user, Dictionary<int, int> items)
        {
            user.Items.Clear();
            foreach (KeyValuePair<int, int> item in items)
            {
                user.Items[item.Key] = item.Value;
            }
            // Expiry, rare guns, wings, dress wing and VIP level are reset outright rather than
            // copied back.
            user.ItemExpires.Clear();
            user.RareGuns.Clear();
            user.Wings.Clear();
            user.DressWing = 0;
            user.VipLevel = 0;
        }

        /// <summary>Selects the bag's row of that item, as a tap on it does.</summary>
        private static void Select(UserBag bag, int itemId)
        {
            // The row index is the item's position in Bag.itemArr, so this relies on bag.itemList
            // following that order. An id that is not in the bag gives -1 and an index exception.
            bag.itemList[Bag.itemArr.FindIndex(info => info.itemId == itemId)].OnBtnItem();
        }

        private static void WaitForBox(string text)
        {
            // The wait comes before the assertion, so a box that never appears fails showing the
            // expected text. OK then closes the box.
            Fixture.FramesUntil(() => LoginTests.BoxText() == text);
            Assert.Equal(text, LoginTests.BoxText());
            LoginTests.PressOk();
        }

        [Fact]
        public void BagShowsItemsWithCountsAndExpiryAndBuysMoreWithDiamonds()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            Dictionary<int, int> kept = new Dictionary<int, int>(user.Items);
            try
            {
                // The server's clock, as a table sets it.
                Utils.SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                // Two days plus 600 seconds past the server clock keeps the time left above two
                // whole days while the test runs, which the description shows as 2.
                user.ItemExpires[3101] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2 * 86400 + 600;
                UserBag bag = OpenBag(user, 100, 3101, 5, 3111, 12);

                Assert.Equal("5", bag.itemList[0]._num.text);
                Assert.Equal("12", bag.itemList[1]._num.text);
                Assert.True(bag.itemList[0]._selectLight.gameObject.activeSelf);
                Assert.Equal("锁定", bag._itemName.text);
                Assert.Equal("锁定一条鱼，子弹只打它2天后自动销毁", bag._itemDes.text);
                Assert.Equal("购买", bag._labBtnLeft.text);
                Assert.False(bag._btnRight.gameObject.activeSelf);
                Select(bag, 3111);
                Assert.False(bag.itemList[0]._selectLight.gameObject.activeSelf);
                Assert.Equal(new[] { "分解", "出售" }, new[] { bag._labBtnLeft.text, bag._labBtnRight.text });

                Select(bag, 3101);
                bag.OnBtnLeft();
                BagBuyItem buy = UI.canvas.Find("bag_buy").GetComponent<BagBuyItem>();
                buy.OnBtnAdd();
                Assert.Equal("2", buy._buyNum.text);
                // Two of 3101 cost 20 diamonds, 10 each. Buying takes 100 down to 80 and the count
                // from 5 to 7.
                Assert.Equal("20", buy._diamondNum.text);
                buy.OnBtnOK();
                WaitForBox("购买成功!");
                Fixture.FramesUntil(() => bag.itemList[0]._num.text == "7");

                Assert.Equal("7", bag.itemList[0]._num.text);
                Assert.Equal(7, user.Items[3101]);
                Assert.Equal(80, user.Diamond);
                Assert.Equal(80, Me.HandlerGetDiamond());

                // A list whose first slot is empty selects its first item.
                Bag.inst.SetBagInfo(Newtonsoft.Json.Linq.JObject.Parse("{\"items\":[null,{\"itemId\":3111,\"count\":12,\"special\":\"\",\"actions\":[]}]}").ToObject<MsgItemList>());
                Fixture.Frames(1);
                // Row 1 holds 3111, the first real item after the null slot.
                Assert.True(bag.itemList[1]._selectLight.gameObject.activeSelf);
            }
            finally
            {
                Restore(user, kept);
            }
        }

        [Fact]
        public void BuyCountStaysWithinDiamondsAndTheItemsMostAndEachVipGateOrRefusalIsShown()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            Dictionary<int, int> kept = new Dictionary<int, int>(user.Items);
            try
            {
                UserBag bag = OpenBag(user, 1000, 3110, 97, 3126, 1, 3101, 0);
                Select(bag, 3110);
                // Without VIP the left button shows a box instead of the buy dialog.
                bag.OnBtnLeft();
                Assert.Equal("需要VIP2才能购买核弹技能哦！", LoginTests.BoxText());
                LoginTests.PressOk();
                Select(bag, 3126);
                bag.OnBtnLeft();
                Assert.Equal("需要VIP5才能购买超级核弹技能哦！", LoginTests.BoxText());
                LoginTests.PressOk();

                // 1000 diamonds buy five nukes, but only two more fit under the most (99).
                Me.vipLevel = 2;
                user.VipLevel = 2;
                Select(bag, 3110);
                bag.OnBtnLeft();
                BagBuyItem buy = UI.canvas.Find("bag_buy").GetComponent<BagBuyItem>();
                // The count starts at 1, and Sub wraps to the most, 2, because 97 + 2 reaches 99.
                // Add at 2 wraps back to 1, and the last Sub returns to 2 before OK.
                buy.OnBtnSub();
                Assert.Equal("2", buy._buyNum.text);
                buy.OnBtnAdd();
                Assert.Equal("1", buy._buyNum.text);
                buy.OnBtnSub();
                buy.OnBtnOK();
                WaitForBox("购买成功!");
                Fixture.FramesUntil(() => Bag.inst.GetItemInfoById(3110).count == 99);
                Select(bag, 3110);
                bag.OnBtnLeft();
                Assert.Equal("道具数量已达上限", LoginTests.BoxText());
                LoginTests.PressOk();

                // Only the server's diamonds drop to 5, so the dialog still opens on the client
                // and the refusal comes back from the server; the count of 3101 stays 0.
                user.Diamond = 5;
                Select(bag, 3101);
                bag.OnBtnLeft();
                UI.canvas.Find("bag_buy").GetComponent<BagBuyItem>().OnBtnOK();
                WaitForBox("钻石不够");
                Assert.Equal(0, user.Items[3101]);

                // With too few diamonds for one, a count wrapped below one is not sent.
                HandlerPlayerProperty.inst.diamond = 5;
                Select(bag, 3101);
                bag.OnBtnLeft();
                buy = UI.canvas.Find("bag_buy").GetComponent<BagBuyItem>();
                buy.OnBtnSub();
                buy.OnBtnOK();
                WaitForBox("钻石不够");
            }
            finally
            {
                Restore(user, kept);
                Me.vipLevel = 0;
            }
        }

        [Fact]
        public void EachBagActionReachesItsDialogRequestOrScreen()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            Dictionary<int, int> kept = new Dictionary<int, int>(user.Items);
            try
            {
                // 3111 is given 9, one short of the 10 its left action needs.
                UserBag bag = OpenBag(user, 100, 3111, 9, 3112, 10, 3110, 10, 3140, 1, 3141, 1, 3142, 1, 3143, 1, 3144, 1, 3145, 1, 3146, 1);

                Select(bag, 3111);
                bag.OnBtnLeft();
                Assert.Equal("您的紫水晶不足10个，击杀奖金鱼和BOSS可以掉落哦！", LoginTests.BoxText());
                LoginTests.PressOk();
                bag.OnBtnRight();
                BagSellItem sell = UI.canvas.Find("bag_sell").GetComponent<BagSellItem>();
                sell.OnBtnSub();
                // Sub from 1 wraps to all 9, and 4500 for 9 means 500 each. The server's gold then
                // rises by that amount, to 14500.
                Assert.Equal("4500", sell._chipNum.text);
                sell.OnBtnOK();
                Fixture.FramesUntil(() => user.Gold == 14500);

                Select(bag, 3112);
                bag.OnBtnLeft();
                Assert.Equal("是否分解10个蓝晶石", LoginTests.BoxText());
                // The first OK confirms the decomposition; the next box reports its result.
                LoginTests.PressOk();
                WaitForBox("恭喜你，成功分解获得1颗原晶石！");

                Select(bag, 3110);
                bag.OnBtnRight();
                LoginTests.PressOk();
                WaitForBox("合成成功！");
                Assert.Equal(1, user.Items[3126]);

                Select(bag, 3140);
                bag.OnBtnLeft();
                WaitForBox("恭喜你解锁了此绝版炮台，快去渔场炫耀一番吧！");
                Select(bag, 3141);
                bag.OnBtnLeft();
                WaitForBox("恭喜您成功将炮台升阶，获得超酷的狂暴特效");
                // Using 3141 upgrades gun 109, which the client's rareGunDict records under a
                // string key.
                Assert.Equal(1, Weapon.rareGunDict["109"]);

                Select(bag, 3142);
                bag.OnBtnLeft();
                // This item answers with a reward popup instead of a box. Its gold reaches the
                // server as 15500, which is 1000 over the total after the sale.
                Fixture.FramesUntil(() => UI.popup.Find("reward_2") != null);
                Fixture.FramesUntil(() => user.Gold == 15500);
                Select(bag, 3143);
                bag.OnBtnLeft();
                WaitForBox("成功使用翅膀礼盒");
                Assert.True(Wing.inst.InEffect(3905));

                Select(bag, 3144);
                bag.OnBtnLeft();
                BagUseCard card = UI.canvas.Find("bag_card_use").GetComponent<BagUseCard>();
                // Both number fields are filled alike before OK. Afterwards the server's count of
                // 3144 is 0.
                card.phone.text = "13800138000";
                card.phoneAgain.text = "13800138000";
                card.OnBtnOK();
                WaitForBox("兑换申请成功发送，话费会在3个工作日内充到您填写的手机号码上，请您耐心等待，谢谢'");
                Assert.Equal(0, user.Items[3144]);

                Select(bag, 3146);
                bag.OnBtnLeft();
                Assert.Equal("lianjinlu", Artifact.initArtifact);
                Assert.NotNull(UI.view.Find("main"));
                Fixture.Frames(1);
                // Going to the main view destroys the bag a frame later, and a destroyed Unity
                // object compares as false.
                Assert.False(bag);
            }
            finally
            {
                Restore(user, kept);
                Artifact.initArtifact = null;
            }
        }
    }
}
