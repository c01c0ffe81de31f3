/*
 * Builds a bag window with one BagItem row per slot in Bag.itemArr, shows the selected item's
 * name, icon and description, and maps the item's action strings onto up to two buttons. Selection
 * travels through the "click_bag_item" event: InitScrollView triggers it and ClickBagItem handles
 * it. ClickBagItem stores the item id, count and action strings that OnBtnLeft and OnBtnRight
 * later hand to OnBtnClick. Listeners are added in OnEnable and removed in OnDisable. The
 * bag-change and item-list events destroy every row and rebuild the list, keeping the earlier
 * selection if that item still exists.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UserBag : WindowBase
    {
        public ScrollRect scrollRect;
        public TextMeshProUGUI _itemName;
        public Image _itemIcon;
        public TextMeshProUGUI _itemDes;
        public Button _btnLeft, _btnRight;
        public Text _labBtnLeft;
        public Text _labBtnRight;

        /// <summary>
        /// Id of the selected item, with 0 meaning nothing selected yet; InitScrollView reads it on
        /// rebuild to restore the selection.
        /// </summary>
        private int _curSelectItemId = 0;
        /// <summary>
        /// Item count captured when the item was selected; the resolve and combo actions check it
        /// against 10.
        /// </summary>
        private int _curSelectItemNum = 0;
        
        /// <summary>
        /// Keeps the spawned rows so OnBagItemChange can destroy them before a rebuild.
        /// </summary>
        public List<BagItem> itemList = new List<BagItem>();

        void Start()
        {
            InitScrollView();
        }

        /// <summary>
        /// Action strings taken from the selected item's first and second entries, passed to
        /// OnBtnClick by the left and right buttons.
        /// </summary>
        private string _action1;
        private string _action2;

        void InitScrollView()
        {
            // Clearing only drops the references; OnBagItemChange destroys the row objects first,
            // and on the first run from Start the list is already empty.
            itemList.Clear();
            for (int i = 0; i < Bag.itemArr.Count; i++)
            {
                // A row is spawned for every slot, including null slots, so the row count always
                // equals Bag.itemArr.Count; null slots simply get no data.
                var bagItem = Asset.LoadPrefab<BagItem>(scrollRect.content.transform, "ui_bag", "bag_item");
                itemList.Add(bagItem);
                if (Bag.itemArr[i] != null)
                {
                    bagItem.SetItemData(Bag.itemArr[i]);
                }
            }

            //优先选择用户上次选中的item;如果item不存在，取第一个
            int tmpSelectId = 0;
            // An empty bag sends id 0, which ClickBagItem discards if Bag has no info for it.
            if (Bag.itemArr.Count == 0)
            {
                tmpSelectId = 0;
            }else
            {
                // Keeps the previous selection only if that item is still in the bag. Otherwise it
                // falls back to the first item, past empty slots.
                tmpSelectId = _curSelectItemId != 0 && Bag.inst.GetItemInfoById(_curSelectItemId) != null ?
                    _curSelectItemId : Bag.itemArr.Find(info => info != null)?.itemId ?? 0;
            }
            // Unity runs OnEnable before Start, so the listener is already registered and this
            // trigger reaches ClickBagItem.
            EventCenter.Trigger("click_bag_item", tmpSelectId);
                
        }


        private void OnEnable()
        {
            EventCenter.Listen("click_bag_item", ClickBagItem);
            EventCenter.Listen("bag_item_buy", OnBagItemBuy);
            EventCenter.Listen("bag_item_change", OnBagItemChange);
            // A received item list is handled the same as a bag change: a full rebuild.
            EventCenter.Listen("item_list_recive", OnBagItemChange);
        }

        private void OnDisable()
        {
            // Each Ignore passes the same delegate that was given to Listen in OnEnable, so the
            // handlers stop firing while the window is inactive.
            EventCenter.Ignore("click_bag_item", ClickBagItem);
            EventCenter.Ignore("bag_item_buy", OnBagItemBuy);
            EventCenter.Ignore("bag_item_change", OnBagItemChange);
            EventCenter.Ignore("item_list_recive", OnBagItemChange);

        }

        private void ClickBagItem(params object[] arr)
        {
            // The first event argument must be a boxed int; any other type makes this unboxing
            // throw InvalidCastException.
            int itemId = (int) arr[0];
            BagItemInfo info = Bag.inst.GetItemInfoById(itemId);
            if (info == null)
            {
                return;
            }
            _curSelectItemId = itemId;
            _curSelectItemNum = info.count;
            Config.Item item = Config.GetItem(itemId);
            // A non-empty special text replaces the configured description and also skips the
            // expiry suffix.
            if (info.special != "")
            {
                _itemDes.text = info.special;
            }else
            {
                string expireStr = "";
                if (info.expires != 0)
                {
                    // expires is compared in seconds against server time; for example, 7200
                    // seconds left gives "2小时" followed by the auto-destroy suffix.
                    expireStr = GetOverDueTime(info.expires) + "后自动销毁";
                }
                _itemDes.text = Config.Str(item.itemDesc) + expireStr;
            }

            //狂暴不显示III
            if (itemId == ItemID.ITEM_MULTI)
            {
                if (Me.vipLevel < 5)
                {
                    _itemName.text = Wing.inst.furyUp ? "狂暴II" : "狂暴I";
                    _itemIcon.sprite = Asset.LoadSprite("atlas_icon", Wing.inst.furyUp ? "icon_fury2" : "icon_fury1");
                    _itemDes.text = Config.Str(Wing.inst.furyUp ? "string_kuangbao2miaoshu" : "string_kuangbao1miaoshu");

                }
                else
                {
                    _itemName.text = Wing.inst.furyUp ? "狂暴III" : "狂暴II";
                    _itemIcon.sprite = Asset.LoadSprite("atlas_icon", Wing.inst.furyUp ? "icon_fury3" : "icon_fury2");
                    _itemDes.text = Config.Str(Wing.inst.furyUp ? "string_kuangbao3miaoshu" : "string_kuangbao2miaoshu");

                }
            }
            else
            {
                _itemName.text = Config.Str(item.itemName);
                _itemIcon.sprite = Asset.LoadSprite("atlas_icon", item.icon);
            }

            //显示按钮
            if (info.actions.Count < 1)
            {
                // With no actions both buttons are hidden.
                _btnLeft.gameObject.SetActive(false);
                _btnRight.gameObject.SetActive(false);
            }
            else if (info.actions.Count < 2)
            {
                _action1 = info.actions[0];
                _btnLeft.gameObject.SetActive(true);
                _btnRight.gameObject.SetActive(false);
                //设置单个居中
                _btnLeft.transform.localPosition = new Vector3(0, -117, 0);
                //设置文字
                SetButtonText(_btnLeft, _labBtnLeft, info.actions[0]);
            }
            else if (info.actions.Count < 3)
            {
                _action1 = info.actions[0];
                _action2 = info.actions[1];
                _btnLeft.gameObject.SetActive(true);
                _btnRight.gameObject.SetActive(true);
                // Two buttons sit symmetrically at x = -90 and x = 90 on the same row that a
                // single centred button uses.
                _btnLeft.transform.localPosition = new Vector3(-90, -117, 0);
                _btnRight.transform.localPosition = new Vector3(90, -117, 0);
                //设置文字
                SetButtonText(_btnLeft, _labBtnLeft, info.actions[0]);
                SetButtonText(_btnRight, _labBtnRight, info.actions[1]);
            }
        }

        string GetOverDueTime(int expires)
        {
            // Server time is divided by 1000, so it is in milliseconds while expires is in
            // seconds; the difference is the number of seconds left.
            int overdue = (int) (expires - Utils.GetServerNowTime() / 1000);
            if (overdue <= 0)
            {
                return "";
            }
            string overDueTime = "";
            
            // The division is done in integers before the result becomes a double, so Round never
            // changes it. For example, 129600 seconds (1.5 days) gives 1 and "1天", 7200 falls
            // through to "2小时", and 59 falls all the way to "59秒".
            double dayCount = overdue / (24 * 60 * 60);
            overDueTime = System.Math.Round(dayCount) + "天";
            if (System.Math.Round(dayCount) < 1)
            {
                double hourCount = overdue / 3600;
                overDueTime = System.Math.Round(hourCount) + "小时";
                if (System.Math.Round(hourCount) < 1)
                {
                    double minCount = overdue / 60;
                    overDueTime = System.Math.Round(minCount) + "分钟";
                    if (System.Math.Round(minCount) < 1)
                    {
                        overDueTime = overdue + "秒";
                    }
                }
            }

            
            return overDueTime;
        }

        void SetButtonText(Button btn,Text text,string action)
        {
            // An action with no case leaves the button's sprite, font and label unchanged. Buy,
            // sell, resolve and every "use" action get the yellow style, while give and the three
            // combine actions get green.
            switch (action)
            {
                case "buy":
                    btn.image.sprite = Asset.LoadSprite("atlas_common",
                        "common_btn_yellow");
                    text.font = Asset.LoadFnt("fnt_btn_yellow");
                    text.text = "购买";
                    break;
                case "sell":
                    btn.image.sprite = Asset.LoadSprite("atlas_common",
                        "common_btn_yellow");
                    text.font = Asset.LoadFnt("fnt_btn_yellow");
                    text.text = "出售";
                    break;
                case "give":
                    btn.image.sprite = Asset.LoadSprite("atlas_common", 
                        "common_btn_green");
                    text.font = Asset.LoadFnt("fnt_btn_green");
                    text.text = "赠送";
                    break;
                case "resolve":
                    btn.image.sprite = Asset.LoadSprite("atlas_common",
                        "common_btn_yellow");
                    text.font = Asset.LoadFnt("fnt_btn_yellow");
                    text.text = "分解";
                    break;
                case "shenqisuipian":
                case "wishweelsuipian":
                case "combo":
                    btn.image.sprite = Asset.LoadSprite("atlas_common",
                        "common_btn_green");
                    text.font = Asset.LoadFnt("fnt_btn_green");
                    text.text = "合成";
                    break;
                case "weekly_champion":
                case "small_gold_hammer":
                case "small_firecracker":
                case "big_firecracker":
                case "jingpinzongzi":
                case "putongzongzi":
                case "longtoupao":
                case "lueduozhe":
                case "putongbaoxiang":
                case "chaojibaoxiang":
                case "shop_reset_card":
                case "yuquan":
                case "egg":
                case "donghuangzhong":
                case "zhaohunjing":
                case "cangbaotu":
                case "huanqiubaoxiang":
                case "taotie":
                case "longwang":
                case "dianfengzhanshen":
                case "jiguangbaoxiang1":
                case "jiguangbaoxiang2":
                case "jiguangbaoxiang3":
                case "jiguangbaoxiang4":
                case "shengyanchibanglihe":
                case "shouhuzhe":
                case "jijiazhixin":
                case "wishweel":
                case "dahuangfeng":
                case "nengliangzhixin":
                case "torpedo":
                case "zhandouleiting":
                case "zhandouzhiyi":
                case "lianjinlu":
                case "jubaopen":
                case "fantianyin":
                case "xiaolingshi":
                case "dalingshi":
                case "ruishouyingchun":
                case "phone_card":
                case "caishen":
                case "haidaobaozang":
                case "hongtaoqishi":
                case "rongyaozhiguanglihe":
                case "yushenhuanyilihe":
                case "guangsuchuansuolihe":
                case "bainiaochaofenglihe":
                case "hanbinghuanyulihe":
                case "shengdanmao":
                case "xueqiu":
                case "labazhou":
                    btn.image.sprite = Asset.LoadSprite("atlas_common",
                        "common_btn_yellow");
                    text.font = Asset.LoadFnt("fnt_btn_yellow");
                    text.text = "使用";
                    break;
            }
        }

        public void OnBtnLeft()
        {
            // Delegates to OnBtnClick with the action stored for the left slot.
            OnBtnClick(_action1);
        }

        public void OnBtnRight()
        {
            OnBtnClick(_action2);
        }

        void OnBtnClick(string action)
        {
            // info and item are looked up for every action, but only the buy branch reads them,
            // and it dereferences both.
            BagItemInfo info = Bag.inst.GetItemInfoById(_curSelectItemId);
            Config.Item item = Config.GetItem(_curSelectItemId);
            switch (action)
            {
                case "buy":
                    // The VIP gates are checked in order, and each one that fails ends the switch
                    // with only a message, so the quantity cap is checked only after all gates
                    // pass.
                    if (_curSelectItemId == ItemID.ITEM_BOMB1 && Me.vipLevel < 2)
                    {
                        MessageBox.Inst.Show("需要VIP2才能购买核弹技能哦！");
                        break;
                    }
                    if (_curSelectItemId == ItemID.ITEM_BOMB2 && Me.vipLevel < 5)
                    {
                        MessageBox.Inst.Show("需要VIP5才能购买超级核弹技能哦！");
                        break;
                    }
                    if (_curSelectItemId == ItemID.ITEM_MULTI && Me.vipLevel < 3)
                    {
                        MessageBox.Inst.Show("需要VIP3才能购买狂暴技能哦！");
                        break;
                    }

                    if (_curSelectItemId == 3135 && Me.vipLevel < 4)
                    {
                        MessageBox.Inst.Show("需要VIP4才能购买公会号角哦~");
                        break;
                    }

                    // Buying is refused once the held count equals or exceeds the configured
                    // maximum.
                    if (item.maxNumber <= info.count)
                    {
                        MessageBox.Inst.Show("道具数量已达上限");
                        break;
                    }

                    var buyItem = Asset.LoadPrefab<BagBuyItem>(UI.canvas,
                        "ui_bag", "bag_buy");
                    buyItem.SetData(_curSelectItemId);
                    break;
                case "sell":
                    var sellItem = Asset.LoadPrefab<BagSellItem>(UI.canvas,
                        "ui_bag", "bag_sell");
                    sellItem.SetData(_curSelectItemId);
                    break;
                case "resolve":
                    // The crystal colour is picked by the id's offset from CRYSTAL1, so for
                    // example CRYSTAL1 + 2 picks "黄"; the indexing needs the id to lie within
                    // CRYSTAL1 to CRYSTAL1 + 3.
                    string[] crystalArr = new string[] {"紫", "蓝", "黄", "红"};

                    //分解只能分解10个
                    if (_curSelectItemNum < 10)
                    {
                        MessageBox.Inst.Show("您的" + crystalArr[_curSelectItemId - ItemID.CRYSTAL1] + "水晶不足10个，" +
                                             "击杀奖金鱼和BOSS可以掉落哦！");
                        break;
                    }
                    // ResolveCrystal is handed to the message box as the first argument and reads
                    // _curSelectItemId only when it runs.
                    MessageBox.Inst.Show(ResolveCrystal, null, "是否分解10个" + crystalArr[_curSelectItemId - ItemID.CRYSTAL1] + "晶石");
                    break;
                case "torpedo":
                    // The tab is set before the "activity" group is synced. The popup opens only
                    // if the sync reports success, and the window closes right away without
                    // waiting for it.
                    Activity.inst.showTab = "狩猎大白鲨";
                    Res.SyncGroups(p =>
                    {
                    }, success =>
                    {
                        if (success)
                            Popup.Show("ui_activity", "activity");
                    }, "activity");
                    CloseWindow();
                    break;
                case "combo":
                    if (_curSelectItemNum < 10)
                    {
                        MessageBox.Inst.Show("您的核弹不足10个！");
                        break;
                    }
                    // The combo request is passed to the message box as a callback, after the same
                    // 10-item count check that resolve uses.
                    MessageBox.Inst.Show(NetSender.ComboNbomb, null,
                        "是否使用10个核弹合成1个超级核弹！");
                    break;
                case "longtoupao":
                case "lueduozhe":
                case "taotie":
                case "longwang":
                case "dianfengzhanshen":
                case "shouhuzhe":
                case "dahuangfeng":
                case "zhandouleiting":
                case "ruishouyingchun":
                case "caishen":
                case "hongtaoqishi":
                    // Weapon actions send the server id mapped from the item id and leave the
                    // window open.
                    NetSender.WeaponUseFromBag(Config.GetServeId(_curSelectItemId));
                    break;
                case "egg":
                    // Unlike the torpedo branch, this closes first and opens the activity popup
                    // whatever the sync result.
                    CloseWindow();
                    Activity.inst.showTab = "鸿运当头";
                    Res.SyncGroups(p =>
                    {
                    }, success =>
                    {
                        Popup.Show("ui_activity", "activity");
                    }, "activity");
                    break;
                case "lianjinlu":
                case "jubaopen":
                case "fantianyin":
                    // The action string itself is stored so the artifact view opens on the
                    // matching artifact.
                    Artifact.initArtifact = action;
                    Middle.Show("ui_artifact", "main");
                    CloseWindow();
                    break;
                case "jiguangbaoxiang1":
                case "jiguangbaoxiang2":
                case "jiguangbaoxiang3":
                case "jiguangbaoxiang4":
                    // Both the action string and the item id are sent for laser boxes.
                    NetSender.BagUseLaserBox(action, _curSelectItemId);
                    break;
                case "jijiazhixin":
                    NetSender.BatteryUpgrade(_curSelectItemId, 109);
                    break;
                case "phone_card":
                    // Phone cards open a separate panel on the canvas that receives the item id.
                    var cardUsePanel = Asset.LoadPrefab<BagUseCard>(UI.canvas,
                        "ui_bag", "bag_card_use");
                    cardUsePanel.SetData(_curSelectItemId);
                    break;
                case "haidaobaozang":
                    // When SyncGroups returns 0, the corsair view is loaded directly and this
                    // window's object is destroyed; any other return value only shows a message.
                    if (Res.SyncGroups(p => { }, success => { }, "ui_activity_corsair") == 0)
                    {
                        Asset.LoadPrefab(UI.view, "ui_activity_corsair", "main");
                        Destroy(gameObject);
                    }
                    else
                    {
                        MessageBox.Inst.Show(Config.Str("string_haidaoxiazaitishi"));
                    }

                    break;
                case "rongyaozhiguanglihe":
                case "yushenhuanyilihe":
                case "guangsuchuansuolihe":
                case "bainiaochaofenglihe":
                case "hanbinghuanyulihe":
                case "zhandouzhiyi":
                    // The server id is the item id plus 10000, the same offset that ResolveCrystal
                    // uses.
                    NetSender.SendUseWingBox(_curSelectItemId + 10000);
                    break;
                case "shengdanmao":
                case "xueqiu":
                case "labazhou":
                    // Themed items open the activity popup on the exchange tab without syncing
                    // resources first, then close the window.
                    Activity.inst.showTab = "theme_exchange";
                    Popup.Show("ui_activity", "activity");
                    CloseWindow();
                    break;
            }
        }

        private void OnBagItemBuy(params object[] arr)
        {
            // Code 0 is success; any code outside 0 to 7 leaves the text empty, and the message
            // box is still shown.
            int errorId = (int) arr[0];
            string text = "";
            switch (errorId)
            {
                case 0:
                    text = "购买成功!";
                    break;
                case 1:
                    text = "钻石不够";
                    break;
                case 2:
                    text = "提升vip等级之后才能购买";
                    break;
                case 3:
                    text = "道具不存在";
                    break;
                case 4:
                    text = "非卖品";
                    break;
                case 5:
                    text = "活动已过期";
                    break;
                case 6:
                    text = "对不起，每天限购3个哦";
                    break;
                case 7:
                    text = "只有加入了公会，才能购买公会号角哦~";
                    break;
                default:
                    break;
            }
            
            MessageBox.Inst.Show(text);
        }

        private void OnBagItemChange(params object[] arr)
        {
            // Rows are destroyed here because InitScrollView only clears the list and then spawns
            // a fresh row for every slot.
            foreach (var item in itemList)
            {
                Destroy(item.gameObject);
            }
            InitScrollView();
        }

        private void ResolveCrystal()
        {
            // Runs as the confirm callback from the resolve branch and sends the selected id
            // offset by 10000.
            NetSender.RequestResolve(_curSelectItemId + 10000);
        }
        
    }
}
