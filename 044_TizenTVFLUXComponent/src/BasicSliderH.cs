using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX horizontal slider: an integer value between MinValue and MaxValue that Left/Right
    /// (mirrored right to left) move by Step while it has the focus, raising ValueChangedEvent.
    /// The track and indicator looks are preset names (kept).
    /// </summary>
    public partial class BasicSliderH : Component
    {
        int minValue;
        int maxValue = 100;
        int currentValue;

        public BasicSliderH(string preset) : base(preset)
        {
            Focusable = true;
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public string TrackPreset { get; set; }

        public string IndicatorPreset { get; set; }

        public int Step { get; set; } = 1;

        public int MinValue
        {
            get => minValue;
            set
            {
                minValue = value;
                CurrentValue = currentValue;
            }
        }

        public int MaxValue
        {
            get => maxValue;
            set
            {
                maxValue = value;
                CurrentValue = currentValue;
            }
        }

        /// <summary>The value, kept within MinValue..MaxValue; a change raises ValueChangedEvent.</summary>
        public int CurrentValue
        {
            get => currentValue;
            set
            {
                int v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v == currentValue)
                {
                    return;
                }
                currentValue = v;
                ValueChangedEvent?.Invoke(this, new ValueChangedArgs { Value = v });
            }
        }

        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && !Disabled && (key.KeyPressedName == "Left" || key.KeyPressedName == "Right"))
            {
                bool increase = key.KeyPressedName == "Right";
                if (UIDirection == UIDirection.RTL)
                {
                    increase = !increase;
                }
                int next = currentValue + (increase ? Step : -Step);
                if (next < minValue || next > maxValue)
                {
                    return base.OnKey(key);
                }
                CurrentValue = next;
                return true;
            }
            return base.OnKey(key);
        }
    }
}
