/*
 * Draws a progress bar as a child "Progress" view that fills the height and whose width is the
 * bar's width times the fraction done. Setting CurrentValue or running a layout pass recomputes
 * that width, so the fill tracks both value and size changes.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX progress bar: the share done (CurrentValue between MinValue and MaxValue) fills its width.</summary>
    public partial class ProgressBar : Component
    {
        readonly Component fill = new Component { Name = "Progress" };
        float currentValue;

        public ProgressBar() : this(null)
        {
        }

        public ProgressBar(string preset) : base(preset)
        {
            fill.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            Add(fill);
            RegisterElement("Progress", fill);
        }

        public float MinValue { get; set; }

        public float MaxValue { get; set; } = 100;

        public float CurrentValue
        {
            get => currentValue;
            set
            {
                // Clamping happens only when the value is set, so a later change to MinValue or
                // MaxValue leaves the stored value as it was. Math.Clamp throws if MinValue is
                // above MaxValue.
                currentValue = Math.Clamp(value, MinValue, MaxValue);
                UpdateFill();
            }
        }

        /// <summary>The share done, 0..1.</summary>
        public float Progress => MaxValue > MinValue ? (currentValue - MinValue) / (MaxValue - MinValue) : 0;

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            UpdateFill();
        }

        /// <summary>
        /// Example: width 400, range 0..100, value 25 gives a fraction of 0.25 and a fill 100 wide.
        /// </summary>
        void UpdateFill() => fill.SizeWidth = SizeWidth * Progress;
    }
}
