/*
 * Drives the lobby shop against the local test servers. Each test prepares the shared guest
 * through Shopper, opens a tab or window, presses its buttons, and checks both the server's
 * UserState and the client's HandlerPlayerProperty copy. The flows are the tabs and VIP bar, gold
 * bought with conch, conch bought with money under identity and age limits, the first charge,
 * topping up for gold, gift packs, the monthly card and the growth gift. Server answers arrive on
 * later frames, so checks wait through Fixture.
 */
using System.Linq;
using System.Reflection;
using com.talnotia.plugin.framework;
using Fish;
using FishServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>
    /// xUnit makes an instance per test and calls Dispose after it. That matters because every test
    /// changes the one guest from LobbyTests.
    /// </summary>
    public class ShopTests : System.IDisposable
    {
        /// <summary>The guest forgets what a test bought and the identity it gave.</summary>
        public void Dispose()
        {
            // The guest persists across tests, so each field a test may change is reset here.
            UserState user = LobbyTests.Guest();
            user.Penny = false;
            user.Cannon = 1;
            user.Age = 0;
            user.VipLevel = 0;
            user.VipExp = 0;
            user.MonthMember = false;
            // idCards is private and static. Clearing it makes the device forget every identity
            // given, so one test's identity and age never reach the next.
            FieldInfo idCards = typeof(FrameworkHelper).GetField("idCards", BindingFlags.NonPublic | BindingFlags.Static);
            ((System.Collections.IDictionary)idCards.GetValue(null)).Clear();
        }

        /// <summary>A returning player in the lobby with that conch and VIP level, who bought nothing yet.</summary>
        private static UserState Shopper(long conch, int vip = 0, bool penny = true, string idCard = null)
        {
            UserState user = LobbyTests.Guest();
            // With a card, the identity is given through the SDK before the lobby is entered again
            // below.
            if (idCard != null)
            {
                Framework4Unity.Instance.sdkInterface.DoUserIdentify("张三", idCard);
            }
            // Age stays as the identity set it only when a card was given; otherwise it is 0.
            user.Age = idCard != null ? user.Age : 0;
            user.Conch = conch;
            user.VipLevel = vip;
            user.Penny = penny;
            user.MonthMember = false;
            user.MemberUntil = default;
            user.MemberClaimed = default;
            user.PacksBought.Clear();
            user.ProductsBought.Clear();
            user.GrowthLevels.Clear();
            user.Paid.Clear();
            // Cleared so the wait below can only end on lists fetched by this lobby entry, not on
            // an earlier test's.
            Store.inst.chipShopLists.Clear();
            LobbyTests.Returning(2101, 1000);
            Fixture.FramesUntil(() => Store.inst.chipShopLists.Count > 0);
            return user;
        }

        /// <summary>The shop on that tab, and its products.</summary>
        private static ShopItem[] Tab(string type)
        {
            Fish.Shop.ShowWindow(type);
            Fixture.Frames(2);
            return UnityEngine.Object.FindObjectsOfType<ShopItem>();
        }

        [Fact]
        public void ShopFromTheVipWindowListsItsTabsWithTheGiftTabAndTheVipBar()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // Set to null so gift packages left from an earlier test are not shown.
            ShopGiftData.inst.packages = null;
            Shopper(0);
            // The shop is reached through the VIP window's shop button, and its gift tab is
            // visible.
            Popup.Show<VipView>("ui_lobby", "vip").OnBtnShop();
            Fixture.Frames(2);
            Fish.Shop shop = UnityEngine.Object.FindObjectOfType<Fish.Shop>();
            Assert.True(shop.btnGift.gameObject.activeSelf);
            shop.OnBtnGold();
            Fixture.Frames(2);
            ShopItem[] chips = UnityEngine.Object.FindObjectsOfType<ShopItem>();
            // The chip tab sells gold for conch, priced at 60 and 300.
            Assert.Equal(new[] { "60点券", "300点券" }, chips.Select(item => item.textPrice.text));
            Assert.Equal("VIP0", shop.textCurVip.text);
            // At level 0 the bar names the current and next levels, VIP0 and VIP1.
            Assert.Equal("VIP1", shop.textNextVip.text);

            shop.OnBtnDiamond();
            Fixture.Frames(2);
            Assert.All(UnityEngine.Object.FindObjectsOfType<ShopItem>(), item => Assert.Equal("diamond", item.productType));
            shop.OnBtnConch();
            Fixture.Frames(2);
            Assert.Equal(new[] { "￥6", "￥30", "￥98" }, UnityEngine.Object.FindObjectsOfType<ShopItem>().Select(item => item.textPrice.text));
            shop.OnBtnGift();
            // The gift tab fills only after a reply, hence the wait for its three items.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<ShopGiftItem>().Length == 3);
            Assert.Equal(new[] { "0点券", "300点券", "￥1" }, UnityEngine.Object.FindObjectsOfType<ShopGiftItem>().Select(item => item.price.text));
        }

        [Fact]
        public void GoldForConchIsConfirmedPaysTheVipBonusShownOnItsBadgeAndTheFirstTimeItsGoldAgain()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // VIP5's tier promises 8%.
            UserState user = Shopper(120, 5);
            // The first chip item trades 60 conch for 60000 gold. At 8%, the badge shows 4800.
            ShopItem item = Tab("chip")[0];
            Fixture.FramesUntil(() => item.artifactAddition.transform.Find("value").GetComponent<Text>().text != "");
            Assert.Equal(Utils.AbbrWan(4800), item.artifactAddition.transform.Find("value").GetComponent<Text>().text);
            // The double mark is shown because this is the first purchase of the item.
            Assert.True(item.twiceImg.gameObject.activeSelf);

            item.OnBtnItem();
            Assert.Equal("您确定消耗60点券兑换60000金币吗", LoginTests.BoxText());
            LoginTests.PressOk();
            Fixture.FramesUntil(() => user.Conch == 60 && HandlerPlayerProperty.inst.conch == 60);
            // Credited 60000 plus the first-time 60000 again plus the 4800 bonus, which is 124800.
            Assert.Equal("充值成功,获得124800金币，您的豪气照亮了整个游戏!", LoginTests.BoxText());
            // The 1000 the player already had plus 124800 is 125800.
            Assert.Equal(125800, user.Gold);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);

            // The second time, no gold again.
            LoginTests.PressOk();
            // Looked up again, and the wait then sees the first-time mark hidden.
            item = UnityEngine.Object.FindObjectsOfType<ShopItem>()[0];
            Fixture.FramesUntil(() => !item.twiceImg.gameObject.activeSelf);
            Assert.False(item.twiceImg.gameObject.activeSelf);
            item.OnBtnItem();
            LoginTests.PressOk();
            Fixture.FramesUntil(() => user.Conch == 0 && HandlerPlayerProperty.inst.conch == 0);
            // The second purchase gives 60000 + 4800 = 64800, with no repeat of the 60000.
            Assert.Equal(125800 + 64800, user.Gold);
        }

        [Fact]
        public void TooLittleConchLeadsToTheConchTab()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Shopper(10);
            Certificate.inst.isCertification = false;
            // 10 conch is less than the first diamond item costs, so the purchase is refused with
            // a prompt.
            Tab("diamond")[0].OnBtnItem();
            Assert.Equal("点券不足，请充值", LoginTests.BoxText());
            LoginTests.PressOk();
            Fixture.Frames(2);
            // After OK, every item shown is a conch product: the shop switched tabs.
            Assert.All(UnityEngine.Object.FindObjectsOfType<ShopItem>(), item => Assert.Equal("conch", item.productType));
        }

        [Fact]
        public void ConchForMoneyKeepsTheRealNameAndAgeLimitsAndUnpaidDeliversNothing()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Shopper(0);
            Tab("conch")[0].OnBtnItem();
            // Unverified: the player is asked for their identity, here a child's.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Authentication>() != null);
            Authentication window = UnityEngine.Object.FindObjectOfType<Authentication>();
            window.icard.text = "110101202001011231";
            window.OnUserIdentify();
            Fixture.FramesUntil(() => LoginTests.BoxText() != null);
            LoginTests.PressOk();
            // The client is told at once, and the first identity gives its reward.
            Fixture.FramesUntil(() => Certificate.inst.isCertification);
            // The first identity's reward window shows 20 on its first item.
            Assert.Equal("20", ActivitiesTests.Await<GameRewardView>().transform.Find("item0/count").GetComponent<Text>().text);
            ActivitiesTests.CloseReward();
            Fixture.FramesUntil(() => HandlerPlayerProperty.inst.diamond == 120);
            // Ten more frames give any second credit of the same reward time to arrive before the
            // checks.
            Fixture.Frames(10);
            // Counted once: the client agrees with the server.
            Assert.Equal(120, HandlerPlayerProperty.inst.diamond);
            Assert.Equal(120, user.Diamond);

            UnityEngine.Object.FindObjectsOfType<ShopItem>()[0].OnBtnItem();
            Fixture.FramesUntil(() => LoginTests.BoxText() != null);
            // With a child's identity, money purchases end in the under-8 refusal.
            Assert.Contains("您未满8周岁，无法进行充值", LoginTests.BoxText());
            LoginTests.PressOk();

            // A later identity is refused: the child's age stays.
            Framework4Unity.Instance.sdkInterface.DoUserIdentify("张三", "110101201401011236");
            // A different item gets the same refusal: the second identity changed nothing.
            UnityEngine.Object.FindObjectsOfType<ShopItem>()[2].OnBtnItem();
            Fixture.FramesUntil(() => LoginTests.BoxText() != null);
            Assert.Contains("您未满8周岁，无法进行充值", LoginTests.BoxText());
            LoginTests.PressOk();

            // Once the device forgets it, a 12-year-old's identity: the single limit.
            ((System.Collections.IDictionary)typeof(FrameworkHelper).GetField("idCards", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Framework4Unity.Instance.sdkInterface.DoUserIdentify("张三", "110101201401011236");
            // With the device's memory cleared, the new identity is accepted. Item 2 then exceeds
            // this age's limit and gets the limit message.
            UnityEngine.Object.FindObjectsOfType<ShopItem>()[2].OnBtnItem();
            Fixture.FramesUntil(() => LoginTests.BoxText() != null);
            Assert.Contains("您的充值金额已达上限", LoginTests.BoxText());
            LoginTests.PressOk();
            // A refused purchase opens no reward window and leaves diamonds at 120.
            Assert.Null(UI.popup.GetComponentInChildren<GameRewardView>());
            Assert.Equal(120, user.Diamond);

            // Allowed, paid with money: the billing stand-in answers unpaid, nothing comes.
            UnityEngine.Object.FindObjectsOfType<ShopItem>()[0].OnBtnItem();
            // Twenty frames let the unpaid answer arrive. Conch stays 0 on the server and on the
            // client.
            Fixture.Frames(20);
            Assert.Equal(0, user.Conch);
            Assert.Equal(0, HandlerPlayerProperty.inst.conch);
        }

        [Fact]
        public void FirstChargeComesBeforeTheShopUntilItIsPaidGivesItsCannonThenTheShopOpensOnItsTab()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // Penny false means the first charge is not bought yet. The identity is given so the
            // payment is not stopped for verification.
            UserState user = Shopper(0, 0, false, "110101200906011237");
            // Asking for the shop shows the first-charge window, found under the popup root as
            // charge.
            Fish.Shop.ShowWindow("diamond");
            FirstCharge charge = UI.popup.Find("charge").GetComponent<FirstCharge>();
            bool unpaid = false;
            System.Action<object[]> onUnpaid = args => unpaid = true;
            EventCenter.Listen("pay_failed_ret", onUnpaid);
            // With FrameworkHelper.pays false the payment fails, so pay_failed_ret is raised and
            // Penny stays false.
            charge.OnBtnBuy();
            Fixture.FramesUntil(() => unpaid);
            EventCenter.Ignore("pay_failed_ret", onUnpaid);
            Assert.False(user.Penny);

            // pays is set only around this purchase and reset in finally, so other tests still see
            // payments fail.
            FrameworkHelper.pays = true;
            try
            {
                charge.OnBtnBuy();
                // isPenny turns 1 once the first charge is delivered.
                Fixture.FramesUntil(() => Store.inst.isPenny == 1);
            }
            finally
            {
                FrameworkHelper.pays = false;
            }
            Assert.True(user.Penny);
            ActivitiesTests.CloseReward();
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
            // The charge's cannon is the player's: worn, and in the equipment hall.
            Fixture.FramesUntil(() => Weapon.inst.gunCrgId == FishServer.Store.PennyCannon);
            Assert.Equal(FishServer.Store.PennyCannon, user.Cannon);
            // Delivering the cannon leaves no message box open.
            Assert.Null(LoginTests.BoxText());
            // Asks for the unlock hall so its list shows the default cannon 1 and the first-charge
            // cannon.
            NetSender.WeaponUnlockHall();
            Fixture.FramesUntil(() => Weapon.inst._unLockList.Contains(FishServer.Store.PennyCannon));
            Assert.Equal(new System.Collections.Generic.List<int> { 1, FishServer.Store.PennyCannon }, Weapon.inst._unLockList);
            // The gun window is removed so closing the charge uncovers the shop.
            UnityEngine.Object.Destroy(UI.popup.Find("gun").gameObject);
            charge.OnBtnClose();
            Fixture.Frames(2);
            // The shop opened on the diamond tab that was first asked for.
            Assert.All(UnityEngine.Object.FindObjectsOfType<ShopItem>(), item => Assert.Equal("diamond", item.productType));
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<Fish.Shop>().gameObject);
            Fixture.Frames(1);
            Fish.Shop.ShowWindow("chip");
            // Once the first charge is paid, the shop opens without it.
            Assert.Null(UI.popup.Find("charge"));
        }

        [Fact]
        public void GoldWithTooLittleConchTopsUpAndBuysOnceTheTopUpIsDelivered()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Shopper(0, 0, true, "110101200906011237");
            Fixture.FramesUntil(() => Certificate.inst.isCertification);
            Tab("chip")[0].OnBtnItem();
            // Item 0 costs 60 conch and the player has none, so a 60 conch top-up is offered.
            Assert.StartsWith("点券不足,是否充值60点券", LoginTests.BoxText());
            FrameworkHelper.pays = true;
            try
            {
                LoginTests.PressOk();
                // The top-up is delivered and spent at once: 1000 + 60000 + 60000 (first purchase)
                // = 121000.
                Fixture.FramesUntil(() => user.Gold == 121000);
            }
            finally
            {
                FrameworkHelper.pays = false;
            }
            Assert.Equal(121000, user.Gold);
            // All 60 conch bought went into the gold.
            Assert.Equal(0, user.Conch);
            // The 60 conch cost 6, counted as paid this month.
            Assert.Equal(6, user.PaidThisMonth());
            // Six yuan are VIP1's step; the shop's bar shows them against VIP2's.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Fish.Shop>().vipPro.text == "6/30");
            Assert.Equal("VIP1", UnityEngine.Object.FindObjectOfType<Fish.Shop>().textCurVip.text);
        }

        [Fact]
        public void GiftPacksShowTheirLimitsTextsAndSaleTimeAndAreFreeClaimedConchBoughtThenSoldOut()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Shopper(300);
            Fish.Shop.ShowWindow("gift");
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<ShopGiftItem>().Length == 3);
            ShopGiftItem[] packs = UnityEngine.Object.FindObjectsOfType<ShopGiftItem>();
            Assert.Equal(new[] { "每日限购1次", "终身限购1次", "每日限购2次" }, packs.Select(pack => pack.title.text));
            Assert.Equal(new[] { "每日福利", "新手礼包", "一元特惠" }, packs.Select(pack => pack.desc.text));
            // Only the starter pack has a sale period, shown by its tips text and its countdown.
            Assert.Equal("注册三天内限购", packs[1].tipsTxt.text);
            Assert.True(packs[1].countdown.gameObject.activeSelf);
            Assert.False(packs[0].countdown.gameObject.activeSelf);
            // The daily pack is free. Its reward raises gold from 1000 to 6000.
            packs[0].OnBtn();
            ActivitiesTests.CloseReward();
            Assert.Equal(6000, user.Gold);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);

            packs[1].OnBtn();
            // The starter pack costs 300 conch, all the player has.
            Assert.Equal("您确定消耗300点券兑换礼包吗", LoginTests.BoxText());
            LoginTests.PressOk();
            ActivitiesTests.CloseReward();
            Assert.Equal(0, user.Conch);
            // 6000 + 300000 from the pack = 306000.
            Assert.Equal(306000, HandlerPlayerProperty.inst.gold);
            packs = UnityEngine.Object.FindObjectsOfType<ShopGiftItem>();
            Fixture.FramesUntil(() => packs[1].soldOut.activeSelf);
            // The claimed daily pack shows as sold out too.
            Assert.True(packs[0].soldOut.activeSelf);
            packs[1].OnSoldOut();
            Assert.Equal("非常抱歉，该礼包已售罄，请选择其它商品", LoginTests.BoxText());

            // New product lists (as a delivery asks for) rebuild the gift tab in place.
            bool listed = false;
            System.Action<object[]> onList = args => listed = true;
            EventCenter.Listen("shop_charge_success", onList);
            // The config is asked for again; shop_charge_success shows the new lists arrived.
            NetSender.RequestStoreConfig();
            Fixture.FramesUntil(() => listed);
            Fixture.Frames(1);
            EventCenter.Ignore("shop_charge_success", onList);
            // Rebuilt in place: still one ShopGift, not a second.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopGift>());
        }

        [Fact]
        public void MonthlyCardBoughtWithConchThenItsDailyRewardIsClaimedOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Shopper(300);
            // The monthly card window is opened directly.
            Popup.Show("ui_shop", "member");
            Fixture.Frames(1);
            UnityEngine.Object.FindObjectOfType<MemberMonth>().OnBtnBuy();
            // OK confirms spending the conch.
            LoginTests.PressOk();
            Fixture.FramesUntil(() => Me.monthMemCanCheckin);
            // The purchase grants 300000 gold at once, and 30 days remain.
            Assert.StartsWith("恭喜您成为贵族月卡用户，您获得了300000金币", LoginTests.BoxText());
            Assert.Equal(30, Me.monthMemRemainDays);
            LoginTests.PressOk();

            UnityEngine.Object.FindObjectOfType<MemberMonthReward>().OnBtnReceive();
            ActivitiesTests.CloseReward();
            // 1000 + 300000 on purchase + 20000 daily reward = 321000.
            Assert.Equal(321000, user.Gold);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
            // A second claim sent straight to the server is refused with a tip.
            NetSender.GetMemberReward();
            Fixture.FramesUntil(() => UI.canvas.Find("message_tip") != null);
            Assert.Equal("奖励不能重复领取！", UI.canvas.Find("message_tip/text").GetComponent<Text>().text);
        }

        [Fact]
        public void GrowthGiftBoughtWithConchGivesEachLevelReachedOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Shopper(980, 0, false);
            // Weapon 2110 sets which levels are reached: the first is, the second is not.
            user.Weapon = 2110;
            // The window opens before the first reply, which builds its packages.
            GrowthGiftData.inst.packages = null;
            Popup.Show("ui_growth_gift", "growth_gift");
            Fixture.Frames(1);
            NetSender.SendFishMsg("growth_gift", "info");
            GrowthGift gift = UnityEngine.Object.FindObjectOfType<GrowthGift>();
            // The price appears once the info reply builds the packages, and the first package is
            // selected.
            Fixture.FramesUntil(() => gift.titlePrice.text == "980");
            Assert.True(gift.packageRoot.GetChild(0).GetComponent<Toggle>().isOn);
            gift.OnBtnBuy();
            // Bought: the buy button is hidden and the gift's own claim button reads 领取.
            Fixture.FramesUntil(() => gift.txtGet.text == "领取" && !gift.btnBuy.activeSelf);
            Assert.Equal(0, user.Conch);
            gift.OnBtnGet();
            ActivitiesTests.CloseReward();
            GrowthGiftLevel[] levels = UnityEngine.Object.FindObjectsOfType<GrowthGiftLevel>();
            Fixture.FramesUntil(() => levels[0].txtGet.text == "领取");
            Assert.Equal("未达成", levels[1].txtGet.text);
            levels[0].OnBtnGet();
            ActivitiesTests.CloseReward();
            Fixture.FramesUntil(() => levels[0].txtGet.text == "已领取");
            // The 1000 start plus 98000 and 50000 from the two claims.
            Assert.Equal(1000 + 98000 + 50000, user.Gold);
            // What the window shows is not given: once its delayed credit is due (40 s), the balance
            // is the server's (real time passes, so the heartbeats are answered).
            float due = UnityEngine.Time.time + 41;
            Fixture.FramesUntil(() => UnityEngine.Time.time > due);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);

            // Every level claimed, the gift is finished.
            Assert.False(GrowthGiftData.inst.finished);
            // Weapon 2114 reaches the remaining levels.
            user.Weapon = 2114;
            // Levels 3 and 2 are claimed through NetSender in reverse order. With every level
            // claimed, finished turns true.
            NetSender.GrowthGiftGet(GrowthGiftData.inst.packages[0].packageId, 3);
            NetSender.GrowthGiftGet(GrowthGiftData.inst.packages[0].packageId, 2);
            Fixture.FramesUntil(() => GrowthGiftData.inst.finished);
            Assert.True(GrowthGiftData.inst.finished);
        }
    }
}
