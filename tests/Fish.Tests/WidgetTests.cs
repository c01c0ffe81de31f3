/*
 * Exercises UI widget components, each in a fresh scene built by hand. Every test first calls
 * Fixture.EmptyScene, so objects left by earlier tests cannot be picked up. It then builds a small
 * GameObject hierarchy. Next it either calls the component's method directly or lets Fixture
 * advance frames so the component runs on its own. Finally it asserts on transforms, colours,
 * animation tracks or child counts. The screen-dependent tests set the resolution and canvas
 * before the frames are advanced.
 */
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    public class WidgetTests
    {
        [Fact]
        public void ToggleGroupRefreshLeavesTheLastTabOnAndStylesEachLabel()
        {
            Fixture.EmptyScene();
            GameObject tabs = new GameObject("tabs", typeof(ToggleGroup));
            UIToggleGroup styles = tabs.AddComponent<UIToggleGroup>();
            styles.normal = Color.white;
            styles.select = new Color(1, 0.8f, 0);
            styles.normalFontSize = 24;
            // A select font size of zero is paired with labels at 30, and the selected label is
            // expected to keep 30, so zero here leaves the size untouched.
            styles.selectFontSize = 0;
            TextMeshProUGUI[] labels = new TextMeshProUGUI[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject tab = new GameObject("tab" + i, typeof(Toggle));
                tab.transform.SetParent(tabs.transform);
                tab.GetComponent<Toggle>().group = tabs.GetComponent<ToggleGroup>();
                // Each label sits two levels under its toggle, inside a child named Background,
                // which is the layout Refresh is expected to reach.
                GameObject background = new GameObject("Background");
                background.transform.SetParent(tab.transform);
                labels[i] = new GameObject("Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                labels[i].transform.SetParent(background.transform);
                labels[i].fontSize = 30;
            }

            styles.Refresh();

            // No tab was switched on beforehand, yet only the last of the three is expected on
            // after Refresh.
            Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(i => tabs.transform.GetChild(i).GetComponent<Toggle>().isOn));
            Assert.Equal(styles.select, labels[2].color);
            Assert.Equal(30, labels[2].fontSize);
            Assert.Equal(styles.normal, labels[0].color);
            Assert.Equal(24, labels[0].fontSize);
        }

        [Theory]
        [InlineData(1136, 640, "main_start", 1f)]
        [InlineData(1024, 768, "main_start_ipad", 1.2f)]
        [InlineData(2436, 1125, "main_start_iPhoneX", 1f)]
        public void LoadingAnimationIsChosenByScreenAspect(int width, int height, string animation, float scale)
        {
            Fixture.EmptyScene();
            Screen.SetResolution(width, height, true);
            // The canvas gets the same size as the screen, so the component sees one consistent
            // aspect ratio.
            Fixture.Canvas(width, height);
            GameObject spine = new GameObject("spine", typeof(SkeletonGraphic), typeof(UISpineAdaptLoading));
            Fixture.Frames(1);

            Assert.Equal(animation, spine.GetComponent<SkeletonGraphic>().AnimationState.tracks[0][0].animationName);
            Assert.Equal(scale, spine.transform.localScale.x, 3);
        }

        /// <summary>
        /// The background is 1136 by 640 and must cover the canvas, so the larger of the two axis
        /// ratios wins: for 1024 by 768, height gives 768/640 = 1.2 against width 1024/1136 ≈ 0.90;
        /// for 2436 by 1125, width gives 2436/1136 ≈ 2.14 against 1125/640 ≈ 1.76.
        /// </summary>
        [Theory]
        [InlineData(1024, 768, 1.2f)]
        [InlineData(2436, 1125, 2436f / 1136)]
        public void BackgroundScalesToCoverTheCanvas(int width, int height, float scale)
        {
            Fixture.EmptyScene();
            Fixture.Canvas(width, height);
            GameObject bg = new GameObject("bg", typeof(RectTransform));
            bg.GetComponent<RectTransform>().sizeDelta = new Vector2(1136, 640);
            bg.AddComponent<UISpineAdapt>();
            Fixture.Frames(1);

            Assert.Equal(scale, bg.transform.localScale.x, 3);
            Assert.Equal(scale, bg.transform.localScale.y, 3);
        }

        /// <summary>
        /// For the wide screen the size stays at 3.2. For 1024 by 768 it grows by the ratio of the
        /// 1136/640 aspect to the screen's: 3.2 × 1.775 / 1.333 ≈ 4.26.
        /// </summary>
        [Theory]
        [InlineData(2436, 1125, 3.2f)]
        [InlineData(1024, 768, 4.26f)]
        public void CameraSizeKeepsTheDesignHeightOrGrowsForTallerScreens(int width, int height, float size)
        {
            Fixture.EmptyScene();
            Screen.SetResolution(width, height, true);
            GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(Adapter));
            Fixture.Frames(1);

            Assert.Equal(size, camera.GetComponent<Camera>().orthographicSize, 3);
        }

        [Fact]
        public void ClearedPanelLosesItsChildrenAtTheEndOfTheFrame()
        {
            Fixture.EmptyScene();
            GameObject panel = new GameObject("notice", typeof(NoticeClearChild));
            for (int i = 0; i < 3; i++)
            {
                new GameObject("item" + i).transform.SetParent(panel.transform);
            }

            // Right after deactivation the three children are still there; they are expected to be
            // gone only after the next frame runs.
            panel.SetActive(false);
            Assert.Equal(3, panel.transform.childCount);
            Fixture.Frames(1);

            Assert.Equal(0, panel.transform.childCount);
        }

        [Fact]
        public void BulletUseUpWarningRemovesItselfAfterThreeSeconds()
        {
            Fixture.EmptyScene();
            GameObject warning = new GameObject("bullet_use_up", typeof(ArenaBulletUseUp));
            // The warning must survive 88 frames and be gone by frame 92; the checks use Unity's
            // object truth test, which turns false once the object is destroyed.
            Fixture.Frames(88);
            Assert.True(warning);

            Fixture.Frames(4);
            Assert.False(warning);
        }

        [Fact]
        public void WingLoopStartsThenQueuesStandbyOnEverySpine()
        {
            Fixture.EmptyScene();
            GameObject wing = new GameObject("wing", typeof(UIWing));
            GameObject animated = new GameObject("light", typeof(Animator));
            animated.transform.SetParent(wing.transform);
            for (int i = 0; i < 2; i++)
            {
                new GameObject("spine" + i, typeof(SkeletonGraphic)).transform.SetParent(wing.transform);
            }

            // Every SkeletonGraphic under the wing is expected to get start on track 0 with
            // standby queued behind it, and the Animator is expected to move to Show2.
            wing.GetComponent<UIWing>().Loop();

            foreach (SkeletonGraphic spine in wing.GetComponentsInChildren<SkeletonGraphic>())
            {
                Assert.Equal(new[] { "start", "standby" }, spine.AnimationState.tracks[0].Select(e => e.animationName));
            }
            Assert.Equal("Show2", animated.GetComponent<Animator>().state);
        }

        [Fact]
        public void AchievementRowsStepDownAndOpenAGapBelowTheExpandedRow()
        {
            Fixture.EmptyScene();
            GameObject list = new GameObject("list", typeof(RectTransform));
            new GameObject("row", typeof(RectTransform)).transform.SetParent(list.transform);
            AchievementMainScrollView view = list.AddComponent<AchievementMainScrollView>();
            RectTransform[] rows = new RectTransform[5];
            for (int i = 0; i < 5; i++)
            {
                // The list already holds one template row, so after five copies the content spans
                // six rows of 73 units each.
                rows[i] = view.Copy(i).GetComponent<RectTransform>();
            }
            float top = rows[0].offsetMax.y;

            // Expanding row 1 by 100 leaves rows 0 and 1 in place and shifts every later row down
            // by 100, for example row 2 goes from -146 to -246.
            view.InsertItem(1, 100);
            Assert.Equal(new[] { 0f, -73f, -246f, -319f, -392f }, rows.Select(r => r.anchoredPosition.y));
            Assert.Equal(top - 73 * 6 - 100, list.GetComponent<RectTransform>().offsetMin.y, 3);

            // ResetList removes the gap, returning the rows to even 73-unit steps and the list
            // bottom to six row heights below the top.
            view.ResetList();
            Assert.Equal(new[] { 0f, -73f, -146f, -219f, -292f }, rows.Select(r => r.anchoredPosition.y));
            Assert.Equal(top - 73 * 6, list.GetComponent<RectTransform>().offsetMin.y, 3);
        }
    }
}
