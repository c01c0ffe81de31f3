using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Coordinate conversions between screen pixels, UI units (centred on the canvas), the fish
    /// view's world units and percentages of the UI size, and the UI positions of each seat's
    /// parts. Relative seats 1 and 2 sit at the bottom edge (left, right), 3 and 4 at the top
    /// (right, left): the table turned half a turn, so seat r + 2 mirrors seat r through the
    /// centre.
    /// </summary>
    public static class Position
    {
        public static float uiWidth;
        public static float uiHeight;
        public static float halfUIWidth;
        public static float halfUIHeight;

        /// <summary>
        /// Reads the UI size from the scene's canvas, as Adapter does; called once the scene's
        /// canvas exists, before any conversion.
        /// </summary>
        public static void Init()
        {
            Rect rect = Object.FindObjectOfType<Canvas>().GetComponent<RectTransform>().rect;
            uiWidth = rect.width;
            uiHeight = rect.height;
            halfUIWidth = uiWidth * 0.5f;
            halfUIHeight = uiHeight * 0.5f;
        }

        public static Vector2 Screen2UI(Vector2 pt)
        {
            return new Vector2((pt.x / Screen.width - 0.5f) * uiWidth, (pt.y / Screen.height - 0.5f) * uiHeight);
        }

        public static Vector2 UI2Screen(Vector2 pt)
        {
            return new Vector2((pt.x / uiWidth + 0.5f) * Screen.width, (pt.y / uiHeight + 0.5f) * Screen.height);
        }

        /// <summary>
        /// UI units per view unit. Adapter fits the camera to 6.4 units of height on a screen wider
        /// than the 1136x640 design, otherwise to 11.36 units of width; the view's origin is the
        /// UI centre.
        /// </summary>
        private static float ViewScale
        {
            get
            {
                float screenRatio = (float)Screen.height / Screen.width;
                float viewHeight = 640f / 1136f > screenRatio ? 6.4f : screenRatio * 11.36f;
                return uiHeight / viewHeight;
            }
        }

        public static Vector2 View2UI(Vector2 pt)
        {
            return pt * ViewScale;
        }

        public static Vector2 UI2View(Vector2 pt)
        {
            return pt / ViewScale;
        }

        /// <summary>
        /// Positions travel to and from the server as fractions of the UI size, from 0 at the
        /// bottom-left corner to 1 at the top-right, so every client maps them to its own size.
        /// </summary>
        public static Vector2 Value2PercentUI(Vector2 pt)
        {
            return new Vector2(pt.x / uiWidth + 0.5f, pt.y / uiHeight + 0.5f);
        }

        public static Vector2 Percent2ValueUI(float x, float y)
        {
            return new Vector2((x - 0.5f) * uiWidth, (y - 0.5f) * uiHeight);
        }

        /// <summary>
        /// Where a seat is drawn: the game view turns half round for a player in seat 3 or 4, so
        /// the player's own seat always shows at the bottom (seat 3 as 1, 4 as 2, 1 as 3, 2 as 4).
        /// </summary>
        public static int GetRelativeSeat(int seatId)
        {
            return (seatId - 1 + (Game.seatId > 2 ? 2 : 0)) % 4 + 1;
        }

        /// <summary>A point of the game view as the player sees it, turned with the view.</summary>
        public static Vector2 ConvertPtUI(Vector2 pt)
        {
            return Game.seatId > 2 ? -pt : pt;
        }

        /// <summary>
        /// The seat's point on its table edge, a quarter of the UI width from the centre; the
        /// seat's panel stands on it.
        /// </summary>
        public static Vector2 GetSeatPositionUI(int relativeSeat)
        {
            return AtSeat(relativeSeat, 0, 0);
        }

        /// <summary>The centre of the seat's turret, where lock and fury marks sit.</summary>
        public static Vector2 GetBatteryPositionUI(int relativeSeat)
        {
            return AtSeat(relativeSeat, 0, 40);
        }

        /// <summary>The cannon's barrel, where won items land.</summary>
        public static Vector2 GetCannonPositionUI(int relativeSeat)
        {
            return AtSeat(relativeSeat, 0, 60);
        }

        /// <summary>The cannon's muzzle, where shots leave and won coins fly to.</summary>
        public static Vector2 GetFirePositionUI(int relativeSeat)
        {
            return AtSeat(relativeSeat, 0, 80);
        }

        /// <summary>The seat's gold and diamond panel, beside its cannon.</summary>
        public static Vector2 GetPropertyPositionUI(int relativeSeat)
        {
            return AtSeat(relativeSeat, -170, 25);
        }

        /// <summary>The boss score panel that all seats share, at the top centre.</summary>
        public static Vector2 GetBossScorePanelPositionUI()
        {
            return new Vector2(0, halfUIHeight - 100);
        }

        /// <summary>
        /// A point given as an offset from a bottom seat's point; seats 3 and 4 are seats 1 and 2
        /// turned half a turn about the centre.
        /// </summary>
        private static Vector2 AtSeat(int relativeSeat, float dx, float dy)
        {
            float x = ((relativeSeat - 1) % 2 == 0 ? -uiWidth : uiWidth) * 0.25f;
            Vector2 pt = new Vector2(x + dx, dy - halfUIHeight);
            return relativeSeat > 2 ? -pt : pt;
        }
    }
}
