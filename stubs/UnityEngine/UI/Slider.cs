using System;

namespace UnityEngine.UI {
    /// <summary>A value from 0 to 1.</summary>
    public class Slider : Selectable {
        float sliderValue;

        public float value {
            get { return sliderValue; }
            // Always clamped to 0..1; Unity's range follows minValue and maxValue.
            set { sliderValue = Math.Clamp(value, 0f, 1f); }
        }
    }
}
