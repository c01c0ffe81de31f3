// Stand-in for Unity's rendering and animation components: they hold what the scripts set and
// read; nothing is drawn or animated.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last asked to play.</summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }
}
