// Stand-in for the Unity engine's UI widgets (UnityEngine.UI), not the engine: only the members the
// shop panel sets.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value, minValue, maxValue = 1;
    }

    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
