/*
 * Drives the bag and module-notify singletons directly with parsed messages, without a server. One
 * test rebuilds the bag from an item list and applies two change messages; the other sets a
 * module's notify and then answers it. Both tests add EventCenter listeners before the calls and
 * remove them before asserting, so the recorded events cover exactly those calls.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fish.Tests
{
    public class BagTests
    {
        [Fact]
        public void ItemListRebuildsTheBagAndAChangeOfTheLocalUserSetsItsCounts()
        {
            Me.userId = 10086;
            List<string> events = new List<string>();
            System.Action<object[]> onList = args => events.Add("list");
            System.Action<object[]> onChange = args => events.Add("change");
            EventCenter.Listen("item_list_recive", onList);
            EventCenter.Listen("bag_item_change", onChange);

            Bag.inst.SetBagInfo(JObject.Parse("{\"items\":[{\"itemId\":3104,\"count\":2,\"icon\":\"icon_fury1\",\"actions\":[\"buy\"]},{\"itemId\":3111,\"count\":12,\"expires\":0}]}").ToObject<MsgItemList>());
            // This change names another user, so it must leave the counts alone and raise no
            // event, which leaves the events list with a single change.
            Bag.inst.ChangeData(JObject.Parse("{\"userId\":20000,\"ud\":{\"items\":{\"3104\":9}}}").ToObject<MsgChg>());
            Bag.inst.ChangeData(JObject.Parse("{\"userId\":10086,\"ud\":{\"items\":{\"3104\":0}}}").ToObject<MsgChg>());
            EventCenter.Ignore("item_list_recive", onList);
            EventCenter.Ignore("bag_item_change", onChange);

            Assert.Equal(new[] { "list", "change" }, events);
            Assert.Equal(new[] { 3104, 3111 }, Bag.itemArr.ConvertAll(info => info.itemId));
            Assert.Equal(0, Bag.inst.GetItemInfoById(3104).count);
            // The second item's JSON has no special field, yet its info must hold an empty string
            // rather than null.
            Assert.Equal("", Bag.inst.GetItemInfoById(3111).special);
            Assert.Null(Bag.inst.GetItemInfoById(3110));
        }

        [Fact]
        public void ModuleDotShowsUntilItsReportIsAnswered()
        {
            int heard = 0;
            System.Action<object[]> onNotify = args => heard++;
            EventCenter.Listen("game_notify", onNotify);

            GameNotify.Inst.OnMsgGameNotify(JObject.Parse("{\"modules\":{\"message\":1,\"checkin\":0}}").ToObject<MsgGameNotify>());
            bool shown = GameNotify.Inst.GetNotify("message");
            // Answering the report clears the dot. With the first message, that makes two
            // game_notify events.
            GameNotify.Inst.OnMsgGameNotifyReport(new MsgGameNotifyReport { module = "message" });
            EventCenter.Ignore("game_notify", onNotify);

            Assert.True(shown);
            Assert.False(GameNotify.Inst.GetNotify("message"));
            Assert.False(GameNotify.Inst.GetNotify("checkin"));
            Assert.False(GameNotify.Inst.GetNotify(null));
            Assert.Equal(2, heard);
        }
    }
}
