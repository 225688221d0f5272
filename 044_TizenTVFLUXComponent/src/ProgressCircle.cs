/*
 * A progress circle component: CurrentValue is kept between MinValue and MaxValue, and a text box
 * registered as element "CurrentValue" is centred over the whole circle. Setting CurrentValue does
 * not change the shown text; CurrentValueText is set on its own.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX progress circle: CurrentValue between MinValue and MaxValue, its number shown by the
    /// "CurrentValue" text element in the middle (CurrentValueText).</summary>
    public partial class ProgressCircle : Component
    {
        readonly TextBox currentValueText = new TextBox { Name = "CurrentValue" };
        float currentValue;

        public ProgressCircle() : this(null)
        {
        }

        public ProgressCircle(string preset) : base(preset)
        {
            currentValueText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            currentValueText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            currentValueText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            currentValueText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            Add(currentValueText);
            RegisterElement("CurrentValue", currentValueText);
        }

        public float MinValue { get; set; }

        public float MaxValue { get; set; } = 100;

        public float CurrentValue
        {
            get => currentValue;
            // Clamps against the bounds as they are when set, so changing MinValue or MaxValue
            // later does not re-clamp the stored value. With the defaults 0..100, setting 150
            // stores 100. Math.Clamp throws if MinValue is greater than MaxValue.
            set => currentValue = Math.Clamp(value, MinValue, MaxValue);
        }

        /// <summary>The text in the middle of the circle.</summary>
        public string CurrentValueText
        {
            get => currentValueText.Text;
            set => currentValueText.Text = value;
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            // The text is sized after the base layout so that it covers the circle's final size
            // and its centred alignment lands in the middle.
            currentValueText.Size = Size;
        }
    }
}
