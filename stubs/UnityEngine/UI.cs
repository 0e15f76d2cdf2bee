// Stand-in for Unity UI: images, buttons, sliders and toggles. The host calls the handlers that
// the scene wires to them.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public Image image;
        public bool interactable = true;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    /// <summary>
    /// The value is clamped to its range; a real change calls onValueChanged, as Unity's does.
    /// </summary>
    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        public Action<float> onValueChanged;
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged?.Invoke(current);
                }
            }
        }
    }
}
