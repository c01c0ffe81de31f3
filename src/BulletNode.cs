using System;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// A bullet, a child of the layer it flies in. Given a speed (units a second) it flies in its
    /// direction, bouncing off the edges of the table (bounds: half its width and height), or
    /// straight at the fish it is locked on while GameView has that fish. When it ends it can
    /// leave its net (netName of netBundle) where it is.
    /// </summary>
    public class BulletNode : MonoBehaviour
    {
        private const float NET_TIME = 1f;

        public int seatId;
        public int bulletId;
        public int lockFishId;
        public float speed;
        public Vector2 direction;
        public Vector2 bounds;
        public string netBundle;
        public string netName;

        private void Update()
        {
            if (speed <= 0)
            {
                return;
            }
            Vector2 pos = transform.localPosition;
            FishView target = lockFishId > 0 && GameView.inst != null ? GameView.inst.GetFishByFishId(lockFishId) : null;
            if (target != null)
            {
                Vector2 toFish = (Vector2)target.transform.localPosition - pos;
                if (toFish.magnitude > 0)
                {
                    direction = toFish / toFish.magnitude;
                }
            }
            pos += direction * (speed * Time.deltaTime);
            if ((pos.x < -bounds.x && direction.x < 0) || (pos.x > bounds.x && direction.x > 0))
            {
                direction.x = -direction.x;
            }
            if ((pos.y < -bounds.y && direction.y < 0) || (pos.y > bounds.y && direction.y > 0))
            {
                direction.y = -direction.y;
            }
            transform.localPosition = pos;
            // The art points up.
            float angle = (float)(Math.Atan2(direction.y, direction.x) * 180 / Math.PI) - 90;
            transform.localEulerAngles = new Vector3(0, 0, angle);
        }

        /// <summary>Removes the bullet, leaving its net for a moment when showNet and it has one.</summary>
        public void Die(bool showNet)
        {
            if (showNet && !string.IsNullOrEmpty(netName))
            {
                GameObject net = Asset.LoadPrefab(transform.parent, netBundle, netName);
                if (net != null)
                {
                    net.transform.localPosition = transform.localPosition;
                    Destroy(net, NET_TIME);
                }
            }
            Destroy(gameObject);
        }
    }
}
