/*
 * Checks Position's conversions against a 1136 by 640 design canvas. These cover screen pixels, UI
 * points centred on the canvas, the server's 0 to 1 fractions and the fish view's world units,
 * plus how the seats turn for a player at the top of the table. Each test that converts points
 * calls Position.Init after the canvas and resolution are set. The last test checks TouchEngine's
 * order: listeners added last are asked first, and a swallowing listener that takes a touch hides
 * it from the ones before it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    public class PositionTests
    {
        [Fact]
        public void ScreenViewAndServerPointsMapToTheCentredUI()
        {
            Fixture.EmptyScene();
            Fixture.Canvas(1136, 640);
            // The screen is twice the design size, so Screen2UI halves a point and moves it to the
            // centre. (2272, 1280) halves to (1136, 640), less (568, 320) gives (568, 320). (568,
            // 640) halves to (284, 320), less (568, 320) gives (-284, 0).
            Screen.SetResolution(2272, 1280, true);
            Position.Init();

            Assert.Equal(new Vector2(568, 320), Position.Screen2UI(new Vector3(2272, 1280, 0)));
            Assert.Equal(new Vector2(-284, 0), Position.Screen2UI(new Vector2(568, 640)));
            Assert.Equal(new Vector2(500, 100), Position.UI2Screen(Position.Screen2UI(new Vector2(500, 100))));
            // The server's fractions run from the bottom-left corner.
            Assert.Equal(new Vector2(-568, -320), Position.Percent2ValueUI(0, 0));
            // (284, -160) lies 568 + 284 = 852 of 1136 across, which is 0.75, and 320 - 160 = 160
            // of 640 up, which is 0.25.
            Assert.Equal(new Vector2(0.75f, 0.25f), Position.Value2PercentUI(new Vector2(284, -160)));
            // The fish view is 6.4 units high on the design's aspect.
            Assert.Equal(new Vector2(100, -320), Position.View2UI(new Vector2(1, -3.2f)));
            Assert.Equal(new Vector2(2, 1), Position.UI2View(new Vector2(200, 100)));
        }

        [Fact]
        public void RankBadgesSitBesideTheFourSeatsAroundTheTable()
        {
            Fixture.EmptyScene();
            Fixture.Canvas(1136, 640);
            Position.Init();
            // TreasureRank places its four badges during its first frame, which is why a frame
            // passes before their positions are read.
            TreasureRank rank = new GameObject("rank").AddComponent<TreasureRank>();
            rank.images = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                rank.images[i] = new GameObject("badge" + i, typeof(Image)).GetComponent<Image>();
            }
            Fixture.Frames(1);

            Vector3[] at = new Vector3[4];
            for (int i = 0; i < 4; i++)
            {
                at[i] = rank.images[i].transform.localPosition;
            }
            // Seats 1 and 2 along the bottom, left then right; 3 and 4 mirror them at the top.
            Assert.True(at[0].x < 0 && at[1].x > 0 && at[0].y < 0 && at[1].y < 0);
            // The top badges mirror the bottom ones through the centre: badge 3 is badge 1 with
            // both x and y negated, and badge 4 is badge 2 mirrored in x.
            Assert.Equal(-at[0].x, at[2].x, 3);
            Assert.Equal(-at[1].x, at[3].x, 3);
            Assert.True(at[2].y > 0 && at[3].y > 0);
            Assert.Equal(at[2].y, -at[0].y, 3);
            // Each bottom badge sits 150 points above its seat's fire position, and the seat
            // position itself lies lower still.
            Assert.Equal(Position.GetFirePositionUI(1).y + 150, at[0].y, 3);
            Assert.True(Position.GetSeatPositionUI(1).y < Position.GetFirePositionUI(1).y);
        }

        [Fact]
        public void APlayerInAnUpperSeatSeesTheTableTurnedWithTheirSeatAtTheBottom()
        {
            // From seat 2, a bottom seat, every seat maps to itself and points pass through
            // unchanged. From seat 3 the table turns half round, swapping seats 1 and 2 with 3 and
            // 4 and negating points.
            Game.seatId = 2;
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { 1, 2, 3, 4 }.Select(Position.GetRelativeSeat));
            Assert.Equal(new Vector2(10, 20), Position.ConvertPtUI(new Vector2(10, 20)));

            Game.seatId = 3;
            Assert.Equal(new[] { 3, 4, 1, 2 }, new[] { 1, 2, 3, 4 }.Select(Position.GetRelativeSeat));
            Assert.Equal(new Vector2(-10, -20), Position.ConvertPtUI(new Vector2(10, 20)));
        }

        [Fact]
        public void ATapGoesToTheLastListenerFirstAndASwallowingTakerKeepsIt()
        {
            Fixture.EmptyScene();
            Fixture.Canvas(1136, 640);
            Position.Init();
            List<string> calls = new List<string>();
            // fire returns true from onTouchBegin and so takes the touch, and its move and end
            // follow. menu returns false, so it sees only the begin.
            TouchListener fire = new TouchListener();
            fire.onTouchBegin += pt => { calls.Add("fire begin " + At(pt)); return true; };
            fire.onTouchMove += pt => calls.Add("fire move " + At(pt));
            fire.onTouchEnd += pt => calls.Add("fire end " + At(pt));
            TouchListener menu = new TouchListener();
            menu.onTouchBegin += pt => { calls.Add("menu begin"); return false; };
            menu.onTouchEnd += pt => calls.Add("menu end");
            TouchListener lockTap = new TouchListener();
            lockTap.swallow = true;
            // lockTap starts disabled, so the first press passes over it even though it was added
            // between fire and menu.
            lockTap.enable = false;
            lockTap.onClick += pt => calls.Add("lock click " + At(pt));
            TouchEngine.Add(fire);
            TouchEngine.Add(lockTap);
            TouchEngine.Add(menu);
            try
            {
                // Screen (568, 320) maps to the UI origin, so fire reports 0 0 and then 100 0
                // after the mouse moves 100 pixels right.
                Input.SetMouse(true, new Vector2(568, 320));
                Fixture.Frames(1);
                Input.SetMouse(true, new Vector2(668, 320));
                Fixture.Frames(1);
                Input.SetMouse(false, new Vector2(668, 320));
                Fixture.Frames(1);
                Assert.Equal(new[] { "menu begin", "fire begin 0 0", "fire move 100 0", "fire end 100 0" }, calls);

                calls.Clear();
                lockTap.enable = true;
                // Now enabled and swallowing, lockTap takes the tap at screen (0, 0), which is UI
                // (-568, -320), as a click. fire, added before it, hears nothing, while menu,
                // added after it, still sees the begin.
                Input.SetMouse(true, new Vector2(0, 0));
                Fixture.Frames(1);
                Input.SetMouse(false, new Vector2(0, 0));
                Fixture.Frames(1);
                Assert.Equal(new[] { "menu begin", "lock click -568 -320" }, calls);
            }
            finally
            {
                TouchEngine.Remove(fire);
                TouchEngine.Remove(lockTap);
                TouchEngine.Remove(menu);
            }
        }

        /// <summary>
        /// Rounding to whole numbers keeps float error from the conversions out of the string
        /// comparisons.
        /// </summary>
        private static string At(Vector2 pt)
        {
            return (int)System.Math.Round(pt.x) + " " + (int)System.Math.Round(pt.y);
        }
    }
}
