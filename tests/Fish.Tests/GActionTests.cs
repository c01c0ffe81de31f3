/*
 * Runs GAction sequences and the explode-flash effect frame by frame through Fixture, and checks
 * their state at chosen frame counts. A sequence's steps run one after another on the object it is
 * run on, so each assertion sees what the earlier steps left behind.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    public class GActionTests
    {
        [Fact]
        public void SequenceMovesThenWaitsThenCallsBackOnce()
        {
            Fixture.EmptyScene();
            GameObject go = new GameObject("tip");
            go.SetActive(false);
            int calls = 0;
            // Show activates the inactive object first. The move, the 0.98 s delay and the
            // callback then follow in that order.
            go.RunAction(GAction.Sequence(
                GAction.Show(),
                GAction.MoveTo(0.49f, new Vector2(98, 49)),
                GAction.DelayTime(0.98f),
                GAction.CallFunc(() => calls++)));

            Fixture.Frames(6);
            Assert.True(go.activeSelf);
            // After six frames both axes are at the same fraction of the move (40/98 = 20/49), so
            // the move toward (98, 49) runs evenly on both axes.
            Assert.Equal(40, go.transform.localPosition.x, 2);
            Assert.Equal(20, go.transform.localPosition.y, 2);

            Fixture.Frames(9);
            Assert.Equal(98, go.transform.localPosition.x, 3);
            Fixture.Frames(29);
            // Forty-four frames in, the delay has not ended. The 45th frame ends it and runs the
            // callback, and the 60 frames after that show it runs only once.
            Assert.Equal(0, calls);
            Fixture.Frames(1);
            Assert.Equal(1, calls);
            Fixture.Frames(60);
            Assert.Equal(1, calls);
            Assert.Equal(49, go.transform.localPosition.y, 3);
        }

        [Fact]
        public void ExplodeFlashGrowsShrinksFadesAndRemovesItself()
        {
            Fixture.EmptyScene();
            GameObject go = new GameObject("explode_flash", typeof(Image));
            Transform t = go.transform;
            Image image = go.GetComponent<Image>();
            GameEffectExplodeFlash flash = go.AddComponent<GameEffectExplodeFlash>();
            flash.pt = new Vector2(10, 20);

            Fixture.Frames(2);
            Assert.Equal(new Vector3(10, 20, 0), t.localPosition);
            // Two frames in, the flash sits at pt and has grown from 1 by a third of 0.5.
            Assert.Equal(1 + 0.5f / 3, t.localScale.x, 2);

            Fixture.Frames(12);
            // By frame 14 the component has destroyed its own object, which Unity's bool
            // conversion reports as false. Before that it shrank the object to 0.1 and faded the
            // image to transparent.
            Assert.False(go);
            Assert.Equal(0.1f, t.localScale.x, 3);
            Assert.Equal(0, image.color.a, 3);
        }
    }
}
