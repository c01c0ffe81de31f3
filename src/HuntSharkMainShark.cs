/*
 * Animates the shark on the hunt panel: idles in one of two poses by HP, and on "run_beast_action"
 * shows the damage, plays the hit, then shows rewards. It sends "evt_activity_lock" as a hit
 * begins and "evt_activity_unlock" when it ends or when the component is disabled, which is what
 * re-enables the attack buttons.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkMainShark : MonoBehaviour
    {
        public SkeletonGraphic shark;
        public Animator animator;
        public Text txtDamage;

        private void Start()
        {
            OnEvtHuntShark(null);
        }

        private void OnEnable()
        {
            EventCenter.Listen("update_new_year_data", OnEvtHuntShark);
            EventCenter.Listen("run_beast_action", OnEvtHitShark);
            EventCenter.Listen("lottery_reward_ani_finish", OnEvtRewardAnimFinish);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("update_new_year_data", OnEvtHuntShark);
            EventCenter.Ignore("run_beast_action", OnEvtHitShark);
            EventCenter.Ignore("lottery_reward_ani_finish", OnEvtRewardAnimFinish);

            // Unlocks on disable too, so closing mid-hit doesn't leave the attack buttons off.
            EventCenter.Trigger("evt_activity_unlock");
        }

        private void OnEvtHuntShark(object[] arr)
        {
            // Below half HP uses idle "2", else "1"; e.g. full 1000 and current 499 gives "2".
            if (ActivityHuntShark.inst.currHp < (ActivityHuntShark.inst.fullHp * 0.5f))
                shark.AnimationState.SetAnimation(0, "2", true);
            else
                shark.AnimationState.SetAnimation(0, "1", true);
        }

        private void OnEvtHitShark(params object[] arr)
        {
            // Arguments: [0] reward items, [1] HP change, shown negated (e.g. -500 shows 500), [2]
            // bonus addition.
            List<MsgGiftItem> items = (List<MsgGiftItem>)arr[0];
            int reduce = -((int)arr[1]);
            MsgArtifactAddition artifactAddition = (MsgArtifactAddition)arr[2];
            txtDamage.text = reduce.ToString();

            string anim = ActivityHuntShark.inst.hitCount == 1 ? "hunt_shark_1" : "hunt_shark_10";
            // One reward item ends after 2.2 s, more after 2.7 s; the shark's hit pose starts one
            // second earlier (1.2 s or 1.7 s).
            float delay = items.Count == 1 ? 2.2f : 2.7f;
            animator.Play(anim);

            Invoke("HitAnim", delay - 1);
            StartCoroutine(HitOver(items, artifactAddition, delay));
            Audio.PlayEffect(ActivityHuntShark.inst.hitCount == 1 ? "torpedo_small" : "torpedo_big");
            EventCenter.Trigger("evt_activity_lock");
        }

        /// <summary>
        /// Plays the HP-based transition once, then loops pose "3" after it.
        /// </summary>
        private void HitAnim()
        {
            if (ActivityHuntShark.inst.currHp < (ActivityHuntShark.inst.fullHp * 0.5f))
            {
                shark.AnimationState.SetAnimation(0, "2zhuan3", false);
                shark.AnimationState.AddAnimation(0, "3", true, 0f);
            }
            else
            {
                shark.AnimationState.SetAnimation(0, "1zhuan3", false);
                shark.AnimationState.AddAnimation(0, "3", true, 0f);
            }
        }

        private IEnumerator HitOver(List<MsgGiftItem> items, MsgArtifactAddition artifactAddition, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Resets the hit animator before rewards show and the buttons unlock.
            animator.Play("init");
            GameReward.Inst.ShowReward(items, artifactAddition);
            EventCenter.Trigger("evt_activity_unlock");
        }

        private void OnEvtRewardAnimFinish(object[] arr)
        {
            // After the reward animation, asks for fresh state always on the game channel.
            NetSender.SendTableMsg("game", "enterCNYDefend");
        }
    }
}
