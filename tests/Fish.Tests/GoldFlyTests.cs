/*
 * Loads the gold-fly effect from the effect bundle and runs it against the player property model.
 * It checks that the gold tied to a registered property event is added exactly when the coins
 * arrive, not before and not twice. All of the effect's fields are set right after loading and
 * before any frame runs. The event id returned by RegisterPropertyEvent is what links the landing
 * coins to the 1500 gold.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class GoldFlyTests
    {
        [Fact]
        public void CoinsFlyToTheSeatAndTheGoldLandsWithThem()
        {
            Fixture.EmptyScene();
            Fixture.Canvas(1136, 640);
            Position.Init();
            Game.seatId = 1;
            string bundle = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, "effect");
            // When no effect bundle exists in either the persistent or the streaming location, an
            // empty file is written so the load has one to find. made records this, so the end of
            // the test deletes only a file the test itself wrote.
            bool made = !File.Exists(bundle) && !File.Exists(System.IO.Path.Combine(Application.streamingAssetsPath, "effect"));
            if (made)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bundle));
                File.WriteAllText(bundle, "");
            }

            HandlerPlayerProperty property = HandlerPlayerProperty.inst;
            long gold = property.gold;
            Vector2 seat = Position.GetFirePositionUI(Position.GetRelativeSeat(1));
            GameEffectGoldFly fly = Asset.LoadPrefab<GameEffectGoldFly>(new GameObject("effects").transform, "effect", "gold_fly");
            fly.ptFrom = new Vector2(200, 150);
            fly.ptTo = seat;
            fly.fishValue = 3;
            fly.seatId = 1;
            fly.gold = 1500;
            fly.isRecovery = true;
            fly.evtId = property.RegisterPropertyEvent(2.5f, 1500, 101);
            Transform coin = fly.coin.transform;

            Fixture.Frames(10);
            // The amount is shown with a thousands separator.
            Assert.Equal("1,500", fly.gold_text.text);
            int coins = 0;
            foreach (Transform child in fly.transform)
            {
                coins += child.name.StartsWith("coin") ? 1 : 0;
            }
            // Three coin children are expected for a fish value of 3.
            Assert.Equal(3, coins);
            Assert.NotEqual(seat, (Vector2)coin.localPosition);

            // The gold stays as it was while the coins are on their way, and comes with the last.
            int frames = 10;
            while (fly)
            {
                Assert.Equal(gold, property.gold);
                Fixture.Frames(1);
                frames++;
            }
            Assert.Equal(gold + 1500, property.gold);
            Assert.Equal(seat, (Vector2)coin.localPosition);
            // The fly ended before the event's 2.5 s had passed, so the gold came from the coins
            // landing and not from the event's own time running out.
            Assert.True(frames * Fixture.Step < 2.5f);

            // Sixty more frames check that the same 1500 is not added a second time.
            Fixture.Frames(60);
            Assert.Equal(gold + 1500, property.gold);
            if (made)
            {
                File.Delete(bundle);
            }
        }
    }
}
