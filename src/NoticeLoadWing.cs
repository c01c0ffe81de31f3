/*
 * Shows a wing and, optionally, a firing cannon as a UI preview. OnEnable loads the wing; if it
 * has an Animator, "Show" plays and LoadCannon is scheduled after that clip's length. The cannon
 * then repeats fireLoopAction, and each cycle fires a bullet that flies up, spawns a net and
 * switches between normal and fury bullets. OnDisable stops actions on both objects and destroys
 * them.
 */
using System;
using Fish;
using Spine.Unity;
using UnityEngine;

public class NoticeLoadWing : MonoBehaviour
{
    public GameObject wingParent;
    public GameObject cannonParent;
    public string wingID;
    public string cannonName;

    public string showAnimMotionName;
    public string fireAnimName;
    public string bulletNormalName;
    public string bulletFuryName;

    private GameObject wing;
    private GameObject weapon;
    /// <summary>
    /// Places the net 60 units above the bullet's end point.
    /// </summary>
    private Vector3 netOffset = new Vector3(0, 60.0f, 0);

    private GAction fireLoopAction;

    private void OnEnable()
    {
        if (wingParent != null)
        {
            LoadWing(wingParent, wingID);
        }
    }

    private void OnDisable()
    {
        if (wing != null)
        {
            wing.gameObject.StopAllActions();
            Destroy(wing);
        }
        if (weapon != null)
        {
            weapon.gameObject.StopAllActions();
            Destroy(weapon);
        }
    }

    public void LoadWing(GameObject _parent, string wingId)
    {
        // The prefab name is "1" plus wingId. Setup stops if loading fails or this object is no
        // longer active.
        wing = Asset.LoadPrefab(_parent.transform, "ui_wing", "1" + wingId);
        if (wing == null || !gameObject.activeInHierarchy)
            return;
        //播放待机
        SkeletonGraphic[] skeletons = wing.GetComponentsInChildren<SkeletonGraphic>();
        if (skeletons != null)
        {
            foreach (var skeleton in skeletons)
            {
                // Queues a looping standby animation on track 0 after the current one.
                skeleton.AnimationState.AddAnimation(0, "standby", true, 0);
            }
        }
        foreach (Transform child in wing.GetComponentsInChildren<Transform>(true))
        {
            // Includes inactive descendants, so the whole wing renders on the UI layer.
            child.gameObject.layer = LayerMask.NameToLayer("UI");
        }
        Animator animator = wing.GetComponentInChildren<Animator>();
        if (animator != null && wing.activeInHierarchy)
        {
            animator.Play("Show");
            //翅膀动画播放完成后加载炮台
            if (cannonParent && !string.IsNullOrEmpty(cannonName) && !string.IsNullOrEmpty(showAnimMotionName))
            {
                CancelInvoke("LoadCannon");
                // The delay is the length of the clip named showAnimMotionName, trimmed; with no
                // match it is 0 and the cannon loads at once. Cancelling first avoids a duplicate
                // load.
                Invoke("LoadCannon", GetClipLength(animator, showAnimMotionName));
            }
        }
        // wingId must parse as an int or this throws.
        wing.transform.localScale = Wing.inst.GetWingScale(int.Parse(wingId));
    }

    float GetClipLength(Animator animator, string clipName)
    {
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name == clipName.Trim())
            {
                return clips[i].length;
            }
        }
        return 0;
    }

    void LoadCannon()
    {
        if (!cannonParent || string.IsNullOrEmpty(cannonName))
            return;

        weapon = Asset.LoadPrefab(cannonParent.transform, "ui_cannon", cannonName);

        Vector3 wingScale = Wing.inst.GetWingScale(int.Parse(wingID));
        // The cannon starts at 0.2 scale, grows to the wing scale plus 0.1 over 0.12 s, settles to
        // the wing scale over 0.03 s, and then starts the fire loop.
        weapon.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        // Waits 0.2 s, fires, waits 1.6 s, then reruns the same field's sequence, so a shot comes
        // about every 1.8 s.
        fireLoopAction = GAction.Sequence(GAction.DelayTime(0.2f), GAction.CallFunc(FireFunc), GAction.DelayTime(1.6f), GAction.CallFunc(() =>
        {
            weapon.RunAction(fireLoopAction);
        }));
        weapon.RunAction(GAction.Sequence(GAction.ScaleTo(0.12f, wingScale.x + 0.1f, wingScale.y + 0.1f, 1), GAction.ScaleTo(0.03f, wingScale.x, wingScale.y, 1), fireLoopAction));
    }

    bool isNormalBullet = true;
    void FireFunc()
    {
        if (weapon)
        {
            // This cannon fires through a legacy Animation under "root"; the others use the
            // Animator on the weapon.
            if (cannonName == "cannon_111")//觉醒疾光炮火箭播动画方式不一样
            {
                var animation = weapon.transform.Find("root").GetComponentInChildren<Animation>();
                animation.Stop();
                animation.Play(fireAnimName);
            }
            else
            {
                var itemAnimator = weapon.GetComponent<Animator>();
                if (itemAnimator)
                {
                    itemAnimator.Play(fireAnimName);
                }
            }
            if (wing)
                CreateBullet(wing.transform.localScale);
        }
    }

    public void CreateBullet(Vector3 targetScale)
    {
        if (weapon == null)
            return;
        // The prefab is chosen by isNormalBullet, and each child's x and y scale are multiplied by
        // the wing scale while z is kept.
        BulletNode bullet = Asset.LoadPrefab<BulletNode>(weapon.transform, "ui_fire", isNormalBullet?bulletNormalName: bulletFuryName);
        for (int i = 0; i < bullet.transform.childCount; i++)
        {
            Vector3 originScale = bullet.transform.GetChild(i).localScale;
            bullet.transform.GetChild(i).localScale = new Vector3(originScale.x * targetScale.x, originScale.y * targetScale.y, originScale.z);
        }
        var targetPos = bullet.transform.localPosition + new Vector3(0, 100.0f, 0);

        // The bullet rises 100 units in 0.15 s. The net name uses the second "_" part of
        // bulletNormalName, e.g. "bullet_3" gives "net_3_ui" or "net_3_violent_ui". Flipping the
        // flag makes shots alternate.
        bullet.gameObject.RunAction(GAction.Sequence(GAction.MoveTo(0.15f, targetPos), GAction.CallFunc(() =>
        {
            string netName = "net_" + bulletNormalName.Split('_')[1] + (isNormalBullet?"":"_violent") + "_ui";
            var net = Asset.LoadPrefab<Transform>(weapon.transform, "ui_fire", netName);
            if (net)
            {
                net.localPosition = targetPos + netOffset;
            }
            bullet.Die(false);
            isNormalBullet = !isNormalBullet;
        })));
    }
}
