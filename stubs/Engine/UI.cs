// Stand-in for Unity's UI components (UnityEngine.UI): plain data holders.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite;
        public int fillOrigin;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Slider : MonoBehaviour
    {
        float min, max = 1f, val;
        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }
        /// <summary>
        /// Setting value here raises no change event, unlike Unity's Slider, whose onValueChanged
        /// is invoked.
        /// </summary>
        public float value { get => val; set => val = Mathf.Clamp(value, min, max); }
    }

    public class InputField : MonoBehaviour { public string text = ""; }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }
}
