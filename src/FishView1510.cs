/*
 * Fish view that plays an exit animation shortly before its path ends, and handles its own die
 * reasons. Init works out how many seconds from now the exit should start. Update then adds up
 * frame time until that point and crossfades once into the exit clip.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Fish
{
    public class FishView1510 : FishView
    {
		public GameObject fireEffectBone;
		public GameObject hurtEffectGo;

        /// <summary>
        /// Set once the exit crossfade has started, so Update triggers it only once.
        /// </summary>
        private bool isExit = false;

        private float exitAnimationTime = 5.67f;
        private string exitAnimationName = "exit";
        private string enterAnimationName = "enter";
        private float waveTime;
        private float exitTime;

        float timer = 0;

        public override void Init(int fishResId, int fishId, double enterTime, double frozenTime, int pathId)
        {
            base.Init(fishResId, fishId, enterTime, frozenTime, pathId);

            float curTime = (float)Utils.GetServerTimeElapse(frozenTime);
            Path path = Path.Get(pathId);
            waveTime = (float)path.times[path.times.Count - 1];

            // Path time left minus the exit clip length. With a 60-second path, 20 seconds already
            // elapsed and the 5.67-second clip, the exit starts after 34.33 seconds. A negative
            // result starts it on the first Update.
            exitTime = (float)(waveTime - (curTime - enterTime) - exitAnimationTime);
        }

        private void Update()
        {
            if (isExit)
            {
                return;
            }
            timer += Time.deltaTime;
            if(timer < exitTime)
            {
                return;
            }
            PlayExitAni();
        }

        private void PlayExitAni()
        {
            isExit = true;
            animatorBone.CrossFade(exitAnimationName, 0.1f);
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

    }
}
