using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// A fish at the table, a child of the GameView that brings it in. It swims its path: Init
    /// places it where the table clock says it is (seconds since it entered), then it moves on by
    /// the frame time, facing the way it swims, until it is frozen; GameView.SyncFish sets it by
    /// the clock again. Bullets and taps hit its nodes, or a circle of its FishType's radius when
    /// it has none. GameView takes it out when it dies; Die only plays how it goes.
    /// </summary>
    public class FishView : MonoBehaviour
    {
        private const float HIT_FLASH_TIME = 0.15f;
        private const float SUMMON_TIME = 0.5f;
        private static readonly Color HIT_TINT = new Color(1f, 0.45f, 0.45f);

        public int fishId;
        public int fishResId;
        public Animator animatorBone;
        public Animator animatorShadow;
        public FishNode[] nodes;
        /// <summary>Table time (s) the fish entered its path; a freeze moves it on by its length.</summary>
        public double enterTime;

        private Path swimPath;
        private float radius;
        private double pathTime;
        private bool isFrozen;
        /// <summary>The sprites a bullet hit tinted, with their colours before it; null when none is.</summary>
        private Dictionary<SpriteRenderer, Color> tinted;

        /// <summary>
        /// Takes the fish and its path and places it by the table clock: at frozenTime (server
        /// seconds) while a freeze runs, when it also starts frozen; 0 means none runs.
        /// </summary>
        public virtual void Init(int fishResId, int fishId, double enterTime, double frozenTime, int pathId)
        {
            this.fishResId = fishResId;
            this.fishId = fishId;
            this.enterTime = enterTime;
            swimPath = Path.Get(pathId);
            FishType type = FishType.Get(fishResId);
            radius = type != null ? type.radius : 0;
            SyncTime(frozenTime);
            if (frozenTime > 0)
            {
                Freeze();
            }
        }

        /// <summary>Sets the fish where the table clock says it is (at frozenTime while frozen, else now).</summary>
        public void SyncTime(double frozenTime)
        {
            pathTime = Utils.GetServerTimeElapse(frozenTime) - enterTime;
            Place();
        }

        /// <summary>Whether the fish has come to the end of its path (or has none).</summary>
        public bool PathEnded
        {
            get { return swimPath == null || pathTime >= swimPath.times[swimPath.times.Count - 1]; }
        }

        /// <summary>Whether the point (GameView's units) is on the fish: on one of its nodes, else within its radius.</summary>
        public bool Contains(Vector2 pt)
        {
            if (nodes == null || nodes.Length == 0)
            {
                return Vector2.Distance(transform.localPosition, pt) <= radius;
            }
            foreach (FishNode node in nodes)
            {
                if (node == null)
                {
                    continue;
                }
                Vector2 center = transform.parent.InverseTransformPoint(node.transform.position + node.center);
                if (Vector2.Distance(center, pt) <= node.size * 0.5f)
                {
                    return true;
                }
            }
            return false;
        }

        private void LateUpdate()
        {
            if (isFrozen)
            {
                return;
            }
            pathTime += Time.deltaTime;
            Place();
        }

        private void Place()
        {
            if (swimPath == null)
            {
                return;
            }
            Vector2 direction;
            Vector2 pt = swimPath.GetPoint(pathTime, out direction);
            transform.localPosition = new Vector3(pt.x, pt.y, transform.localPosition.z);
            if (direction != Vector2.zero)
            {
                float angle = (float)(Math.Atan2(direction.y, direction.x) * 180 / Math.PI);
                transform.localEulerAngles = new Vector3(0, 0, angle);
            }
        }

        /// <summary>Stops the fish where it is, its animation too.</summary>
        public virtual void Freeze()
        {
            isFrozen = true;
            animatorBone.speed = 0;
            if (animatorShadow)
            {
                animatorShadow.speed = 0;
            }
        }

        public virtual void Unfreeze()
        {
            isFrozen = false;
            animatorBone.speed = 1;
            if (animatorShadow)
            {
                animatorShadow.speed = 1;
            }
        }

        /// <summary>
        /// How the fish goes: reason 1 (it escaped, or the server took it) fades it out in 2
        /// seconds; 2 (its time is over) shows nothing; 3 (caught by seatId, for items) cries.
        /// </summary>
        public virtual void Die(int reason, int seatId = 0, List<MsgCommonItem> items = null)
        {
            switch (reason)
            {
                case 1:
                    gameObject.RunAction(GAction.BlendTo(2f, 0));
                    break;
                case 3:
                    DieAudioEffect(seatId);
                    break;
            }
        }

        /// <summary>The fish's death cry (fish_&lt;fishResId&gt;_die), heard when the local player caught it.</summary>
        protected void DieAudioEffect(int seatId)
        {
            if (seatId == Game.seatId)
            {
                Audio.PlayEffect("fish_" + fishResId + "_die");
            }
        }

        /// <summary>A bullet hit the fish: its sprites flash red for a moment.</summary>
        public virtual void OnBulletHit()
        {
            if (tinted != null)
            {
                return;
            }
            tinted = new Dictionary<SpriteRenderer, Color>();
            foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
            {
                Color c = sprite.color;
                tinted[sprite] = c;
                sprite.color = new Color(c.r * HIT_TINT.r, c.g * HIT_TINT.g, c.b * HIT_TINT.b, c.a);
            }
            gameObject.RunAction(GAction.Sequence(GAction.DelayTime(HIT_FLASH_TIME), GAction.CallFunc(EndHitFlash)));
        }

        /// <summary>Gives the tinted sprites their colours back, keeping any fade since.</summary>
        private void EndHitFlash()
        {
            foreach (KeyValuePair<SpriteRenderer, Color> pair in tinted)
            {
                if (pair.Key)
                {
                    pair.Key.color = new Color(pair.Value.r, pair.Value.g, pair.Value.b, pair.Key.color.a);
                }
            }
            tinted = null;
        }

        /// <summary>The fish came out of a summon: it grows from nothing to its size.</summary>
        public void SummonAppear()
        {
            Vector3 scale = transform.localScale;
            transform.localScale = Vector3.zero;
            gameObject.RunAction(GAction.ScaleTo(SUMMON_TIME, scale.x, scale.y, scale.z).Ease(EaseType.QuadOut));
        }
    }
}
