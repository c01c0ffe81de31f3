using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The super bomb a seat won from a fish: it appears where the fish was caught and bursts
    /// burstTimes times. sbomb_loc (where the bombs are, in percent of the UI) spreads its bombs
    /// there; each sbomb_burst of its seat blows up the bomb nearest the burst's point and shows
    /// the chips it won there, which go to the local seat's balance. After the last burst the total is shown at the seat and the
    /// effect removes itself.
    /// </summary>
    public class GameEffectBomb : MonoBehaviour
    {
        private const float SpreadTime = 0.5f;
        private const float ShowTime = 3f;

        private int seatId;
        private int burstTimes;
        private Vector2 fishPos;
        private int burstCount;
        private long totalGain;
        private bool isOver;
        private readonly List<GameObject> bombs = new List<GameObject>();

        private void OnEnable()
        {
            EventCenter.Listen("sbomb_loc", OnEventSbombLoc);
            EventCenter.Listen("sbomb_burst", OnEventSbombBurst);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("sbomb_loc", OnEventSbombLoc);
            EventCenter.Ignore("sbomb_burst", OnEventSbombBurst);
        }

        public void Init(int seatId, Vector2 pos, int burstTimes, int fishId, int fishResId)
        {
            this.seatId = seatId;
            this.burstTimes = burstTimes;
            fishPos = pos;
            GameObject bomb = AddBomb();
            if (bomb != null)
            {
                bomb.transform.localScale = Vector3.zero;
                bomb.RunAction(GAction.ScaleTo(0.3f, 1f, 1f, 1f).Ease(EaseType.QuadOut));
            }
        }

        /// <summary>A bomb at the caught fish's place.</summary>
        private GameObject AddBomb()
        {
            GameObject bomb = Asset.LoadPrefab(transform, "effect", "sbomb");
            if (bomb != null)
            {
                bomb.transform.localPosition = fishPos;
                bombs.Add(bomb);
            }
            return bomb;
        }

        /// <summary>arr: the bombs' places, each [x, y] in percent of the UI; one bomb flies to each.</summary>
        private void OnEventSbombLoc(params object[] arr)
        {
            var locs = (List<List<float>>)arr[0];
            if (isOver || locs == null)
            {
                return;
            }
            for (int i = 0; i < locs.Count; i++)
            {
                if (locs[i] == null || locs[i].Count < 2)
                {
                    continue;
                }
                GameObject bomb = i < bombs.Count ? bombs[i] : AddBomb();
                if (bomb == null)
                {
                    continue;
                }
                Vector2 pt = Position.Percent2ValueUI(locs[i][0], locs[i][1]);
                bomb.RunAction(GAction.MoveTo(SpreadTime, pt).Ease(EaseType.QuadOut));
            }
        }

        /// <summary>arr: seat id, the burst's [x, y] in percent of the UI, the chips it won.</summary>
        private void OnEventSbombBurst(params object[] arr)
        {
            if ((int)arr[0] != seatId || isOver)
            {
                return;
            }
            var loc = (List<float>)arr[1];
            int gain = (int)arr[2];
            if (seatId == Game.seatId && gain > 0)
            {
                HandlerPlayerProperty.inst.RegisterPropertyEvent(2.5f, gain, 101);
            }
            Vector2 pt = loc != null && loc.Count >= 2 ? Position.Percent2ValueUI(loc[0], loc[1]) : fishPos;
            GameObject nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (GameObject bomb in bombs)
            {
                float distance = Vector2.Distance(bomb.transform.localPosition, pt);
                if (distance < nearestDistance)
                {
                    nearest = bomb;
                    nearestDistance = distance;
                }
            }
            if (nearest != null)
            {
                bombs.Remove(nearest);
                Destroy(nearest);
            }
            SkillWinNumber.ShowExplosion(transform, "sbomb_explode", pt, gain, 1.5f);
            totalGain += gain;
            burstCount++;
            if (burstCount >= burstTimes)
            {
                Finish();
            }
        }

        /// <summary>The last burst: the bombs left go, the total shows at the seat.</summary>
        private void Finish()
        {
            isOver = true;
            foreach (GameObject bomb in bombs)
            {
                Destroy(bomb);
            }
            bombs.Clear();
            int relativeSeat = Position.GetRelativeSeat(seatId);
            Vector2 seatPos = Position.GetFirePositionUI(relativeSeat);
            seatPos.y += relativeSeat > 2 ? -150 : 150;
            SkillWinNumber.Show(transform, seatPos, totalGain, 1.5f);
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(ShowTime),
                GAction.RemoveSelf()
            ));
        }
    }
}
