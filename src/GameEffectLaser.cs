using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// One seat's laser (skills 5106 to 5109). The cannon charges at the seat; on the local seat
    /// the next touch aims it: a skill shot at that point goes to the server and laser_fire (seat,
    /// point, skill id) to the game. On laser_fire the beam shoots from the muzzle towards the
    /// point for BeamTime seconds; each fish it crosses is reported once as a penetrate, by this
    /// client for its own seat and through its robot for a robot seat it drives. laser_end shows
    /// the seat's win, frees the local seat's shooting and removes the effect.
    /// </summary>
    public class GameEffectLaser : MonoBehaviour
    {
        private const float BeamTime = 2f;
        private const float BeamHalfWidth = 60f;
        private const float ShowTime = 3f;

        private int seatId;
        private int skillId;
        private Vector2 origin;
        private Vector2 direction;
        private GameObject laserGo;
        private GameObject beamGo;
        private bool isFired;
        private bool isFiring;
        private bool isOver;
        private float beamTimer;
        private readonly HashSet<int> hitFishIds = new HashSet<int>();
        private readonly SkillAim aiming = new SkillAim();

        private void OnEnable()
        {
            EventCenter.Listen("laser_fire", OnEventLaserFire);
            EventCenter.Listen("laser_end", OnEventLaserEnd);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("laser_fire", OnEventLaserFire);
            EventCenter.Ignore("laser_end", OnEventLaserEnd);
            aiming.End();
        }

        public void Init(int seatId, int skillId)
        {
            this.seatId = seatId;
            this.skillId = skillId;
            origin = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            laserGo = Asset.LoadPrefab(transform, "effect", "laser_" + skillId);
            if (laserGo != null)
            {
                laserGo.transform.localPosition = origin;
                Transform beam = laserGo.transform.Find("beam");
                if (beam != null)
                {
                    beamGo = beam.gameObject;
                    beamGo.SetActive(false);
                }
            }
            if (seatId == Game.seatId)
            {
                aiming.Begin(OnAim);
            }
        }

        /// <summary>The local player's aim: one shot per laser; the touch fires no bullet under it.</summary>
        private void OnAim(Vector2 ptUI)
        {
            Vector2 percent = Position.Value2PercentUI(ptUI);
            NetSender.SendTableMsg("table_call", "skill", "subAction", "shot", "skillId", skillId,
                "loc", new List<float> { percent.x, percent.y });
            EventCenter.Trigger("laser_fire", seatId, ptUI, skillId);
        }

        /// <summary>arr: seat id, the UI point aimed at (and the skill id when the local seat fired).</summary>
        private void OnEventLaserFire(params object[] arr)
        {
            if ((int)arr[0] != seatId || isFired || isOver)
            {
                return;
            }
            isFired = true;
            aiming.End();
            Vector2 aim = (Vector2)arr[1];
            Vector2 d = aim - origin;
            float length = d.magnitude;
            // A touch on the muzzle itself shoots straight ahead, away from the seat's edge.
            direction = length > 0.001f ? d / length : new Vector2(0, origin.y > 0 ? -1 : 1);
            float angle = (float)(System.Math.Atan2(direction.y, direction.x) * 180 / System.Math.PI) - 90f;
            if (laserGo != null)
            {
                laserGo.transform.localEulerAngles = new Vector3(0, 0, angle);
            }
            if (beamGo != null)
            {
                beamGo.SetActive(true);
            }
            beamTimer = 0;
            isFiring = true;
        }

        private void Update()
        {
            if (!isFiring)
            {
                return;
            }
            HitFishes();
            beamTimer += Time.deltaTime;
            if (beamTimer >= BeamTime)
            {
                StopBeam();
            }
        }

        private void StopBeam()
        {
            isFiring = false;
            if (beamGo != null)
            {
                beamGo.SetActive(false);
            }
        }

        /// <summary>
        /// Reports the fish on the beam: ahead of the muzzle and within BeamHalfWidth of its line.
        /// Only the client that drives the seat reports, so the server hears each hit once.
        /// </summary>
        private void HitFishes()
        {
            bool isMine = seatId == Game.seatId;
            if (GameView.inst == null || (!isMine && !RobotModel.isMyRobot(seatId)))
            {
                return;
            }
            foreach (var fish in GameView.inst.GetFishesInScreen())
            {
                int fishId = fish.fishId;
                if (hitFishIds.Contains(fishId))
                {
                    continue;
                }
                Vector2 d = GameView.inst.GetFishPosUI(fishId) - origin;
                float along = d.x * direction.x + d.y * direction.y;
                float across = Mathf.Abs(d.x * direction.y - d.y * direction.x);
                if (along < 0 || across > BeamHalfWidth)
                {
                    continue;
                }
                hitFishIds.Add(fishId);
                if (isMine)
                {
                    NetSender.SendTableMsg("table_call", "skill", "subAction", "penetrate", "skillId", skillId,
                        "fId", fishId);
                }
                else
                {
                    EventCenter.Trigger(RobotEvent.EVT_ROBOT_LASER_HIT_FISH, skillId, fishId, seatId);
                }
            }
        }

        /// <summary>arr: seat id, the chips the laser won.</summary>
        private void OnEventLaserEnd(params object[] arr)
        {
            if ((int)arr[0] != seatId || isOver)
            {
                return;
            }
            isOver = true;
            aiming.End();
            StopBeam();
            if (seatId == Game.seatId && Game.play != null)
            {
                Game.play.isSkillLaser = false;
            }
            int win = (int)arr[1];
            SkillWinNumber.Show(transform, origin + (origin.y > 0 ? new Vector2(0, -150) : new Vector2(0, 150)), win);
            if (laserGo != null)
            {
                laserGo.RunAction(GAction.FadeTo(0.5f, 0f));
            }
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(ShowTime),
                GAction.RemoveSelf()
            ));
        }
    }
}
