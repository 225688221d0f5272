/*
 * Keeps the range and value of a tile's progress bar in fields and passes each one on to the
 * "ProgressBar" element when the preset has one. Reads come from that element when it exists and
 * from the fields otherwise, so the values are kept while the preset has no bar.
 */
namespace Tizen.TV.FLUX.Component
{
    public partial class TextTileBase
    {
        /// <summary>The range and value of the tile's progress bar ("ProgressBar"); kept while the preset has none.</summary>
        public float ProgressBarMinValue
        {
            get => (GetElement("ProgressBar") as ProgressBar)?.MinValue ?? progressBarMinValue;
            set
            {
                progressBarMinValue = value;
                if (GetElement("ProgressBar") is ProgressBar bar)
                {
                    bar.MinValue = value;
                }
            }
        }

        public float ProgressBarMaxValue
        {
            get => (GetElement("ProgressBar") as ProgressBar)?.MaxValue ?? progressBarMaxValue;
            set
            {
                progressBarMaxValue = value;
                if (GetElement("ProgressBar") is ProgressBar bar)
                {
                    bar.MaxValue = value;
                }
            }
        }

        public float ProgressBarCurrentValue
        {
            // When the bar exists, the value read back is the bar's clamped value, not the one
            // stored in the field.
            get => (GetElement("ProgressBar") as ProgressBar)?.CurrentValue ?? progressBarCurrentValue;
            set
            {
                progressBarCurrentValue = value;
                if (GetElement("ProgressBar") is ProgressBar bar)
                {
                    // The bar clamps against its current range, so set the minimum and maximum
                    // before the value.
                    bar.CurrentValue = value;
                }
            }
        }

        float progressBarMinValue;
        /// <summary>
        /// Starts at 100, the same default maximum ProgressBar has.
        /// </summary>
        float progressBarMaxValue = 100;
        float progressBarCurrentValue;
    }
}
