/*
 * Gates two player actions on client state. EnterRoom checks the connection and a room's weapon
 * and gold minimums. It then either leaves the current game, keeping the target in enterRoomId, or
 * loads the game scene. CanFire decides whether a shot may go ahead. When the selected weapon is
 * above the unlocked maximum, CanFire's dialog is given SetMaxWeapon as its callback, which asks
 * the server to switch to an affordable weapon.
 */
using UnityEngine;

namespace Fish {
    public class Logic {
        public static int enterRoomId;

        /// <summary>
        /// A roomId of 0 skips the room requirement checks. forceEnter is tested before the roomId
        /// 0 and same-room checks, so a forced entry from inside a room leaves the current game
        /// even for roomId 0 or for the room already joined.
        /// </summary>
        public static void EnterRoom(int roomId = 0, bool forceEnter = false) {
            if (!NetMonitor.Inst.CheckState()) {
                return;
            }
            //检查进入房间条件
            if (roomId > 0) {
                var room = RoomList.inst.GetRoomInfo(roomId);
                if (Me.weaponId < room.minWeapon) {
                    var weaponConfig = Config.GetWeapon(room.minWeapon);
                    var tipsTxt = string.Format("只有达到{0}倍炮以后，才能进入该房间。", weaponConfig.multiple);
                    MessageTip.Inst.Show(tipsTxt, 2f);
                    return;
                }
                if (HandlerPlayerProperty.inst.gold < room.minGold) {
                    var tipsTxt = string.Format("想进入此房间，所持金币必须大于{0}", room.minGold);
                    MessageTip.Inst.Show(tipsTxt, 2f);
                    return;
                }
            }
            //退出当前房间
            if (Game.roomId > 0) {
                if (forceEnter) {
                    enterRoomId = roomId;
                    NetSender.LeaveGame();
                    return;
                }
                if (roomId == 0) {
                    MessageTip.Inst.Show("您已经在游戏房间了", 2f);
                    return;
                }
                // This is integer division, so a current Game.roomId of 30012 matches a requested
                // roomId of 3.
                if (Game.roomId / 10000 == roomId) {
                    MessageTip.Inst.Show("您已经在该房间了，无需跳转", 2f);
                    return;
                }
                enterRoomId = roomId;
                NetSender.LeaveGame();
                return;
            }
            enterRoomId = roomId;
            SceneLoading.LoadScene("game", "game");
        }
        // 游戏中的检查, 如子弹和金币数量
        public static bool CanFire() {
            // The checks run in order and the first failure returns false. Only bankruptcy and a
            // locked weapon show any UI, so running out of arena bullets or gold fails silently.
            if (Arena.inArena && Arena.leftBullet == 0) {
                return false;
            }

            if (Benefit.isBankrupt) {
                Shop.ShowWindow("gift", true);
                BI.Inst.ReportBi((int)BI_TYPE.BI_FAILURE_GIFT_EXPOSE);
                return false;
            }
            //没有金币，不能射击
            if (HandlerPlayerProperty.inst.gold < Game.players.me.curWeapon.costGold) {
                return false;
            }
            var curWeapon = Game.players.me.curWeapon;
            var maxWeapon = Game.players.me.maxWeapon;
            if (curWeapon.weaponId > maxWeapon.weaponId) {
                MessageBox.Inst.Show(SetMaxWeapon, "武器倍率未解锁");
                return false;
            }
            return true;
        }

        static void SetMaxWeapon() {
            // With zero gold, no weapon change is requested.
            if (HandlerPlayerProperty.inst.gold == 0)
                return;
            var maxWeapon = Game.players.me.maxWeapon.weaponId;
            // Steps down from the unlocked maximum until a weapon with a positive cost the gold
            // covers is found; with gold 500 and costs 1000, 800, 400 it settles on the third.
            // Gold below every cost settles on the lowest weapon.
            while (maxWeapon > PlayerInfo.WeaponInfo.minWeaponId) {
                var cost = Config.GetWeaponCost(maxWeapon);
                if (cost > 0 && cost <= HandlerPlayerProperty.inst.gold) {
                    break;
                }
                maxWeapon--;
            }
            NetSender.ChangeMultiple(maxWeapon);
        }
    }
}
