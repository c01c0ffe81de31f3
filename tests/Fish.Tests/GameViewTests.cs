using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class GameViewTests : IDisposable
    {
        private const string Bundle = "fish_test_tables";
        private readonly string bundlePath;

        /// <summary>A table at seat 1 with a fish layer, and one group: fish 1001 on path 7, right 8 units in 8 s, then up 4 in 4 s.</summary>
        public GameViewTests()
        {
            Fixture.EmptyScene();
            Fixture.Canvas(1136, 640);
            Position.Init();
            bundlePath = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, Bundle);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bundlePath));
            File.WriteAllText(bundlePath, string.Join("\n",
                "### ct_fish_path", "path_id\tpoints\ttimes", "7\t-8,0;0,0;0,4\t0,8,12",
                "### ct_fish_type", "fish_res_id\tbundle\tprefab\tview\tradius", "1001\t" + Bundle + "\tfish_1001\tFishView1503\t0.5",
                "### ct_fish_track", "track\tfish_res_id\tpath_id\tdelay", "test_group\t1001\t7\t0"));
            // The shipped config holds these tables too; the test's own are read.
            Asset.Release("config");
            Asset.Preload(Bundle);
            FishType.Init();
            Path.Init();
            Track.Init();
            Game.Init(new MsgTableInfo { roomId = 1, tableId = 1, seatId = 1 });
            new GameObject("GameView", typeof(GameView));
        }

        public void Dispose()
        {
            Game.Release();
            Asset.Release(Bundle);
            File.Delete(bundlePath);
            // The shipped tables again, for the tests that play at a table.
            Asset.Preload("config");
            FishType.Init();
            Path.Init();
            Track.Init();
        }

        [Fact]
        public void FishSwimsItsPathByTheClockAndFrameTimeAndLeavesAtItsEnd()
        {
            int diedWithReason = 0;
            Action<object[]> died = args => diedWithReason = (int)args[2];
            EventCenter.Listen("fish_die", died);

            // The group entered a second before now, so its fish comes in a unit along the path.
            Utils.SetServerTime(1000, 1000);
            Game.fishManager.Cache("test_group", 50, -1);
            Fixture.Frames(1);
            FishView fish = GameView.inst.GetFishByFishId(50);
            Assert.IsType<FishView1503>(fish);
            float x0 = fish.transform.localPosition.x;
            Assert.InRange(x0, -7.05f, -6.9f);
            Assert.Equal(Position.View2UI(fish.transform.localPosition), GameView.inst.GetFishPosUI(50));

            Fixture.Frames(30);
            Assert.InRange(fish.transform.localPosition.x - x0, 0.99f, 1.01f);
            Assert.Equal(0f, fish.transform.localEulerAngles.z, 3);

            GameView.inst.Freeze();
            Fixture.Frames(30);
            Assert.InRange(fish.transform.localPosition.x - x0, 0.99f, 1.01f);
            GameView.inst.Unfreeze(0, 1);

            // Past the corner it swims up, facing up.
            Fixture.Frames(30 * 7);
            Assert.Equal(0f, fish.transform.localPosition.x, 3);
            Assert.InRange(fish.transform.localPosition.y, 0.9f, 1.1f);
            Assert.Equal(90f, fish.transform.localEulerAngles.z, 3);

            Fixture.Frames(30 * 4);
            EventCenter.Ignore("fish_die", died);
            Assert.Null(GameView.inst.GetFishByFishId(50));
            Assert.Null(Game.fishManager.GetByFishId(50));
            Assert.Equal(2, diedWithReason);
        }
    }
}
