using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The arena stage view of a game room: SceneGame adds it to the view root once the table is
    /// known. In an arena room it shows the match title with the bullets left (the match's bullets
    /// at the start, then as the catches tell them), the warning when they are used up, the
    /// nearly-end warning with its minutes, and the end window with the result.
    /// </summary>
    public class ArenaView : MonoBehaviour
    {
        private Text bullets;

        private void Start()
        {
            if (!Arena.inArena)
            {
                return;
            }
            MsgArenaInfo info = Arena.inst.arenaInfo;
            Arena.leftBullet = Config.GetCompetition(info != null ? info.matchId : 1).competition_bullet_number;
            ArenaGame title = Asset.LoadPrefab<ArenaGame>(transform, "ui_arena_lobby", "arena_game");
            bullets = title.transform.Find("bullets").GetComponent<Text>();
            bullets.text = Arena.leftBullet.ToString();
            EventCenter.Trigger("arena_show_title");
        }

        private void OnEnable()
        {
            EventCenter.Listen("arena_sync_bullet", OnEvtSyncBullet);
            EventCenter.Listen("arena_task_end_notify", OnEvtNearlyEnd);
            EventCenter.Listen("arena_end", OnEvtEnd);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("arena_sync_bullet", OnEvtSyncBullet);
            EventCenter.Ignore("arena_task_end_notify", OnEvtNearlyEnd);
            EventCenter.Ignore("arena_end", OnEvtEnd);
        }

        private void OnEvtSyncBullet(params object[] arr)
        {
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }
            Arena.leftBullet = (int)arr[1];
            bullets.text = Arena.leftBullet.ToString();
            if (Arena.leftBullet == 0)
            {
                Asset.LoadPrefab<ArenaBulletUseUp>(transform, "ui_arena_lobby", "arena_bullet_use_up");
            }
        }

        private void OnEvtNearlyEnd(params object[] arr)
        {
            Asset.LoadPrefab<ArenaNearlyEnd>(transform, "ui_arena_lobby", "arena_nearly_end").SetData((int)arr[0]);
        }

        private void OnEvtEnd(params object[] arr)
        {
            Popup.Show<ArenaEnd>("ui_arena_lobby", "arena_end").InitData((MsgArenaMatchResult)arr[0]);
        }
    }
}
