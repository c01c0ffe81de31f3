// Stand-in for UnityEngine.UI: the components hold what the scripts set (texts, sprites, values)
// and run their events as Unity does (a click invokes onClick, a toggle that turns on turns the
// others of its group off); nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        private Color graphicColor = Color.white;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Text : Graphic
    {
        private Font textFont;
        public string text = "";
        public int fontSize = 14;

        /// <summary>As in Unity, a text has the default font until one is set (a blank one here).</summary>
        public Font font
        {
            get { return textFont ?? (textFont = new Font { name = "Arial" }); }
            set { textFont = value; }
        }

        /// <summary>The height its lines need: a line per line break, 1.2 times the font size each.</summary>
        public float preferredHeight
        {
            // Unity measures with font metrics and wraps to the rect's width; here a long unbroken
            // text stays one line, 16.8 high at size 14.
            get { return (text.Split('\n').Length) * fontSize * 1.2f; }
        }
    }

    public class Image : Graphic
    {
        private Sprite imageSprite;
        /// <summary>
        /// A plain field, so values outside 0 to 1 are kept; Unity's fillAmount clamps to that
        /// range.
        /// </summary>
        public float fillAmount = 1;
        public float alphaHitTestMinimumThreshold;

        public Sprite sprite
        {
            get { return imageSprite; }
            set { imageSprite = value; }
        }

        /// <summary>Sizes the image to its sprite's pixels (a blank sprite is 100 pixels square).</summary>
        public void SetNativeSize()
        {
            if (imageSprite != null)
            {
                rectTransform.sizeDelta = new Vector2(imageSprite.bounds.size.x * 100, imageSprite.bounds.size.y * 100);
            }
        }
    }

    public class RawImage : Graphic
    {
        private Texture rawTexture;

        public Texture texture
        {
            get { return rawTexture; }
            set { rawTexture = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                // Unity also unregisters the toggle from its previous group; here that group keeps
                // the toggle in its list if it was there.
                toggleGroup = value;
                if (on && value != null)
                {
                    value.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return on; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (on == value)
            {
                return;
            }
            if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && !toggleGroup.AnyOtherOn(this))
            {
                return;
            }
            on = value;
            if (value && toggleGroup != null)
            {
                toggleGroup.NotifyToggleOn(this);
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        private readonly System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
            foreach (Toggle other in toggles.ToArray())
            {
                if (other != toggle && other.isOn)
                {
                    bool allow = allowSwitchOff;
                    allowSwitchOff = true;
                    other.isOn = false;
                    allowSwitchOff = allow;
                }
            }
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            return toggles.Exists(t => t != toggle && t.isOn);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float sliderValue;
        /// <summary>
        /// Plain fields, so lowering maxValue below value leaves value unchanged; Unity's minValue
        /// and maxValue setters clamp the current value again.
        /// </summary>
        public float minValue;
        public float maxValue = 1;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float value
        {
            get { return sliderValue; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != sliderValue)
                {
                    sliderValue = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
