/*
 * Checks the order in which EventCenter reaches its listeners, removal during a trigger, and that
 * Post delivers on a later frame rather than at once.
 */
using System.Collections.Generic;
using Xunit;

namespace Fish.Tests
{
    public class EventCenterTests
    {
        [Fact]
        public void TriggerReachesListenersInOrderAndSkipsOnesRemovedDuringIt()
        {
            List<string> calls = new List<string>();
            System.Action<object[]> second = args => calls.Add("second");
            System.Action<object[]> first = args =>
            {
                calls.Add("first " + args[0] + " " + args[1]);
                // Removing the second listener from inside the first must stop it within this same
                // trigger.
                EventCenter.Ignore("evt_test_order", second);
            };
            System.Action<string, object[]> cs = (evt, args) => calls.Add("cs " + evt);
            EventCenter.Listen("evt_test_order", first);
            EventCenter.Listen("evt_test_order", second);
            EventCenter.ListenCS("evt_test_order", cs);

            EventCenter.Trigger("evt_test_order", 7, "gold");
            EventCenter.Ignore("evt_test_order", first);
            EventCenter.IgnoreCS("evt_test_order", cs);
            // With every listener removed, this trigger must add nothing to calls.
            EventCenter.Trigger("evt_test_order", 8, "gold");

            Assert.Equal(new[] { "first 7 gold", "cs evt_test_order" }, calls);
        }

        [Fact]
        public void PostedEventArrivesOnALaterFrameOnly()
        {
            Fixture.EmptyScene();
            int received = 0;
            EventCenter.Listen("evt_test_post", args => received += (int)args[0]);

            EventCenter.Post("evt_test_post", 5);
            Assert.Equal(0, received);
            // Two frames give the queued post time to be delivered.
            Fixture.Frames(2);

            Assert.Equal(5, received);
        }
    }
}
