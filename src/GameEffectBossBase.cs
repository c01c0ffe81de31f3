/*
 * Runs the staged death sequence of a boss fish, driven by event-center messages that this
 * component subscribes to while enabled. A reason-3 catch shakes the boss and then takes one of
 * two paths. One path drops a single gold ball that flies to the catcher's seat. The other is a
 * round loop in which _ModelEffect reschedules itself through Invoke until roundCounter reaches
 * round. Each round spawns a model that explodes, reports nearby fish to the server and advances
 * the counter, and awakeRound sets when longer gaps and the awake visuals begin. Init, run from
 * Start, must resolve fishView first because most later steps read fishView.fishResId.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
namespace Fish
{
    public class GameEffectBossBase : MonoBehaviour
    {
        /// <summary>
        /// Seconds from spawning a round's model effect to its explosion; Init overwrites it from
        /// config.
        /// </summary>
        public float explodeTime = 2f;
        /// <summary>
        /// Length of one round: the model's total lifetime and the base Invoke delay before the
        /// next _ModelEffect.
        /// </summary>
        public float roundTime = 4f;
        public string effectPrefab = "";
        public string explodePrefab = "";
        public string carrierPrefab = "";
        public string carrierBallPrefab = "";
        protected int seatId;
        protected int gain;
        /// <summary>
        /// Per-round gain from boss_catch_round, passed to the rolling number panel.
        /// </summary>
        protected long roundGain;
        protected int catchWeaponId;
        public int fishId;
        protected int evtId;
        /// <summary>
        /// Total rounds, set to the server value plus one; for example arr[6] = 2 gives round = 3.
        /// </summary>
        public uint round;
        /// <summary>
        /// Incremented at the start of each _ModelEffect and compared against round and awakeRound
        /// to pick delays and the final round.
        /// </summary>
        protected int roundCounter;
        /// <summary>
        /// Overwritten from arr[9] on a catch; rounds after awakeRound - 1 get longer gaps and the
        /// awake effects.
        /// </summary>
        public int awakeRound = 5;
        /// <summary>
        /// Extra seconds added to the round gap once the awake phase is reached, and before the end
        /// effect.
        /// </summary>
        protected float awakeRaiseTime = 2f;
        /// <summary>
        /// Seconds between a round's explosion and the server report of exploded fish.
        /// </summary>
        public float explodeFishDieDelayTime;
        protected int[] scoreMultiple;
        public FishView fishView;
        protected GameEffectCounter counterGo;
        protected GameEffectBossPanelRoundGain roundRollingNumberGo;
        protected GameObject carrierGo;
        protected GameObject carrierBallGo;
        protected GameObject carrierBallPanel;
        protected Animator carrierAni;
        protected GameObject screenEffect;
        protected GameObject awakeMaskGo;
        public bool isLastWave; //最后一波
        protected bool isAwake;
        protected bool isCarrierBall; //会不会掉金块
        void OnEnable()
        {
            // Each Listen is paired with an Ignore in OnDisable, so a disabled or destroyed effect
            // stops handling these events.
            EventCenter.Listen("catch_boss", OnEventCatchBoss);
            EventCenter.Listen("fish_die", OnEventFishDie);
            EventCenter.Listen("boss_catch_round", OnEventBossRound);
        }
        void OnDisable()
        {
            EventCenter.Ignore("catch_boss", OnEventCatchBoss);
            EventCenter.Ignore("fish_die", OnEventFishDie);
            EventCenter.Ignore("boss_catch_round", OnEventBossRound);
        }
        private void Start()
        {
            Init();
        }

        protected virtual void Init()
        {
            // If the fish or its config is missing, the method logs and returns early, and the
            // inspector defaults for timings and prefab names stay in use.
            fishView = GameView.inst.GetFishByFishId(fishId);
            if (fishView == null)
            {
                Debug.LogWarning("fishNode == null:" + fishId);
                return;
            }
            Config.ConfigBossEffect config = Config.GetConfigBossEffect(fishView.fishResId);
            if (config == null)
            {
                Debug.LogWarning("config == null :" + fishId);
                return;
            }
            explodeTime = config.explodeTime;
            roundTime = config.roundTime;
            explodeFishDieDelayTime = config.explodeFishDieDelayTime;
            effectPrefab = config.effectPrefab;
            explodePrefab = config.explodePrefab;
            carrierPrefab = config.carrierPrefab;
            carrierBallPrefab = config.carrierBallPrefab;
        }

        protected virtual void OnEventFishDie(params object[] arr)
        {
            // Argument layout: arr[0] is the fish id and arr[2] the death reason; other slots are
            // not read here.
            int id = (int)arr[0];
            int reason = (int)arr[2];
            if (id != fishId)
            {
                return;
            }
            // Reason 3 is the catch path handled in OnEventCatchBoss, so this object is kept alive
            // for that sequence; any other reason ends the boss music on the last wave and
            // destroys the effect.
            if (reason != 3 && isLastWave)
            {
                EventCenter.Trigger("special_game_music_end", "bg_boss_coming");
            }
            if (reason != 3)
            {
                Destroy(gameObject);
            }

        }

        protected virtual void OnEventCatchBoss(params object[] arr)
        {
            // Argument layout: arr[0] reason, arr[1] seat, arr[3] fish id, arr[5] weapon id,
            // arr[6] server round, arr[7] gain, arr[8] carrier-ball flag, arr[9] awakeRound. Seat,
            // weapon and flags are stored before the reason check.
            int id = (int)arr[3];
            if (id != fishId)
            {
                return;
            }
            int reason = (int)arr[0];
            seatId = (int)arr[1];
            catchWeaponId = (int)arr[5];
            isCarrierBall = (bool)arr[8];
            awakeRound = (int)arr[9];
            if (reason == 3)
            {
                round = (uint)((int)arr[6]);
                round++;
                gain = (int)arr[7];
                if (seatId == Game.seatId)
                {
                    // Only the local player's seat registers a property event; evtId is later
                    // handed to BigWin in PlayEndEffect.
                    evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(60, gain, 101);
                }
                BossShake();
                GameEffect.inst.GoldBigExplode(fishView, 1f);
                Audio.PlayEffect("boss_" + fishView.fishResId + "_shout");
                // The carrier-ball drop happens only when the server round is 0 (round 1); every
                // other catch enters the multi-round loop.
                if (isCarrierBall && round == 1)
                {
                    _DieEventNormal();
                    return;
                }
                _DieEventRound();
                return;
            }
            // Any reason other than 3 removes the effect without playing anything.
            Destroy(gameObject);
        }

        protected virtual void OnEventBossRound(params object[] arrs)
        {
            int id = (int)arrs[0];
            if (id != fishId)
            {
                return;
            }
            roundGain = (long)arrs[2];
            // The panel and rolling number are created lazily before the first round, or again if
            // the number object was lost. If either prefab fails to load, this round's number is
            // skipped.
            if (roundCounter == 0 || roundRollingNumberGo == null)
            {
                if (carrierBallPanel == null)
                {
                    carrierBallPanel = Asset.LoadPrefab(transform, "effect", "panel_" + fishView.fishResId);
                }
                if (carrierBallPanel == null)
                {
                    return;
                }
                roundRollingNumberGo = Asset.LoadPrefab<GameEffectBossPanelRoundGain>(carrierBallPanel.transform, "effect", "panel_round_rolling_number");
                if (roundRollingNumberGo == null)
                {
                    return;
                }
                roundRollingNumberGo.bossId = fishId;
            }
            //决定数字滚动的速度
            float gameTime = (roundCounter >= awakeRound) ? 4f : (1f * 2);
            // Rolling lasts 2 s before the awake phase and 4 s from it on; with awakeRound = 5,
            // roundCounter 4 rolls in 2 s and roundCounter 5 rolls in 4 s.
            roundRollingNumberGo.StartRolling(roundGain, gameTime);
        }
        //boss死亡事件
        private void _DieEventNormal()
        {
            // Single-drop path. The boss position is read now, before the 1.5 s delay. The ball,
            // boss_end and music end fire after that delay, and the effect removes itself 15 s
            // later.
            Vector2 fishPos = GameView.inst.GetFishPosUI(fishId);
            gameObject.RunAction(GAction.Sequence(  //延迟播放boss金块
                GAction.DelayTime(1.5f),
                GAction.CallFunc(() =>
                {
                    _CarrierBallEffect(fishPos);
                    EventCenter.Trigger("boss_end", fishId); //boss转化为金币
                    EventCenter.Trigger("special_game_music_end", "bg_boss_coming");
                }),
                GAction.DelayTime(15f),
                GAction.RemoveSelf()
           ));
        }
        //会掉落金块的boss死亡事件
        protected void _CarrierBallEffect(Vector2 _fishPos)
        {
            // The ball appears at the boss, grows from zero scale and, 2 s after the drop ray
            // (34/30 + 6/30 + 20/30), shows its number and panel. It then flies to a point 200
            // units in from the catcher's cannon, with seats above 2 offset downward. moveTime is
            // log10(distance + 1), so 99 units take 2 s and 999 units take 3 s.
            var fishPos = new Vector3(_fishPos.x, _fishPos.y, 0);
            int relativeSeatId = Position.GetRelativeSeat(seatId);
            var cannonPos = (Vector3)Position.GetSeatPositionUI(relativeSeatId);
            cannonPos.y += (relativeSeatId > 2) ? -200 : 200;
            float moveTime = Mathf.Log10(Vector2.Distance(cannonPos, fishPos) + 1);
            carrierBallGo = Asset.LoadPrefab(transform, "effect", carrierBallPrefab);
            if (carrierBallGo == null)
            {
                Debug.LogWarning("carrierBallGo == null :" + fishId + "    " + carrierBallPrefab);
                return;
            }
            Vector3 fishPosRestrict = _CarrierEffectPositionRestrict(fishPos);
            carrierBallGo.transform.localPosition = fishPosRestrict;
            carrierBallGo.transform.localScale = Vector3.zero;
            carrierBallGo.RunAction(GAction.Sequence(
                GAction.CallFunc(() =>
                {
                    var dropRay = Asset.LoadPrefab(transform, "effect", "drop_ray");
                    if (dropRay == null)
                    {
                        Debug.LogWarning("drop_ray == null : " + fishId);
                        return;
                    }
                    dropRay.transform.localPosition = fishPosRestrict;
                }),
                GAction.DelayTime(34f / 30f),
                GAction.ScaleTo(6f / 30f, 1f, 1f, 1f),
                GAction.DelayTime(20f / 30f),
                GAction.CallFunc(() =>
                {
                    _CarrierBallRollingNum();
                    _CarrierBallPanel();
                }),
                GAction.MoveTo(moveTime, cannonPos).Ease(EaseType.CubicOut)
            ));
            Audio.PlayEffect("boss_carrier_drop");
        }

        protected void _CarrierBallRollingNum()
        {
            // The number is attached to the ball, so it travels with it, shifted 40 units down.
            var effectNumber = Asset.LoadPrefab<GameEffectCarrierBallFloatNumber>(carrierBallGo.transform, "effect", "rollingNumber");
            if (effectNumber == null)
            {
                return;
            }
            effectNumber.gain = gain;
            effectNumber.seatId = seatId;
            effectNumber.transform.localPosition += new Vector3(0, -40, 0);
            // Destroys the whole boss effect 5 s after the number appears, ending the single-drop
            // path.
            Destroy(gameObject, 5f);
        }

        protected virtual void _CarrierBallPanel()
        {
            // Only a round-1 carrier-ball catch places the panel near the catcher's seat, 180
            // units in and at z -300. Every other case uses the boss score panel position and
            // moves all child objects to the UI layer.
            if (carrierBallPanel == null)
            {
                carrierBallPanel = Asset.LoadPrefab(transform, "effect", "panel_" + fishView.fishResId);
            }
            if (carrierBallPanel == null)
            {
                return;
            }
            int relativeSeatId = Position.GetRelativeSeat(seatId);
            Vector3 myPos = (Vector3)Position.GetSeatPositionUI(relativeSeatId);
            myPos.y += (relativeSeatId > 2) ? -180 : 180;
            myPos.z += -300;
            if (!isCarrierBall || round != 1)
            {
                myPos = Position.GetBossScorePanelPositionUI();
                Transform[] trans = carrierBallPanel.GetComponentsInChildren<Transform>();
                foreach (Transform t in trans)
                {
                    t.gameObject.layer = LayerMask.NameToLayer("UI");
                }
            }
            carrierBallPanel.transform.localPosition = myPos;
            // Deactivating, setting alpha to 0 and then showing makes the panel fade in from
            // transparent over 1 s instead of appearing at full opacity.
            carrierBallPanel.SetActive(false);
            carrierBallPanel.RunAction(GAction.Sequence(
                GAction.BlendTo(0f, 0f),
                GAction.Show(),
                GAction.BlendTo(1f, 1f)
            ));
            // Moves the panel to the first place among its siblings.
            carrierBallPanel.transform.SetAsFirstSibling();
        }

        protected void _PanelRecovery()
        {
            // Called from PlayEndEffect. After 1.5 s it slides the panel back to the catcher's
            // seat offset used in _CarrierBallPanel, then removes it 2 s after arriving.
            var relativeSeatId = Position.GetRelativeSeat(seatId);
            var backgroundPos = (Vector3)Position.GetSeatPositionUI(relativeSeatId);
            backgroundPos.y += (relativeSeatId > 2) ? -180 : 180;
            backgroundPos.z += -300;
            carrierBallPanel.RunAction(GAction.Sequence(
                GAction.DelayTime(1.5f),
                GAction.MoveTo(2f, backgroundPos).Ease(EaseType.CubicOut),
                GAction.DelayTime(2f),
                GAction.RemoveSelf()
           ));
        }


        //多轮boss死亡事件
        protected virtual void _DieEventRound()
        {
            // Round path: after 1.5 s the carrier and panel appear, and 3 s later the first
            // _ModelEffect starts the round loop.
            Vector2 fishPos = GameView.inst.GetFishPosUI(fishId);
            gameObject.RunAction(GAction.Sequence(
            GAction.DelayTime(1.5f),
            GAction.CallFunc(() =>
            {
                _CarrierEffect(fishPos);
                _CarrierBallPanel();
            }),
            GAction.DelayTime(3f),
            GAction.CallFunc(() => { _ModelEffect(); })
       ));
        }

        //boss死亡掉落
        protected virtual void _ModelEffect()
        {
            // One round's timeline, with explodeTime 2, explodeFishDieDelayTime 0.5 and roundTime
            // 4: explosion at 2 s, fish report at 2.5 s, model removed at 4 s. If the prefab fails
            // to load, the method returns before OnModelEffectFinish, so no further round or end
            // effect is scheduled.
            roundCounter++;
            GameObject modelGo = Asset.LoadPrefab(transform, "effect", effectPrefab);
            if (modelGo == null)
            {
                Debug.LogWarning("modelGo == null : " + fishId);
                return;
            }
            modelGo.RunAction(GAction.Sequence(
                GAction.DelayTime(explodeTime),
                GAction.CallFunc(() => { _ExplodeEffect(); }),
                GAction.DelayTime(explodeFishDieDelayTime),
                GAction.CallFunc(() => { _CalcExplodeFish(); }),
                GAction.DelayTime(roundTime - explodeTime - explodeFishDieDelayTime),
                GAction.RemoveSelf()
           ));
            OnModelEffectFinish();
            Audio.PlayEffect("boss_" + fishView.fishResId + "_bonus");
        }

        protected virtual void OnModelEffectFinish()
        {
            // Invoke takes method names as strings, so _ModelEffect, PlayEndEffect and
            // PlayAwakeEffect must keep these exact names. With awakeRound 5 and round 7, the gaps
            // after rounds 1 to 4 are roundTime and after rounds 5 and 6 are roundTime +
            // awakeRaiseTime. After round 7, PlayEndEffect follows after roundTime +
            // awakeRaiseTime.
            if (roundCounter < round)
            {
                if ((awakeRound - 1) == roundCounter)
                {
                    Invoke("_ModelEffect", roundTime);
                }
                else if ((awakeRound - 1) < roundCounter)
                {
                    Invoke("_ModelEffect", roundTime + awakeRaiseTime);
                }
                else
                {
                    Invoke("_ModelEffect", roundTime);
                }
            }
            else
            {
                Invoke("PlayEndEffect", roundTime + awakeRaiseTime);
            }
            // The awake phase starts once, right after round awakeRound - 1, and only if the boss
            // has at least awakeRound rounds.
            if (roundCounter == (awakeRound - 1) && awakeRound <= round)
            {
                isAwake = true;
                Invoke("PlayAwakeEffect", roundTime);
            }
        }


        protected virtual void PlayEndEffect()
        {
            // End timeline: music swap and panel return at once, boss_end and the stop of the
            // rolling number at 2.5 s, BigWin and awake cleanup at 3.5 s, the share check at 9.5
            // s, then removal.
            BGMusicEnd();
            _PanelRecovery();
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(2.5f),
                GAction.CallFunc(() =>
                {
                    EventCenter.Trigger("boss_end", fishId);
                    if (roundRollingNumberGo != null)
                    {
                        roundRollingNumberGo._NumberTextRollingEnd();
                    }
                }),
                GAction.DelayTime(1f),  //延迟播放bigwin 
                GAction.CallFunc(() =>
                {
                    if (seatId == Game.seatId)
                    {
                        GameEffect.inst.BigWin(gain, evtId);
                    }
                    HideAwakeEffect();
                }),
                GAction.DelayTime(6), //bigwin 后
                GAction.CallFunc(() =>
                {
                    // GetRating shows the rating popup as a side effect; when it does, the share
                    // request is not sent.
                    if (seatId == Game.seatId && !GetRating())
                    {
                        ShareMgr.inst.gainChip = gain;
                        ShareMgr.inst.bossId = fishView.fishResId;
                        int weaponMul = Config.GetWeapon(catchWeaponId).multiple;
                        // Integer division: gain 5000 with weapon multiple 10 gives 500, which is
                        // compared with ShareMgr.inst.miniBossMul.
                        if ((gain / weaponMul) >= ShareMgr.inst.miniBossMul)
                        {
                            NetSender.SendShareInfo("wx_share_3d_activity", ShareMgr.inst.shareFrom[2], ShareMgr.inst.bossId);
                        }
                    }
                }),
                GAction.RemoveSelf()
           ));
        }
        //boss死亡后顶上的载体
        protected virtual void _CarrierEffect(Vector2 _fishPos)
        {

            // The carrier grows at the boss like the gold ball, then moves over 1 s to a fixed
            // point at the origin with z -400. When it arrives it hosts the round counter and
            // switches the music from the boss intro to the event track. A missing Animator is
            // only logged; the explode animation is then skipped.
            Vector3 fishPos = new Vector3(_fishPos.x, _fishPos.y, 0);
            Vector3 carrierPos = new Vector3(0f, 0f, -400f);
            carrierGo = Asset.LoadPrefab(transform, "effect", carrierPrefab);
            if (carrierGo == null)
            {
                Debug.LogWarning("carrierGo == null :" + fishId);
                return;
            }
            carrierAni = carrierGo.GetComponentInChildren<Animator>();
            if (carrierAni == null)
            {
                Debug.LogWarning("carrierGo.animator == null");
            }
            Vector3 fishPosRestrict = _CarrierEffectPositionRestrict(fishPos);
            carrierGo.transform.localPosition = fishPosRestrict;
            carrierGo.transform.localScale = Vector3.zero;
            carrierGo.RunAction(GAction.Sequence(
                GAction.CallFunc(() =>
                {
                    var dropRay = Asset.LoadPrefab(transform, "effect", "drop_ray");
                    if (dropRay == null)
                    {
                        Debug.LogWarning("drop_ray == null : " + fishId);
                        return;
                    }
                    dropRay.transform.localPosition = fishPosRestrict;
                }),
                GAction.DelayTime(34f / 30f),
                GAction.ScaleTo(6f / 30f, 1, 1, 1),
                GAction.DelayTime(20f / 30f),
                GAction.CallFunc(() =>
                {
                    _CounterEffect(carrierGo.transform);
                    EventCenter.Trigger("special_game_music_end", "bg_boss_coming", "");
                    EventCenter.Trigger("special_game_music_begin", "boss_event_start");
                }),
                GAction.MoveTo(1f, carrierPos).Ease(EaseType.CubicOut)
            ));
            Audio.PlayEffect("boss_" + fishView.fishResId + "_carrier");
        }

        protected virtual void _CounterEffect(Transform tran)
        {
            // The counter is parented to the carrier, so it moves and scales with it; it grows to
            // full size and rises 70 units, each over 0.5 s with cubic ease-out.
            counterGo = Asset.LoadPrefab<GameEffectCounter>(tran, "effect", "effect_counter");
            if (counterGo == null)
            {
                Debug.LogWarning("counterGo == null : " + fishId);
                return;
            }
            counterGo.gameObject.RunAction(GAction.Spawn(
                GAction.ScaleTo(0f, 0f, 0f, 1f),
                GAction.ScaleTo(0.5f, 1, 1, 1f).Ease(EaseType.CubicOut),
                GAction.MoveBy(0.5f, new Vector2(0, 70f)).Ease(EaseType.CubicOut)
            ));
        }

        protected virtual void _ExplodeEffect()
        {
            // The camera shake plays only if the explode prefab loaded.
            if (Asset.LoadPrefab(transform, "effect", explodePrefab) != null)
            {
                CameraEffect();
            }
            if (carrierGo != null)
            {
                carrierGo.RunAction(GAction.Sequence(
                    GAction.ScaleBy(0f, 1.5f, 1.5f, 1f),
                    GAction.ScaleTo(1f, 1, 1, 1)
                ));
            }
            if (carrierAni != null)
            {
                carrierAni.Play("explodeClip");
            }
            _AwakeExplodeEffect();
            // On the final round the carrier fades out and is removed and the counter disappears;
            // on earlier rounds the counter only increments.
            if (roundCounter >= round)
            {
                carrierGo.RunAction(GAction.Sequence(
                    GAction.DelayTime(1f),
                    GAction.BlendTo(1f, 0),
                    GAction.RemoveSelf()
               ));
                counterGo.DisappearEffect(1f);
            }
            else
            {
                counterGo.NumberAdd();
            }
        }

        protected void _AwakeExplodeEffect()
        {
            // Fake coins are added to explosions only from round awakeRound onward, and go to the
            // catcher's seat.
            if (roundCounter >= awakeRound)
            {
                GameEffectFakeCoin.Inst().PlayAveragePos(seatId, 3, 2, 100f, false);
            }
        }

        protected void PlayAwakeEffect()
        {
            // Announces the awake phase, places the mask at z 10000, switches to the awake music
            // after 0.5 s and loads the screen effect 0.7 s later through a string Invoke.
            EventCenter.Trigger("boss_awake", fishId);
            awakeMaskGo = Asset.LoadPrefab(transform, "effect", "boss_mask");
            awakeMaskGo.transform.localPosition = new Vector3(0, 0, 10000);
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(0.5f),
                GAction.CallFunc(() =>
                {
                    EventCenter.Trigger("special_game_music_end", "boss_event_start", "");
                    EventCenter.Trigger("special_game_music_begin", "boss_event_start_awake");
                })
            ));
            Invoke("PlayScreenEffect", 0.7f);
        }

        protected void HideAwakeEffect()
        {
            // Does nothing unless the awake phase created a mask; otherwise the mask plays its
            // disappear clip, is destroyed 1 s later, and the screen effect is removed.
            if (awakeMaskGo == null)
            {
                return;
            }
            awakeMaskGo.GetComponent<Animation>().Play("boss_awake_mask_disappare");
            Destroy(awakeMaskGo, 1f);
            HideScreenEffect();
        }

        public void PlayScreenEffect()
        {
            // An active object with this name that already exists is reused instead of loading a
            // second copy, so screenEffect may refer to an object this component did not create.
            string effectName = "effect_pingmu_" + fishView.fishResId;
            screenEffect = GameObject.Find(effectName);
            if (screenEffect != null)
            {
                return;
            }
            screenEffect = Asset.LoadPrefab(transform, "effect", effectName);
        }

        public void HideScreenEffect()
        {
            // The Unity object bool check also skips objects that were already destroyed.
            if (screenEffect)
            {
                Destroy(screenEffect);
            }
        }

        protected virtual void _CalcExplodeFish()
        {
            // Only the catching player's client, or the owner of that seat's robot, sends the
            // explode report; other clients return.
            if (Game.seatId != seatId && !RobotModel.isMyRobot(seatId))
            {
                return;
            }
            List<int> fishIds = GameView.inst.GetFishesInRangeEvenly(Vector2.zero, 10f, 2f);
            NetSender.BossExplode(fishId, fishIds, seatId);
        }

        protected Vector2 _CarrierEffectPositionRestrict(Vector2 fishPos)
        {
            // Returns the position unchanged; both carrier paths pass their spawn point and
            // drop-ray position through it.
            return fishPos;
        }

        //bossDie之前抖动
        protected void BossShake()
        {
            // The boss pulses 20 times, each pulse 2/30 s (about 1.33 s in all), alongside a 1.5 s
            // screen shake, and then its fish view object is removed.
            GameEffect.inst.ScreenShakeCustomize(1.5f, 0.05f);
            fishView.gameObject.RunAction(GAction.Sequence(
                GAction.Repeat(GAction.Sequence(
                    GAction.ScaleTo(1f / 30f, 1.1f, 1.1f, 1.1f),
                    GAction.ScaleTo(1f / 30f, 1f, 1f, 1f)
               ), 20),
                GAction.RemoveSelf()
           ));
            Audio.PlayEffect("explode");
        }

        protected bool GetRating()
        {
            // Shows the rating popup whenever Rating.source is positive, so calling this is not
            // free of side effects.
            if (Rating.source > 0)
            {
                Popup.Show("ui_rating", "rating");
                return true;
            }
            return false;
        }

        //重写相机震动方法
        protected virtual void CameraEffect()
        {
            // Virtual hook, reached only from _ExplodeEffect when the explode prefab loaded.
            GameEffect.inst.ScreenShake_2();
        }

        protected virtual void BGMusicEnd()
        {
            // Ends whichever event track matches the awake state and starts its end track. isAwake
            // is read again when the 2.3 s callback runs, to stop the same end track.
            if (isAwake)
            {
                EventCenter.Trigger("special_game_music_end", "boss_event_start_awake", "");
                EventCenter.Trigger("special_game_music_begin", "boss_event_end_awake");
            }
            else
            {
                EventCenter.Trigger("special_game_music_end", "boss_event_start", "");
                EventCenter.Trigger("special_game_music_begin", "boss_event_end");
            }
            gameObject.RunAction(GAction.Sequence(
                    GAction.DelayTime(2.3f),
                    GAction.CallFunc(() =>
                    {
                        if (isAwake)
                        {
                            EventCenter.Trigger("special_game_music_end", "boss_event_end_awake");
                        }
                        else
                        {
                            EventCenter.Trigger("special_game_music_end", "boss_event_end");
                        }
                    }))
                );
        }
    }
}
