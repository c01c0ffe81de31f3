/*
 * Keeps daily check-in state in static fields that every Sign instance shares: whether a check-in
 * is available, how many days are claimed, and the list of per-day reward entries. Game data sets
 * the availability and festival flags. SetSignData rebuilds the 30 entries from a server update
 * and opens the sign-in popup. SetCheckInData then marks the next day claimed and shows the
 * reward. SetSignData must run first, because SetCheckInData indexes the list by the day count.
 */
namespace Fish
{
    using System;
    using System.Collections.Generic;

    public class Sign
    {
        public static Sign inst = new Sign();
        public static int days = 0;
        public static bool canSign = false;
        public static List<SignInItemDate> data = new List<SignInItemDate>();
        public static bool isFromBtn = false;
        public static bool festivalCheckIn = false;
        /// <summary>
        /// Only game ids 9999 and 28 are read; for 9999 a checkIn of 0 sets canSign true, the same
        /// test SetSignData applies to isCheckined.
        /// </summary>
        public void InitGameData(MsgGameData msg)
        {
            if (msg.gameId == 9999)
            {
                canSign = msg.gdata.checkIn == 0;
            }
            else if (msg.gameId == 28)
            {
                festivalCheckIn = msg.gdata.isNewYearCheckInOpen;
            }
        }

        public void SetSignData(MsgSiginUpdate result)
        {
            days = result.days;
            canSign = result.isCheckined == 0;
            // Clearing first keeps the list at exactly 30 entries across repeated updates instead
            // of appending a second month.
            data.Clear();
            // Exactly 30 days are built, so items, count and especial must each hold at least 30
            // entries or the indexing throws.
            for (int i = 0; i < 30; i++)
            {
                int itemId = GetItemId(result.items[i]);
                string itemIcon = GetItemIcon(result.items[i]);
                int count = result.count[i];
                // Items whose id falls in 3901 to 3999 have their count divided by 24 with integer
                // division: item "13901" maps to id 3901, a count of 48 becomes 2 and a count of
                // 30 becomes 1. The currency names map to 103 and never reach this range.
                if ((((result.items[i] != "user:medal") && (result.items[i] != "user:coupon")) && (itemId >= 3901)) && (itemId <= 3999))
                {
                    count /= 24;
                }
                int doubleValue = 0;
                // Bonus multipliers are keyed by one-based day as a string; a missing day leaves
                // doubleValue at 0.
                result.doubles.TryGetValue((i + 1).ToString(), out doubleValue);
                float itemScale = GetItemScale(result.items[i]);
                // Entries before index days are built as already received; with days = 3, entries
                // 0 to 2 are marked and entry 3 is the next to claim.
                data.Add(new SignInItemDate(itemId, itemIcon, count, result.especial[i], doubleValue, days > i, itemScale));
            }
            // The popup is opened only after the list is complete, so it reads all 30 entries.
            Popup.Show("ui_lobby", "sign_in");
        }

        public void SetCheckInData(MsgSigninCheckin msg)
        {
            // Marks the entry at the current day count and then advances the count, so with days =
            // 3 entry 3 is marked and days becomes 4; days must be below data.Count here.
            data[days++].received = true;
            canSign = false;
            GameReward.Inst.ShowReward(msg.items, msg.artifactAddition);
            // The refresh event fires after the entry and canSign are updated, so listeners read
            // the new state.
            EventCenter.Trigger("evt_refresh_signin", Array.Empty<object>());
        }

        /// <summary>
        /// The currency names map to fixed ids. Any other id is parsed as a decimal integer, which
        /// throws on non-numeric text, and values above 10000 have 10000 subtracted, so "13102"
        /// gives 3102 while "10000" stays 10000.
        /// </summary>
        private int GetItemId(string id)
        {
            int itemId = 0;
            switch (id)
            {
                case "user:chip":
                    itemId = 101;
                    break;

                case "user:diamond":
                    itemId = 102;
                    break;

                case "user:medal":
                case "user:coupon":
                    itemId = 103;
                    break;

                default:
                    int numericId = Convert.ToInt32(id);
                    if (numericId > 10000)
                    {
                        itemId = numericId - 10000;
                    }
                    else
                    {
                        itemId = numericId;
                    }
                    break;
            }
            return itemId;
        }

        /// <summary>
        /// Currency items get 0.8 and every other item gets 0.5.
        /// </summary>
        private float GetItemScale(string id)
        {
            switch (id)
            {
                case "user:chip":
                case "user:diamond":
                    return 0.8f;

                case "user:medal":
                case "user:coupon":
                    return 0.8f;
            }
            return 0.5f;
        }

        /// <summary>
        /// Maps known item ids to icon names; unlisted ids and null fall through to the final
        /// return. "13103" and "13135" share one icon, and the four ids from "13111" to "13114"
        /// share another.
        /// </summary>
        private string GetItemIcon(string id)
        {
            if (id != null)
            {
                if (id == "user:chip")
                {
                    return "icon_gold";
                }
                if (id == "user:diamond")
                {
                    return "icon_diamond";
                }
                if ((id == "user:coupon") || (id == "user:medal"))
                {
                    return "icon_medal";
                }
                if (id == "13901")
                {
                    return "icon_wing_01";
                }
                if (id == "13902")
                {
                    return "icon_wing_02";
                }
                if (id == "13903")
                {
                    return "icon_wing_03";
                }
                if (id == "13904")
                {
                    return "icon_wing_04";
                }
                if (id == "13101")
                {
                    return "icon_lock";
                }
                if (id == "13102")
                {
                    return "icon_frozen";
                }
                if (id == "13103")
                {
                    return "icon_summon";
                }
                if (id == "13104")
                {
                    return "icon_fury_none";
                }
                if (id == "13106")
                {
                    return "icon_laser_1";
                }
                if (id == "13107")
                {
                    return "icon_laser_2";
                }
                if (id == "13108")
                {
                    return "icon_laser_3";
                }
                if (id == "13109")
                {
                    return "icon_laser_4";
                }
                if (id == "13110")
                {
                    return "icon_bomb";
                }
                if ((((id == "13111") || (id == "13112")) || (id == "13113")) || (id == "13114"))
                {
                    return "icon_crystal";
                }
                if (id == "13115")
                {
                    return "icon_crystal_raw";
                }
                if (id == "13135")
                {
                    return "icon_summon";
                }
            }
            return "";
        }
    }
}
