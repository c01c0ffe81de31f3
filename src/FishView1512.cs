/*
 * Fish view for a levelled fish whose looks follow a level from 1 to 4 and a displayed value. Init
 * copies the current level and value from Handler.inst, and the god_of_wealth_up event, heard only
 * while enabled, updates them later. Each level picks which held props show, which Stand clip
 * plays, which panel sprite is used and which body effect is active. A level rise also plays the
 * smoke prefab. Bullet hits now and then play a hurt clip that goes back to the level's stand
 * pose.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Fish
{
    public class FishView1512 : FishView
    {
        public GameObject yuanbaoGo;
        public GameObject yuruyiGo;
        public GameObject caishendaoGo;
        public GameObject somkeEffect;
        public GameObject[] bodyEffects;
        public GameObject hurtEffect;
        public GameObject dieRootGo;
        public Animator caishendaoAnimator;

        /// <summary>
        /// Last level applied to the visuals; upgrade events compare against it, so only a rise
        /// changes them.
        /// </summary>
        public int level;
        public int value = 300;
        public int maxValue = 5000;

        public SpriteRenderer panelRenderer;
        public Sprite[] sprites;
        public TextMesh panelText;

        private void Start()
        {
            PlaySmokeEffect();
        }

        public override void Init(int fishResId, int fishId, double enterTime, double frozenTime, int pathId)
        {
            base.Init(fishResId, fishId, enterTime, frozenTime, pathId);
            ShowStandAction(Handler.inst.godOfWealthLevel);
            SetPanelText(Handler.inst.godOfWealthValue);
            SetBodyEffect(Handler.inst.godOfWealthLevel);
            // Sprites and body effects are indexed by level minus one, so level must be 1 to 4 and
            // the arrays must be long enough for it.
            panelRenderer.sprite = sprites[Handler.inst.godOfWealthLevel - 1];
            level = Handler.inst.godOfWealthLevel;
            value = Handler.inst.godOfWealthValue;
        }

        /// <summary>
        /// OnDisable removes the same handler, so the view receives upgrades only while enabled.
        /// </summary>
        private void OnEnable()
        {
            EventCenter.Listen("god_of_wealth_up", OnEvtFishUpgrade);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("god_of_wealth_up", OnEvtFishUpgrade);
        }

        private void OnEvtFishUpgrade(params object[] arr)
        {
            // Payload order is level, value, max value. The value text always updates, but an
            // equal or lower level leaves the visuals as they are.
            int _level = (int)arr[0];
            int _value = (int)arr[1];
            int _maxValue = (int)arr[2];
            value = _value;
            maxValue = _maxValue;
            SetPanelText(_value);
            if (_level > level)
            {
                level = _level;
                ShowStandAction(level);
                panelRenderer.sprite = sprites[level - 1];
                PlaySmokeEffect();
                SetBodyEffect(level);
            }
        }

        /// <summary>
        /// Levels outside 1 to 4 change nothing here.
        /// </summary>
        private void ShowStandAction(int level)
        {
            if (level == 1)
            {
                UnityEngine.Debug.LogWarning("level == 1");
                // yuanbao
                yuanbaoGo.gameObject.SetActive(true);
                yuruyiGo.gameObject.SetActive(false);
                caishendaoGo.gameObject.SetActive(false);
                animatorBone.CrossFade("Stand", 0.2f);
            }
            else if (level == 2)
            {
                UnityEngine.Debug.LogWarning("level == 2");
                // hulu
                yuanbaoGo.gameObject.SetActive(true);
                yuruyiGo.gameObject.SetActive(false);
                caishendaoGo.gameObject.SetActive(false);
                animatorBone.CrossFade("Stand2", 0.2f);
            }
            else if (level == 3)
            {
                UnityEngine.Debug.LogWarning("level == 3");
                // yuruyi
                yuanbaoGo.gameObject.SetActive(false);
                yuruyiGo.gameObject.SetActive(true);
                caishendaoGo.gameObject.SetActive(false);
                animatorBone.CrossFade("Stand3", 0.2f);
            }
            else if (level == 4)
            {
                UnityEngine.Debug.LogWarning("level == 4");
                // caishendao
                yuanbaoGo.gameObject.SetActive(true);
                yuruyiGo.gameObject.SetActive(false);
                caishendaoGo.gameObject.SetActive(true);
                animatorBone.CrossFade("Stand4", 0.2f);

                // Level 4 also crossfades the prop's own animator into its Stand4 clip.
                caishendaoAnimator.CrossFade("Stand4", 0.2f);
            }
        }

        private void SetPanelText(int value)
        {
            panelText.text = value.ToString();
        }

        private void PlaySmokeEffect()
        {
            // Spawns the smoke prefab under this fish, enlarged 1.7 times and destroyed after 2
            // seconds.
            var res = Asset.LoadPrefab(transform, "effect", "caishen_zhedang");
            res.transform.localScale *= 1.7f;
            Destroy(res, 2f);
        }

        private void SetBodyEffect(int _level)
        {
            // Clears the first four body effects, then enables the one for this level; level 2
            // enables index 1.
            for (int i = 0; i < 4; i++)
            {
                bodyEffects[i].SetActive(false);
            }
            bodyEffects[_level - 1].SetActive(true);
        }

        private void PlaySpecialAni()
        {

        }

        public override void OnBulletHit()
        {
            base.OnBulletHit();
            // About one hit in a hundred rolls the hurt clip. If Binsi is already playing, the
            // roll is ignored, so a second revert timer is not queued.
            if (Random.Range(0f, 1f) < 0.01f)
            {
                var state = animatorBone.GetCurrentAnimatorStateInfo(0);
                if (!state.IsName("Binsi"))
                {
                    animatorBone.CrossFade("Binsi", 0.2f);
                    // After 1.05 seconds, OnHitEffectEnd restores the stand clip for whatever the
                    // level is then, and hides the hurt effect.
                    Invoke("OnHitEffectEnd", 1.05f);
                    hurtEffect.SetActive(true);
                }
            }
        }

        public void OnHitEffectEnd()
        {
            ShowStandAction(level);
            hurtEffect.SetActive(false);
        }

        public override void Die(int reason, int seatId = 0, List<MsgCommonItem> items = null)
        {
            // Reason 1 (escape) starts a BlendTo action, 2 (time out) does nothing, and 3 plays
            // the catch audio for seatId; base.Die is not called.
            switch (reason)
            {
                case 1: // escape
                    {
                        gameObject.RunAction(GAction.BlendTo(2f, 0));
                        break;
                    }
                case 2: break; // time out
                case 3:// catch success
                    {
                        DieAudioEffect(seatId);
                        break;
                    }
            }
        }

        private void Bigger(GameObject go, float size)
        {
        }
    }
}
