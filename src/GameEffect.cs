/*
 * Spawns and drives the scene's visual effects: reward animations for caught fish, fish death
 * animations, screen shakes, particle bursts, a freeze overlay, per-seat lock markers and pearl
 * flights. One instance publishes itself in the static inst on Awake and clears it on OnDestroy,
 * and callers reach it through that field. Many methods load a prefab under this transform, fill
 * its public fields with start and end points (the end usually from the seat's UI fire position),
 * and leave the animation to the prefab's own component. Reward methods for the local seat also
 * register a delayed property event with HandlerPlayerProperty, and most of them hand its id to
 * the prefab. The methods share goTurntable for sibling order, LockGo and freezeGo for later
 * removal, and isCustomizeShake, which silences the preset shakes while a custom shake runs.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// ExecuteInEditMode makes Awake and OnDestroy also run in the editor, so inst is set there as
    /// well as in play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class GameEffect : MonoBehaviour
    {
        /// <summary>
        /// Holds the most recently awakened instance and is set back to null when that object is
        /// destroyed, so it can be null between scenes.
        /// </summary>
        public static GameEffect inst;

        //timer turntable
        public GameObject goTurntable;

        //lock effect per seat
        private GameObject[] LockGo = new GameObject[4];

        /// <summary>
        /// Keeps the latest freeze overlay so UnFreezeEffect can remove it before its timed
        /// destroy. A second FreezeEffect call replaces this reference, and the earlier overlay is
        /// then left to its own timer.
        /// </summary>
        private GameObject freezeGo;

        /// <summary>
        /// Set by ScreenShakeCustomize and cleared only by the CallFunc at the end of that shake's
        /// sequence. While it is true, ScreenShake_1, _2 and _3 return at once, so a custom shake
        /// is not mixed with a preset one.
        /// </summary>
        private bool isCustomizeShake = false;

        private void Awake()
        {
            inst = this;
        }

        private void OnDestroy()
        {
            inst = null;
        }

        /// <summary>
        /// Creates an empty child with a RectTransform stretched over this transform and returns a
        /// freshly added T on it. The default name "" gives the object an empty name.
        /// </summary>
        public T AddEffect<T>(string name = "") where T : Component
        {
            var go = new GameObject(name);
            RectTransform rectTransform = go.AddComponent<RectTransform>();
            // The parent is set first so that the local position and scale on the next lines are
            // relative to this transform.
            rectTransform.SetParent(transform);
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            //占满整个父结点
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The fly prefab moves from fromPos to destPos in 0.3 s. On arrival it spawns the hit
        /// prefab as its own child, then waits 5 s before RemoveSelf. The sound starts at once, not
        /// on arrival.
        /// </summary>
        public void Summon(Vector2 fromPos, Vector3 destPos)
        {
            var summon = Asset.LoadPrefab(transform, "effect", "e_zhaohuan_fly");
            summon.transform.localPosition = fromPos;
            summon.RunAction(GAction.Sequence(
                GAction.MoveTo(0.3f, destPos),
                GAction.CallFunc(() => { Asset.LoadPrefab(summon.transform, "effect", "e_zhaohuan_hit"); }),
                GAction.DelayTime(5),
                GAction.RemoveSelf()
            ));
            Audio.PlayEffect("skill_summon");
        }

        //fish gold fly
        public void GoldFly(int seatId, int fishResId, Vector2 fishPos, int gold, int weaponId, bool isPropertyChange,
            bool isRecovery)
        {
            // Fills a GameEffectGoldFly: it flies from the fish position to the seat's fire
            // position and carries the fish's value, type and base score, all read from the fish's
            // config entry.
            var go = Asset.LoadPrefab<GameEffectGoldFly>(transform, "effect", "gold_fly");
            go.ptFrom = fishPos;
            // seatId is converted with GetRelativeSeat before the UI fire position is looked up.
            // The same pattern recurs in every seat-targeted effect below.
            go.ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.fishValue = (int)Config.GetFish(fishResId).fishValue;
            go.fishType = Config.GetFish(fishResId).fishType;
            go.seatId = seatId;
            go.gold = gold;
            go.goldDelayTime = 0f;
            go.isRecovery = isRecovery;
            // Takes the first score multiple, so the fish's scoreMultiples must have at least one
            // entry or this index throws.
            go.basicScoreConfig = Config.GetFish(fishResId).scoreMultiples[0];
            go.weaponId = weaponId;
            // Only the local player's seat, and only when isPropertyChange is set, registers a
            // property event. Here it is delayed 2.5 s, against 3 s in the pie, scroll and
            // turntable methods. Other seats leave evtId at the prefab's default.
            if (seatId == Game.seatId && isPropertyChange)
            {
                var evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(2.5f, gold, 101);
                go.evtId = evtId;
            }
        }

        //fish gold fly fake
        public void GoldFlyFake(int seatId, int fishResId, Vector2 fishPos, bool isRecovery)
        {
            // Same setup as GoldFly, but without a gold amount or property event. It passes the
            // fish's configured score instead of a base multiple.
            var go = Asset.LoadPrefab<GameEffectGoldFlyFake>(transform, "effect", "gold_fly_fake");
            go.ptFrom = fishPos;
            go.ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.fishValue = (int)Config.GetFish(fishResId).fishValue;
            go.fishType = Config.GetFish(fishResId).fishType;
            go.fishScore = Config.GetFish(fishResId).score;
            go.seatId = seatId;
            go.goldDelayTime = 0f;
            go.isRecovery = isRecovery;
        }

        /// <summary>
        /// Identical to GoldPie except that runDelayTime is forced to 0 here. GoldPie keeps
        /// whatever run delay the prefab carries.
        /// </summary>
        public void GoldPieNodelay(int seatId, Vector2 fishPos, int gold, bool isPropertyChange, bool isRecovery)
        {
            var go = Asset.LoadPrefab<GameEffectGoldPie>(transform, "effect", "gold_pie");
            go.ptFrom = fishPos;
            go.ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.runDelayTime = 0.0f;
            go.goldDelayTime = 0f;
            if (seatId == Game.seatId && isPropertyChange)
            {
                var evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(3f, gold, 101);
                go.evtId = evtId;
            }
        }

        public void GoldPie(int seatId, Vector2 fishPos, int gold, bool isPropertyChange, bool isRecovery)
        {
            var go = Asset.LoadPrefab<GameEffectGoldPie>(transform, "effect", "gold_pie");
            go.ptFrom = fishPos;
            go.ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.goldDelayTime = 0f;

            if (seatId == Game.seatId && isPropertyChange)
            {
                var evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(3f, gold, 101);
                go.evtId = evtId;
            }
        }

        //gold scroll
        public void GoldScroll(int seatId, Vector2 fishPos, int fishId, int fishResId, int gold, bool isPropertyChange,
            bool isRecovery)
        {
            // Shows the scroll at the seat's fire position with the gold amount and the fish
            // config id.
            var go = Asset.LoadPrefab<GameEffectGoldScroll>(transform, "effect", "gold_scroll");
            go.pt = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.seatId = seatId;
            go.gold = gold;
            go.fishResId = fishResId;
            // The Unity bool test is false once the last turntable object has been destroyed.
            // While one is alive, the scroll is moved to the first sibling, which in a UI
            // hierarchy draws first and so sits beneath the turntable.
            if (goTurntable)
            {
                go.transform.SetAsFirstSibling();
            }

            if (seatId == Game.seatId && isPropertyChange)
            {
                // Registers the 3 s property event for the local seat, as the other reward methods
                // do, but the returned id is not stored on this prefab.
                HandlerPlayerProperty.inst.RegisterPropertyEvent(3f, gold, 101);
            }
        }

        //gold turntable
        public void GoldTurntable(int seatId, Vector2 fishPos, int fishId, int fishResId, int gold, int weaponId,
            bool isPropertyChange, bool isRecovery)
        {
            // Builds the turntable with the fish's full scoreMultiples list and the weapon id. The
            // new object is remembered in goTurntable so that GoldScroll can sort beneath it.
            var go = Asset.LoadPrefab<GameEffectTurntable>(transform, "effect", "gold_turntable");
            go.pt = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.seatId = seatId;
            go.fishId = fishId;
            go.fishResId = fishResId;
            go.gold = gold;
            go.scoresConfig = Config.GetFish(fishResId).scoreMultiples;
            go.weaponId = weaponId;
            goTurntable = go.gameObject;

            if (seatId == Game.seatId && isPropertyChange)
            {
                var evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(3f, gold, 101);
                go.evtId = evtId;
            }

            // The sound depends only on the seat being the local one, not on isPropertyChange.
            if (seatId == Game.seatId)
                Audio.PlayEffect("gold_turntable");
        }


        //gold float number
        public void FloatScroll(int seatId, int fishId, int fishResId, Vector2 fishPos, int gold)
        {
            // Uses the GameEffectFloatTurntable component on the gold_float_number prefab. The
            // fish must still be found by fishId, since a null result would throw when .gameObject
            // is read.
            var go = Asset.LoadPrefab<GameEffectFloatTurntable>(transform, "effect", "gold_float_number");
            go.ptFrom = fishPos;
            go.ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.scoresConfig = Config.GetFish(fishResId).scoreMultiples;
            var fishView = GameView.inst.GetFishByFishId(fishId);
            go.fishGo = fishView.gameObject;
            go.fishId = fishId;
            go.seatId = seatId;
            go.gold = gold;
        }

        //gold float turntable
        public void FloatTurntable(int seatId, int fishId, int fishResId, Vector2 fishPos, int gold)
        {
            // Same as FloatScroll apart from the prefab loaded.
            var go = Asset.LoadPrefab<GameEffectFloatTurntable>(transform, "effect", "gold_float_turntable");
            go.ptFrom = fishPos;
            go.ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            go.scoresConfig = Config.GetFish(fishResId).scoreMultiples;
            var fishView = GameView.inst.GetFishByFishId(fishId);
            go.fishGo = fishView.gameObject;
            go.fishId = fishId;
            go.seatId = seatId;
            go.gold = gold;
        }

        //bigwin
        public void BigWin(int gain, int evtId)
        {
            var parent = GameObject.FindGameObjectWithTag("EffectUpperRoot");
            // The big win loads under UI.view rather than this transform, so it lives in the UI
            // view hierarchy. The caller supplies the event id instead of this method registering
            // one.
            var bigwin = Asset.LoadPrefab<GameEffectBigwin>(UI.view, "effect", "gold_bigwin");
            bigwin.gain = gain;
            bigwin.evtId = evtId;
        }

        //flash number
        public void GoldNum(int seatId, Vector2 fishPos, int gold)
        {
            // Flashes the gold amount at the fish position for the given seat.
            var go = Asset.LoadPrefab<GameEffectGoldNum>(transform, "effect", "gold_num");
            go.pt = fishPos;
            go.seatId = seatId;
            go.gold = gold;
        }

        //boss coming
        public void BossComing()
        {
            // Spawns the boss-coming banner under this transform with the prefab's own settings.
            Asset.LoadPrefab<GameEffectBossComing>(transform, "effect", "boss_coming");
        }

        //stop animation
        public void DieEffectStopAnim(FishView fishView)
        {
            // Speed 0 freezes both animators on their current frame. animatorBone must exist,
            // while the shadow animator is optional.
            fishView.animatorBone.speed = 0f;
            if (fishView.animatorShadow) fishView.animatorShadow.speed = 0f;
        }

        //fast animation
        public void DieEffectFastAnim(FishView fishView)
        {
            // Speed 4 plays both animators at four times normal rate.
            fishView.animatorBone.speed = 4f;
            if (fishView.animatorShadow) fishView.animatorShadow.speed = 4f;
        }
        
        public void DieEffectCatchAnim(FishView fishView)
        {
            // Sets the "state" integer to 1 on both animators. The resulting transition depends on
            // each animator controller.
            fishView.animatorBone.SetInteger("state", 1);
            if (fishView.animatorShadow) fishView.animatorShadow.SetInteger("state", 1);
        }

        //zoom out and fade
        public void DieEffectZoomOutFade(FishView fishView)
        {
            // The clone keeps its world pose while being reparented under this object, which
            // leaves the real fish untouched. Scale and blend run together for 0.5 s, with QuadOut
            // easing on the scale, and the clone is then removed.
            var cloneFish = Instantiate(fishView.gameObject, transform, true);
            cloneFish.RunAction(GAction.Sequence(
                GAction.Spawn(
                    GAction.ScaleBy(0.5f, 4f, 4f, 4f).Ease(EaseType.QuadOut),
                    GAction.BlendTo(0.5f, 0f)
                ),
                GAction.RemoveSelf()
            ));
        }

        //rotate fish randomly
        public void DieEffectRandRotate(FishView fishView)
        {
            // The repeat has no end of its own: every 0.1 s it applies another random turn until
            // the fish object goes away.
            fishView.gameObject.RunAction(
                GAction.RepeatForever(
                    GAction.Sequence(
                        GAction.CallFunc(() => { _RotateRandom(fishView.gameObject); }),
                        GAction.DelayTime(0.1f)
                    )
                )
            );
        }

        private void _RotateRandom(GameObject go)
        {
            // Random.Range with int arguments excludes the upper bound, so each step adds a whole
            // angle from 0 to 359 degrees to the z rotation. The angle accumulates rather than
            // being set.
            go.transform.localEulerAngles += new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
        }

        //zoom in
        public void DieEffectZoomIn1(FishView fishView)
        {
            // Multiplies the current scale, so repeated calls compound: two calls give 1.2 × 1.2 =
            // 1.44.
            fishView.transform.localScale *= 1.2f;
        }

        public void DieEffectZoomIn2(FishView fishView)
        {
            // Also compounds: one call after DieEffectZoomIn1 gives 1.2 × 1.8 = 2.16.
            fishView.transform.localScale *= 1.8f;
        }

        //synchronized shaking
        public void DieEffectShake(FishView fishView)
        {
            // Stops both animators, then shakes the position with DOTween for 1 s at strength 0.05
            // with vibrato 25. The fish is destroyed at 1.5 s, which is 0.5 s after the shake
            // ends.
            fishView.animatorBone.speed = 0f;
            if (fishView.animatorShadow) fishView.animatorShadow.speed = 0f;
            fishView.gameObject.transform.DOShakePosition(1f, 0.05f, 25);
            Destroy(fishView.gameObject, 1.5f);
        }

        //fade out
        public void DieEffectFadeout1(FishView fishView)
        {
            // Waits 1.5 s, blends to 0 over 0.5 s, then removes the fish, for 2.0 s in total.
            fishView.gameObject.RunAction(
                GAction.Sequence(
                    GAction.DelayTime(1.5f),
                    GAction.BlendTo(0.5f, 0),
                    GAction.RemoveSelf()
                )
            );
        }

        //fade out slow
        public void DieEffectFadeout2(FishView fishView)
        {
            // Same pattern with a 3.3 s wait, for 3.8 s in total.
            fishView.gameObject.RunAction(
                GAction.Sequence(
                    GAction.DelayTime(3.3f),
                    GAction.BlendTo(0.5f, 0),
                    GAction.RemoveSelf()
                )
            );
        }

        public void DieEffectRotateFade(FishView fishView)
        {
            // Same pattern with a 1.2 s wait, for 1.7 s in total.
            fishView.gameObject.RunAction(
                GAction.Sequence(
                    GAction.DelayTime(1.2f),
                    GAction.BlendTo(0.5f, 0),
                    GAction.RemoveSelf()
                )
            );
        }

        public void DieEffectRotateFade2(FishView fishView)
        {
            // Spawn runs both branches at once: a 360 degree turn over 1.5 s, and a 1 s wait
            // followed by a 0.5 s blend, so both branches finish at 1.5 s when the fish is
            // removed.
            fishView.gameObject.RunAction(
                GAction.Spawn(
                    GAction.RotateBy(1.5f, 360f),
                    GAction.Sequence(
                        GAction.DelayTime(1f),
                        GAction.BlendTo(0.5f, 0),
                        GAction.RemoveSelf()
                    )
                )
            );

            var layer = LayerMask.NameToLayer("Effect");
            // NameToLayer returns -1 when no "Effect" layer is defined. The relayering is then
            // skipped, but the rotation and fade above have already started.
            if (layer == -1) return;
            // GetComponentsInChildren includes the fish's own transform and, by default, only
            // active children, so inactive children keep their layer.
            var childTrans = fishView.GetComponentsInChildren<Transform>();
            foreach (var trans in childTrans)
            {
                trans.gameObject.layer = layer;
            }
        }

        public void ScreenShake_1()
        {
            // Returns while a custom shake runs, so no sound or scale pulse is played either.
            if (isCustomizeShake)
                return;
            
            // strength scales every offset. The sequence holds 7 groups of 4 moves at 1/30 s each,
            // so 28 moves take about 0.93 s while the offsets shrink from 0.18 to 0.02.
            var strength = 1f;
            var root3d = GameObject.Find("Root3D");
            // GameObject.Find returns null when no active object named Root3D exists, and this
            // line would then throw. The reset to zero centres the shake on the origin.
            root3d.transform.localPosition = Vector2.zero;
            root3d.RunAction(GAction.Sequence(
                GAction.MoveTo(0.1f / 3, new Vector2(-0.18f * strength, (-0.18f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.18f * strength, -0.18f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.16f * strength, -0.16f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.14f * strength, 0.14f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.12f * strength, -0.12f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.12f * strength, -0.12f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.1f * strength, -0.1f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.1f * strength, 0.1f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.08f * strength, (-0.08f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.06f * strength, -0.06f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.04f * strength, (-0.04f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(-0.04f * strength, 0.04f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.02f * strength, (-0.02f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.02f * strength, 0.02f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0))
            ));

            // A separate scale action on Root3D grows x and y to 1.07 over about 0.27 s and
            // returns to 1 over 0.4 s, about 0.67 s in total. z stays at 1.
            root3d.RunAction(
                GAction.Sequence(
                    GAction.ScaleTo(0.8f / 3, 1.07f, 1.07f, 1f),
                    GAction.ScaleTo(1.2f / 3, 1f, 1f, 1f))
            );
            
            Audio.PlayEffect("explode");
        }

        public void ScreenShake_2()
        {
            if (isCustomizeShake)
                return;
            
            // With strength 1.5 the largest offset is 0.24 × 1.5 = 0.36 and the smallest is 0.03.
            // The 10 groups of 4 moves give 40/30 ≈ 1.33 s.
            var strength = 1.5f;
            var root3d = GameObject.Find("Root3D");
            root3d.transform.localPosition = Vector2.zero;
            root3d.RunAction(GAction.Sequence(
                GAction.MoveTo(0.1f / 3, new Vector2(-0.24f * strength, (-0.24f) * strength)),
                GAction.MoveTo(0.1f / 3, Vector2.zero),
                GAction.MoveTo(0.1f / 3, new Vector2(0.24f * strength, -0.24f * strength)),
                GAction.MoveTo(0.1f / 3, Vector2.zero),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.2f * strength, (-0.2f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.2f * strength, -0.2f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.16f * strength, -0.16f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.16f * strength, -0.16f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.14f * strength, -0.14f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.14f * strength, -0.14f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.12f * strength, -0.12f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.12f * strength, -0.12f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.1f * strength, -0.1f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.1f * strength, -0.1f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.08f * strength, (-0.08f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.08f * strength, -0.08f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.06f * strength, (-0.06f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.06f * strength, -0.06f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.04f * strength, (-0.04f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.04f * strength, -0.04f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-0.02f * strength, (-0.02f) * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(0.02f * strength, -0.02f * strength)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0))
            ));

            // Pulses to 1.12 over 1/3 s, holds for 1/3 s, and returns over 1/3 s, for 1 s in
            // total.
            root3d.RunAction(
                GAction.Sequence(
                    GAction.ScaleTo(1f / 3, 1.12f, 1.12f, 1f),
                    GAction.DelayTime(1f / 3),
                    GAction.ScaleTo(1f / 3, 1f, 1f, 1f))
            );
            
            Audio.PlayEffect("explode");
        }

        public void ScreenShake_3()
        {
            // Plays exactly the same shake, guard and sound as ScreenShake_2.
            ScreenShake_2();
        }

        public void ScreenShakeCustomize(float time, float strength)
        {
            // Counts 4-move cycles of 1/30 s each that fit into time. For time 1.2: 1.2 × 30 / 4 =
            // 9, so 5 full-strength cycles plus 4 decaying groups make 36 moves, which is 1.2 s.
            // The float-to-uint cast truncates.
            var total = (uint)(time * 30f / 4);
            // Below 4 cycles there is no room for the decay groups, and total - 4 would wrap
            // around as a uint. For time 0.5 the count is 3.75, truncated to 3, so nothing runs
            // and the flag stays unchanged.
            if (total < 4)
                return;

            // Raised before the sequence starts. This method does not test the flag itself, so a
            // second call starts another sequence on Root3D.
            isCustomizeShake = true;

            var root3d = GameObject.Find("Root3D");
            root3d.transform.localPosition = Vector2.zero;
            // The full-strength cycles move along one diagonal, to (-s, -s) and then (s, s). The
            // decay groups at 0.8, 0.6, 0.4 and 0.2 of the strength move along the other diagonal.
            // No scale pulse or sound is played here.
            root3d.RunAction(GAction.Sequence(
                GAction.Repeat(
                    GAction.Sequence(
                        GAction.MoveTo(0.1f / 3, new Vector2(-strength, -strength)),
                        GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                        GAction.MoveTo(0.1f / 3, new Vector2(strength, strength)),
                        GAction.MoveTo(0.1f / 3, new Vector2(0, 0))
                    ), total - 4),

                GAction.MoveTo(0.1f / 3, new Vector2(-strength * 0.8f, strength * 0.8f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(strength * 0.8f, -strength * 0.8f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-strength * 0.6f, strength * 0.6f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(strength * 0.6f, -strength * 0.6f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-strength * 0.4f, strength * 0.4f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(strength * 0.4f, -strength * 0.4f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.MoveTo(0.1f / 3, new Vector2(-strength * 0.2f, strength * 0.2f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),
                GAction.MoveTo(0.1f / 3, new Vector2(strength * 0.2f, -strength * 0.2f)),
                GAction.MoveTo(0.1f / 3, new Vector2(0, 0)),

                GAction.CallFunc(() => { isCustomizeShake = false; })
            ));
        }

        //catch star
        public void Star_Particle_Small(Vector2 fishPos, float size = 1)
        {
            // Multiplies the prefab's own scale by a fixed 0.6 and destroys the object after 1 s,
            // whatever the particles' duration.
            var ft = Asset.LoadPrefab(transform, "effect", "catch_star");
            ft.transform.localPosition = fishPos;
            ft.transform.localScale *= 0.6f;
            Destroy(ft, 1);
        }

        public void Star_Particle_Big(Vector2 fishPos, float size = 1)
        {
            var ft = Asset.LoadPrefab(transform, "effect", "catch_star");
            ft.transform.localPosition = fishPos;
            // Scale factor is 1.5 × size: GoldBigExplode passes 1.3, giving 1.95. As in the small
            // variant, the object is destroyed after 1 s.
            ft.transform.localScale *= 1.5f * size;
            Destroy(ft, 1);
        }

        public void Smoke_Particle(Vector2 fishPos, float size = 1)
        {
            // The size multiplies the prefab's own scale, and the object is destroyed after a
            // fixed 1 s.
            var ft = Asset.LoadPrefab(transform, "effect", "catch_smoke");
            ft.transform.localPosition = fishPos;
            ft.transform.localScale *= size;
            Destroy(ft, 1);
        }

        public void Firework_Particle(Vector2 fishPos, float size = 1)
        {
            // Same fixed 1 s lifetime, with the boss catch prefab scaled by size.
            var ft = Asset.LoadPrefab(transform, "effect", "fish_boss_catch");
            ft.transform.localPosition = fishPos;
            ft.transform.localScale *= size;
            Destroy(ft, 1);
        }

        public void Explode_Flash(Vector2 fishPos, float size = 1)
        {
            // The position goes to the component's pt field rather than to the transform. Scale is
            // multiplied by size.
            var go = Asset.LoadPrefab<GameEffectExplodeFlash>(transform, "effect", "explode_flash");
            go.pt = fishPos;
            go.transform.localScale *= size;
        }

        public void Gold_Explode(Vector2 fishPos, float size = 1)
        {
            // Same hand-off as Explode_Flash: pt on the component, with size multiplying the
            // scale.
            var go = Asset.LoadPrefab<GameEffectGoldExplode>(transform, "effect", "gold_explode");
            go.pt = fishPos;
            go.transform.localScale *= size;
        }

        public void Firework_Blue(Vector2 fishPos, float size = 1)
        {
            // Unlike the fixed-lifetime particles above, these fireworks destroy themselves when
            // their particle system stops, set in _InstanceParticleEffectPrefab.
            _InstanceParticleEffectPrefab("firework_blue", fishPos, size);
            Audio.PlayEffect("effect_firework_blue");
        }

        public void Firework_Yellow(Vector2 fishPos, float size = 1)
        {
            _InstanceParticleEffectPrefab("firework_yellow", fishPos, size);
            Audio.PlayEffect("effect_firework_yellow");
        }

        public void GoldBigExplode(FishView fishView, float delayTime = 1)
        {
            var nodes = fishView.nodes;
            // With no nodes nothing happens at all, not even the sound.
            if (nodes == null) return;

            //cache fish ui pos
            var fishPos = GameView.inst.GetFishPosUI(fishView.fishId);

            // The delay runs on this effect object rather than on the fish, so the burst still
            // fires if the fish is destroyed meanwhile. The captured nodes array is read only when
            // the callback runs.
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(delayTime),
                GAction.CallFunc(() =>
                {
                    Star_Particle_Big(fishPos, 1.3f);
                    Smoke_Particle(fishPos, 1.3f);
                    Firework_Particle(fishPos, 1.3f);
                    Explode_Flash(fishPos, 1.3f);
                    Firework_Yellow(fishPos, 1.3f);
                    // time 1.2 gives 9 cycles, about 1.2 s, during which the preset shakes are
                    // suppressed.
                    ScreenShakeCustomize(1.2f, 0.32f);

                    for (int i = 0; i < nodes.Length; i++)
                    {
                        // Nodes destroyed during the delay compare equal to null in Unity and are
                        // skipped.
                        if (nodes[i] == null) continue;
                        var center = (Vector2) nodes[i].center;
                        // Adds the node's centre offset to its world position, then converts to UI
                        // space. The node's size becomes the uniform scale of its coin burst.
                        var explosionPos = Position.View2UI((Vector2) nodes[i].transform.position + center);
                        _InstanceParticleEffectPrefab("coin_explo_new_V2", explosionPos, nodes[i].size);
                    }
                })
            ));
            // The sound plays immediately, delayTime before the visual burst.
            Audio.PlayEffect("boss_gold_explode");
        }

        /* fall   eruption*/
        public void GoldEruptionFall()
        {
            var effectGold = Asset.LoadPrefab<ParticleSystem>(transform, "effect", "gold_eruption_fall");
            // Centres the eruption on the UI area, at half width and half height.
            effectGold.transform.localPosition = new Vector2(Position.uiWidth * 0.5f, Position.uiHeight * 0.5f);
            var main = effectGold.main;
            // main is a struct, but its setters forward to the particle system, so this assignment
            // takes effect. With the Destroy stop action, the object removes itself when the
            // system finishes.
            main.stopAction = ParticleSystemStopAction.Destroy;
        }

        //freeze
        public void FreezeEffect()
        {
            freezeGo = Asset.LoadPrefab(transform, "effect", "e_ui_bingdong02");
            freezeGo.transform.localPosition = Vector3.zero;
            // Normally the overlay lives 10 s. When Wing.inst.prolong is set it lives 13 s, and
            // every child animator runs at 10/13 ≈ 0.77 speed, so animation tuned for 10 s
            // stretches to 13 s.
            if (!Wing.inst.prolong)
                Destroy(freezeGo, 10);
            else
            {
                var anims = freezeGo.GetComponentsInChildren<Animator>();
                foreach (var child in anims)
                {
                    child.speed = 10f / 13f;
                }

                Destroy(freezeGo, 13);
            }
        }

        public void UnFreezeEffect()
        {
            // Removes only the overlay referenced by freezeGo, the most recent one.
            if (freezeGo != null)
                Destroy(freezeGo);
        }

        //Lock
        public void LockEffect(int seatId)
        {
            // seatId is 1-based: slots 0 to 3 hold seats 1 to 4, and any other seat throws
            // IndexOutOfRangeException.
            LockGo[seatId - 1] = Asset.LoadPrefab(transform, "effect", "lock_common");
            
            if (LockGo[seatId - 1] == null) 
                return;
            
            int relativeSeatId = Position.GetRelativeSeat(seatId);
            // Places the marker at the relative seat's battery position in UI space.
            LockGo[seatId - 1].transform.localPosition = Position.GetBatteryPositionUI(relativeSeatId);
        }

        public void UnLockEffect(int seatId)
        {
            // Destroys whatever marker occupies the seat's slot, whether from LockEffect or
            // FuryEffect.
            if (LockGo[seatId - 1] != null)
                Destroy(LockGo[seatId - 1]);
        }
        
        public void FuryEffect(int seatId)
        {
            // Lock and fury share one slot per seat, so the existing marker is removed before the
            // violent variant replaces it. Either unlock method then removes whichever marker is
            // present.
            if (LockGo[seatId - 1] != null)
                Destroy(LockGo[seatId - 1]);
            
            LockGo[seatId - 1] = Asset.LoadPrefab(transform, "effect", "lock_violent");
            
            if (LockGo[seatId - 1] == null) 
                return;
            
            int relativeSeatId = Position.GetRelativeSeat(seatId);
            LockGo[seatId - 1].transform.localPosition = Position.GetBatteryPositionUI(relativeSeatId);
        }

        public void UnFuryEffect(int seatId)
        {
            if (LockGo[seatId - 1] != null)
                Destroy(LockGo[seatId - 1]);
        }
        
        #region instance
        private void _InstanceParticleEffectPrefab(string prefabName, Vector2 pos, float scale)
        {
            // Sets an absolute uniform scale instead of multiplying the prefab's own. The Destroy
            // stop action makes the object remove itself once the particle system stops.
            var ft = Asset.LoadPrefab<ParticleSystem>(transform, "effect", prefabName);
            ft.transform.localPosition = pos;
            ft.transform.localScale = new Vector3(scale, scale, scale);
            var main = ft.main;
            main.stopAction = ParticleSystemStopAction.Destroy;
        }
        #endregion
        
        public void BeastLoseHp(Vector2 fishPos, long loseHp, long userId)
        {
            // Passes the position, HP loss and user id to the component's Play, which drives the
            // display.
            var go = Asset.LoadPrefab<GameEffectBeastLoseHp>(transform, "effect", "beast_lose_hp");
            go.Play(fishPos, loseHp, userId);
        }

        public void PearlFly(Vector2 fishPos, Vector2 targetPos, Action onFinish, int flyCount = 1)
        {
            // Loads from the "ui_activity_pearlgift" group rather than "effect".
            var eff = Asset.LoadPrefab<PearlFlyEffect>(transform, "ui_activity_pearlgift", "pearl_fly");

            // Both axes get an independent offset in [-65, 65). The starting point therefore lies
            // in a square around the fish, not on a circle.
            float offsetX = UnityEngine.Random.Range(-65f, 65f);
            float offsetY = UnityEngine.Random.Range(-65f, 65f);
            eff.ptFrom = fishPos + new Vector2(offsetX, offsetY);
            eff.ptTo = targetPos;
            eff.actionFinish = onFinish;

            // The loop starts at 1 because eff is the first pearl. A flyCount of 1, 0 or below
            // still yields that one pearl, and onFinish is still wired to it.
            for (int i = 1; i < flyCount; ++i)
            {
                // Each extra pearl is a copy of the first one, so it starts from the first pearl's
                // already jittered origin plus a second offset of up to 87 units per axis. The
                // copies get an empty finish callback, so onFinish runs once per call, from the
                // first pearl only.
                var go = Instantiate(eff.gameObject, transform);
                offsetX = UnityEngine.Random.Range(-87f, 87f);
                offsetY = UnityEngine.Random.Range(-87f, 87f);
                go.GetComponent<PearlFlyEffect>().ptFrom += new Vector2(offsetX, offsetY);
                go.GetComponent<PearlFlyEffect>().actionFinish = () => { };
            }
        }
    }
}
