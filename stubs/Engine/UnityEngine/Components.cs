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
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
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

        public float speed = 1;

        /// <summary>The parameters as last set.</summary>
        [System.NonSerialized]
        public readonly System.Collections.Generic.Dictionary<string, int> integers = new System.Collections.Generic.Dictionary<string, int>();
        [System.NonSerialized]
        public readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();

        /// <summary>Where in the state the last Play started it (0 to 1 across the state).</summary>
        public float normalizedTime;

        private RuntimeAnimatorController controller;

        /// <summary>The controller; a blank one with no clips unless one was set.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller ?? (controller = new RuntimeAnimatorController()); }
            set { controller = value; }
        }

        public void Play(string stateName)
        {
            state = stateName;
            normalizedTime = 0;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            state = stateName;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }
}
