/*
 * Two reward effects. TreasureDiamondFly spreads count diamond copies into up to two rows around
 * ptFrom, then flies each one to ptTo with staggered starts while it spins. TreasureGoldFly does
 * the same with ten coins in a bouncing burst, adds a floating gold number, and plays a sound for
 * the local seat. Both reuse their template child for index 0 and clone it for later indexes.
 * Every piece ends its animation sequence with RemoveSelf, and each effect destroys its own object
 * after a timeout that includes the longest flight time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fish
{
    public class TreasureDiamondFly : MonoBehaviour
    {
        const float DIAMOND_SIZE = 40;

        public GameObject diamondGo;
        public Vector2 ptFrom;
        public Vector2 ptTo;
        public int seatId;
        public int count;
        public int evtId;
        public Text text;
        public float goldDelayTime = 1;

        void Start()
        {
            // The amount label fades out after three seconds.
            text.text = "+" + count;
            text.gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(3),
                GAction.FadeTo(1,0)
            ));

            // 扩散有效范围左半边
            int diamondNum = count;

            // Larger counts split across two rows: 7 gives ceil(3.5) = 4 per row, so rows of 4 and
            // 3, while 3 stays on one row of 3.
            int sparkLineNum = diamondNum > 3 ? Mathf.CeilToInt(diamondNum / 2f) : diamondNum; // 一行主爆炸钻石数量

            // This centres the first row on ptFrom; with 4 per row, originX is ptFrom.x minus 60.
            float originX = ptFrom.x - (sparkLineNum - 1) * 0.5f * DIAMOND_SIZE;
            // Six or more diamonds raise the burst by half a diamond, which is 20 units.
            float sparkOrigin = diamondNum >= 6 ? ptFrom.y + DIAMOND_SIZE / 2 : ptFrom.y;

            float maxDelay = 0;
            for (int i = 0; i < diamondNum; ++i)
            {
                var go = Copy(i);

                int row = Mathf.FloorToInt((float)i / (float)sparkLineNum);//主行数
                int column = i % sparkLineNum;    // 主行顺序

                // With an odd count, the second row shifts by half a diamond. For a count of 7,
                // the 3 lower diamonds move 20 units to sit between the 4 above.
                float sparkOffset = diamondNum % 2 == 0 || row == 0 ? 0 : DIAMOND_SIZE * 0.5f;
                float dstX = originX + column * DIAMOND_SIZE + sparkOffset;
                float dstY = sparkOrigin - row * DIAMOND_SIZE + DIAMOND_SIZE / 2;

                // A random jitter spreads the pieces so the rows do not look rigid.
                dstX += DIAMOND_SIZE * UnityEngine.Random.Range(0.4f, 1);
                dstY += DIAMOND_SIZE * UnityEngine.Random.Range(0.6f, 1);

                go.transform.localPosition = new Vector3(dstX, dstY, 0);

                // The flight time grows logarithmically with distance, so 999 units gives 3 / 3.5
                // ≈ 0.857 s. Every diamond shares the same value.
                float moveTime = Mathf.Log10(Vector2.Distance(ptFrom, ptTo) + 1) / 3.5f;
                if (moveTime > maxDelay)
                    maxDelay = moveTime;

                var posSeat = Position.GetSeatPositionUI(Position.GetRelativeSeat(seatId));
                var seatPosX = ptFrom.x > posSeat.x ? 10 : -5;
                go.gameObject.SetActive(false);
                // Diamonds appear 0.05 s apart, hold for 1.1 s, fly while accelerating, then
                // remove themselves.
                go.RunAction(GAction.Sequence(
                    GAction.DelayTime(0.05f * i),
                    GAction.Show(),
                    GAction.DelayTime(1.1f),
                    GAction.MoveTo(moveTime, ptTo).Ease(EaseType.QuadIn),
                    GAction.DelayTime(5.0f / 12f),
                    GAction.RemoveSelf()
                ));
                // Separately from the move, each diamond spins -600 degrees about Y over five
                // seconds.
                go.transform.DOLocalRotate(new Vector3(0, -600, 0), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
            }

            // 3.5f是钻石飞行后的等待时间
            Destroy(gameObject, 3.5f + maxDelay + goldDelayTime);
        }

        /// <summary>
        /// Index 0 reuses the template itself; clones go to sibling index 0, so they draw behind
        /// the pieces added before them.
        /// </summary>
        GameObject Copy(int index)
        {
            var go = diamondGo;
            if (index > 0)
            {
                go = GameObject.Instantiate(diamondGo, gameObject.transform);
                go.transform.SetSiblingIndex(0);
            }

            return go;
        }

        /// <summary>
        /// Maps an amount to between 1 and 5, so 11 gives 5, 7 gives 4, 3 gives 3, 2 gives 2, and
        /// anything else, including 2.5, gives 1.
        /// </summary>
        int GetDiamondFlyCount(float diamondCount)
        {
            if (diamondCount > 10)
            {
                return 5;
            }
            else if (diamondCount > 3)
            {
                return 4;
            }
            else if (diamondCount == 3)
            {
                return 3;
            }
            else if (diamondCount == 2)
            {
                return 2;
            }

            return 1;
        }
    }

    public class TreasureGoldFly : MonoBehaviour
    {
        const float COIN_SIZE = 56;

        public GameObject coin;
        public Text gold_text;

        public Vector2 ptFrom;
        public Vector2 ptTo;

        public int fishType;
        public int fishValue;
        public int seatId;
        public int gold;
        public int evtId;

        public float goldDelayTime = 1;

        void Start()
        {
            // The coin count is fixed at ten, which makes two rows of five (sparkLineNum 5,
            // lineNum 2).
            int goldTreasureCount = 10;
            int sparkLineNum = goldTreasureCount > 5 ? Mathf.CeilToInt(goldTreasureCount * 0.5f) : goldTreasureCount; // 一行主爆炸金币数量
            int lineNum = goldTreasureCount > 5 ? 2 : 1;

            // This centres five coins on ptFrom, giving originX = ptFrom.x minus 112.
            float originX = ptFrom.x - COIN_SIZE * (sparkLineNum - 1) * 0.5f;
            // More than six coins raises the burst by half a coin, which is 28 units.
            float sparkOrigin = ptFrom.y + COIN_SIZE / (goldTreasureCount > 6 ? 2 : 1);
            //防止远离屏幕显示不全
            originX = Mathf.Clamp(originX, COIN_SIZE - Position.halfUIWidth, Position.halfUIWidth - COIN_SIZE * sparkLineNum);
            // The lower bound keeps the burst at least one coin height above the bottom edge of
            // the UI.
            sparkOrigin = Mathf.Clamp(sparkOrigin, COIN_SIZE - Position.halfUIHeight, Position.halfUIWidth + 168);
            float maxDelay = 0;
            for (int i = 0; i < goldTreasureCount; ++i)
            {
                var go = Copy(i);
                go.SetActive(false);

                int row = Mathf.FloorToInt((float)i / (float)sparkLineNum);//主行数
                int column = i % sparkLineNum;    // 主行顺序

                // With ten coins the count is even, so no row gets a half-coin offset.
                float sparkOffset = goldTreasureCount % 2 == 0 || row == 0 ? 0 : COIN_SIZE * 0.5f;
                // The second row starts 5/30 s later than the first.
                float delay = row == 0 ? 0 : sparkLineNum / 30f; //下一行延时
                float dstX = originX + column * COIN_SIZE + sparkOffset;
                float dstY = sparkOrigin - row * COIN_SIZE + 20;

                go.transform.localPosition = new Vector3(dstX, dstY, 0);

                // Coins fly at 600 units per second, so 1200 units takes 2 s.
                float disTime = Vector2.Distance(ptFrom, ptTo) / 600;
                if (disTime > maxDelay)
                    maxDelay = disTime;

                // Within a row, coins appear one after another every 2/30 s, dip and bounce
                // through three moves, then fly to ptTo.
                go.RunAction(GAction.Sequence(
                        GAction.DelayTime(delay + (5 + 2 * column) / 30f),
                        GAction.Show(),
                    GAction.Sequence(
                        GAction.MoveTo(5.0f / 30, new Vector2(dstX, dstY - 60)),
                        GAction.MoveTo(8.0f / 30, new Vector2(dstX, dstY + 5)).Ease(EaseType.SineInOut),
                        GAction.MoveTo(8.0f / 30, new Vector2(dstX, dstY - 40)).Ease(EaseType.SineInOut),
                        GAction.MoveTo(8.0f / 30, new Vector2(dstX, dstY - 20)),
                        GAction.DelayTime(2.0f / 30 - delay),
                        GAction.MoveTo(disTime, ptTo).Ease(EaseType.QuadIn)),
                    GAction.CallFunc(() =>
                    {
                        // The landing sound plays only for this client's own seat.
                        if (seatId == Game.seatId)
                            Audio.PlayEffect("gold_fly", false, null);
                    }),
                    GAction.RemoveSelf()
                ));
            }

            // The floating number is shown only for a positive gold amount; it sits above the
            // burst and uses a grey font for other seats.
            if (gold > 0)
            {
                // 飘分数字
                gold_text.transform.localPosition = new Vector2(ptFrom.x, sparkOrigin + COIN_SIZE * lineNum * 0.5f);
                gold_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
                gold_text.text = Utils.GetGainNumberString(gold);
                gold_text.gameObject.SetActive(false);

                // The number starts at scale zero, pops up, settles, holds for a second, then
                // shrinks away and removes itself.
                gold_text.gameObject.RunAction(GAction.Sequence(
                    GAction.ScaleTo(0, 0, 0.0f, 1.0f),
                    GAction.DelayTime(0.3f),
                    GAction.Show(),
                    GAction.ScaleTo(4.5f / 30, 0.9f, 0.9f, 1.0f),
                    GAction.ScaleTo(3.0f / 30, 0.6f, 0.6f, 1.0f),
                    GAction.ScaleTo(1.5f / 30, 0.7f, 0.7f, 1.0f),
                    GAction.DelayTime(1.0f),
                    GAction.ScaleTo(.1f, 0.85f, 0.85f, 1.0f),
                    GAction.ScaleTo(.2f, 0, 0, 1.0f),
                    GAction.RemoveSelf()
                ));
            }

            // 3.5f是金币飞行后的等待时间
            Destroy(gameObject, 3.5f + maxDelay + goldDelayTime);
        }

        GameObject Copy(int index)
        {
            var go = coin;
            if (index > 0)
            {
                go = GameObject.Instantiate(coin, gameObject.transform);
                go.transform.SetSiblingIndex(0);
            }

            return go;
        }
    }
}
