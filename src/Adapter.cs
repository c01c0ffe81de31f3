/*
 * Fits one object to the screen at start, also in the editor. Start computes the design and screen
 * height-to-width ratios and runs five steps in order, and each step acts only if the object has
 * that step's component. The sprite, plane and collider steps size themselves from the main
 * camera's orthographic size. Later steps overwrite any localScale set by earlier ones.
 */
using Spine.Unity;
using UnityEngine;

namespace Fish
{
    [ExecuteInEditMode]
    public class Adapter : MonoBehaviour
    {
        private float designRatio;
        private float screenRatio;

        // Start is called before the first frame update
        private void Start()
        {
            designRatio = 640f / 1136f;
            screenRatio = (float)Screen.height / (float)Screen.width;

            ScaleCamera();
            FitSpriteRenderer();
            MoveRectTransform();
            StretchPlane();
            StretchBox2d();
        }

        /// <summary>
        /// 对Camera进行缩放处理 //将orthographic的值诚意设备宽高比与设计比值
        /// 分辨率 1136*640 2208x1242
        /// </summary>
        private void ScaleCamera()
        {
            Camera cam = GetComponent<Camera>();
            if (cam != null)
            {
                // A screen wider than the design keeps 6.4 world units of height; otherwise the
                // width is held at 11.36 units. For example, a 4:3 screen gives screenRatio 0.75
                // and size 0.75*1136/200 = 4.26, so the view is 8.52 high and 8.52/0.75 = 11.36
                // wide.
                if (designRatio > screenRatio)
                {
                    cam.orthographicSize = 3.2f;
                }
                else
                {
                    cam.orthographicSize = screenRatio * 1136 / 200;
                }
            }
        }

        /// <summary>
        /// 对Sprite进行缩放处理
        /// </summary>
        private void FitSpriteRenderer()
        {
            SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();
            if (spRenderer != null)
            {
                float spWidth = spRenderer.sprite.bounds.size.x;
                float spHeight = spRenderer.sprite.bounds.size.y;
                float screenHeight = Camera.main.orthographicSize * 2;
                float screenWidth = screenHeight / screenRatio;
                // The scale is non-uniform so that the sprite's bounds exactly cover the view: at
                // size 3.2 on a design-ratio screen, a 10x5 sprite gets scale (1.136, 1.28).
                transform.localScale = new Vector2(screenWidth / spWidth, screenHeight / spHeight);
            }
        }

        /// <summary>
        /// 对窗口大小改变（改canvas大小）方位进行调整
        /// 脚本添加在图片上还是要添加一个Rect Transform组件，调整轴心点为（0,0）----->（左，下）
        /// </summary>
        private void MoveRectTransform()
        {
            RectTransform rtTransform = GetComponent<RectTransform>();
            if (rtTransform != null)
            {
                Canvas canvas = FindObjectOfType<Canvas>();
                float screenWidth = canvas.GetComponent<RectTransform>().rect.width;
                float screenHeight = canvas.GetComponent<RectTransform>().rect.height;
                // Moves half the canvas size down and left, e.g. (-568, -320) for a 1136x640
                // canvas.
                rtTransform.localPosition = new Vector2(-screenWidth * 0.5f, -screenHeight * 0.5f);
            }
        }

        /// <summary>
        /// 针对3D Plance的位置进行拉伸
        /// </summary>
        private void StretchPlane()
        {
            if (GetComponent<MeshFilter>() != null && Camera.main != null)
            {
                float screenHeight = Camera.main.orthographicSize * 2;
                float screenWidth = screenHeight / screenRatio;
                // Unity's built-in plane is 10 by 10 units and lies in XZ, so the view height goes
                // into the z scale.
                transform.localScale = new Vector3(screenWidth / 10f, 1, screenHeight / 10f);
            }
        }

        /// <summary>
        /// 针对box collider 2D拉伸使触摸范围也拉伸
        /// </summary>
        private void StretchBox2d()
        {
            if (GetComponent<BoxCollider2D>() != null)
            {
                float screenHeight = Camera.main.orthographicSize * 2;
                float screenWidth = screenHeight / screenRatio;
                // This divides the view size by the 11.36 by 6.4 design size.
                transform.localScale = new Vector3(screenWidth / 11.36f, screenHeight / 6.4f, 1);
            }
        }
    }
}
