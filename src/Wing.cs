/*
 * Tracks which wings the player holds, when each one expires and which wing is dressed.
 * InitWingsInfo stores the server's expiry map and builds the wing table only when the game
 * config's wing list is already loaded. InitGameConfigWing can run later and rebuilds the table
 * from the stored map. Effect checks compare expiry with Utils.GetTimeStamp(). Dressed ids are
 * reduced modulo 10000, so 13902 becomes 3902.
 */
namespace Fish
{
    using System.Collections.Generic;
    using UnityEngine;

    public class WingInfo
    {
        public int wingId;
        /// <summary>
        /// Zero for configured wings missing from the server map, so InEffect is false whenever the
        /// timestamp is above zero.
        /// </summary>
        public long expireTime;

        public WingInfo(int id, long exp)
        {
            this.wingId = id;
            this.expireTime = exp;
        }
    }
    public class Wing
    {
        /// <summary>
        /// Keyed by wing id and holding one entry per configured wing, not only owned ones.
        /// </summary>
        public Dictionary<int, WingInfo> _wings = new Dictionary<int, WingInfo>();
        
        private int _curWingId;

        public int maxWingId = 3999;

        /// <summary>
        /// Server expiry times by wing id, kept so the table can be rebuilt once config arrives.
        /// </summary>
        private Dictionary<int, long> wingsInfo = new Dictionary<int, long>();

        public static Wing inst = new Wing();

        public void InitWingsInfo(Dictionary<int, long> info)
        {
            this.wingsInfo = info;
            if (GameConfig.inst.wingConfig != null)
            {
                this.InitGameConfigWing();
            }
        }

        public void InitGameConfigWing()
        {
            long expireTime;
            // Clearing lets the table be rebuilt on each call; a wing id listed twice in the
            // config would make Add throw.
            this._wings.Clear();
            for (int i = 0; i < GameConfig.inst.wingConfig.Count; i++)
            {
                int wingId = GameConfig.inst.wingConfig[i];
                // TryGetValue leaves expireTime at its default on a miss, and the explicit 0 makes
                // that default plain.
                if (!this.wingsInfo.TryGetValue(wingId, out expireTime))
                {
                    expireTime = 0L;
                }
                WingInfo wingInfo = new WingInfo(wingId, expireTime);
                this._wings.Add(wingId, wingInfo);
                Debug.Log("_wings.Add(wingId, w):" + wingId);
            }
        }

        /// <summary>
        /// Success sets the dressed id to wingId modulo 10000, so 13903 gives 3903, and broadcasts
        /// it with the user id. Failure resets the id to 0 and broadcasts 0.
        /// </summary>
        public void SetWingDress(MsgWingDress msg)
        {
            if (msg.code == 0)
            {
                this.SetDressedWingId(msg.wingId % 10000);
                EventCenter.Trigger("wing_dress", new object[] { msg.userId, msg.wingId % 10000 });
            }
            else
            {
                this.SetDressedWingId(0);
                EventCenter.Trigger("wing_dress", new object[] { msg.userId, 0 });
            }
        }

        private void SetDressedWingId(int id)
        {
            this._curWingId = id;
        }

        /// <summary>
        /// The setter goes through SetDressedWingId, the same path SetWingDress uses.
        /// </summary>
        public int dressedWingId
        {
            get
            {
                return this._curWingId;
            }
            set
            {
                this.SetDressedWingId(value);
            }
        }

        /// <summary>
        /// Writes through the static inst, not this, and only for game id 28.
        /// </summary>
        public void SetDressWingId(MsgGameData gameData)
        {
            if (gameData.gameId == 28)
            {
                inst.dressedWingId = gameData.gdata.dressWing % 10000;
            }
        }

        public bool InEffect(int wingId)
        {
            if (!this._wings.ContainsKey(wingId))
            {
                return false;
            }
            return (this._wings[wingId].expireTime > Utils.GetTimeStamp());
        }

        /// <summary>
        /// Returns expiry minus now, cast to int: an expiry of 1000 with a timestamp of 400 gives
        /// 600. Expired wings give a negative value, and unknown wings give 0.
        /// </summary>
        public int GetLeftTime(int wingId)
        {
            if (!this._wings.ContainsKey(wingId))
            {
                return 0;
            }
            return (int)(this._wings[wingId].expireTime - Utils.GetTimeStamp());
        }

        public WingInfo GetWing(int wingId)
        {
            if (!this._wings.ContainsKey(wingId))
            {
                return null;
            }
            return this._wings[wingId];
        }

        /// <summary>
        /// prolong and immune both read wing 3901, so they always return the same value.
        /// </summary>
        public bool prolong
        {
            get
            {
                if (!this._wings.ContainsKey(3901))
                {
                    return false;
                }
                return (this._wings[3901].expireTime > Utils.GetTimeStamp());
            }
        }

        public bool immune
        {
            get
            {
                if (!this._wings.ContainsKey(3901))
                {
                    return false;
                }
                return (this._wings[3901].expireTime > Utils.GetTimeStamp());
            }
        }

        public bool speedUp
        {
            get
            {
                if (!this._wings.ContainsKey(3902))
                {
                    return false;
                }
                return (this._wings[3902].expireTime > Utils.GetTimeStamp());
            }
        }

        public bool autoLock
        {
            get
            {
                if (!this._wings.ContainsKey(3903))
                {
                    return false;
                }
                return (this._wings[3903].expireTime > Utils.GetTimeStamp());
            }
        }

        public bool furyUp
        {
            get
            {
                if (!this._wings.ContainsKey(3904))
                {
                    return false;
                }
                return (this._wings[3904].expireTime > Utils.GetTimeStamp());
            }
        }

        /// <summary>
        /// Ids 3901 to 3905, 3907 and any unlisted id keep scale 1; the rest are enlarged, and the
        /// result scales all three axes equally.
        /// </summary>
        public Vector3 GetWingScale(int wingId)
        {
            float scale = 1f;

            switch (wingId)
            {
                case 3901:
                case 3902:
                case 3903:
                case 3904:
                case 3905:
                    scale = 1f;
                    break;
                case 3906:
                    scale = 1.4f;
                    break;
                case 3907:
                    scale = 1f;
                    break;
                case 3908:
                    scale = 1.4f;
                    break;
                case 3909:
                    scale = 1.1f;
                    break;
                case 3910:
                    scale = 1.2f;
                    break;
                case 3911:
                    scale = 1.2f;
                    break;
                case 3912:
                    scale = 1.4f;
                    break;
                case 3913:
                    scale = 1.2f;
                    break;
                case 3914:
                    scale = 1.2f;
                    break;
            }
            return new Vector3(scale, scale, scale);
        }
    }
}
