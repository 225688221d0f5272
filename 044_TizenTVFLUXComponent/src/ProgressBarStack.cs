/*
 * Extends the progress bar with four text boxes for the current and total figures. Each box is
 * added as a child and registered under its own name, so a preset can style it as an element. The
 * four string properties only read and write the boxes' text and do not touch the bar's values.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX progress bar with its figures: the bar (see <see cref="ProgressBar"/>) and the texts
    /// of the current and total values (elements "CurrentValue1", "CurrentValue2", "TotalValue1",
    /// "TotalValue2").
    /// </summary>
    public partial class ProgressBarStack : ProgressBar
    {
        readonly TextBox currentValue1 = new TextBox { Name = "CurrentValue1" };
        readonly TextBox currentValue2 = new TextBox { Name = "CurrentValue2" };
        readonly TextBox totalValue1 = new TextBox { Name = "TotalValue1" };
        readonly TextBox totalValue2 = new TextBox { Name = "TotalValue2" };

        /// <summary>
        /// With no preset given, C_ProgressBarStack_01 is used.
        /// </summary>
        public ProgressBarStack() : this("C_ProgressBarStack_01")
        {
        }

        public ProgressBarStack(string preset) : base(preset)
        {
            // This runs after the base constructor, so the fill is already added and registered
            // before the texts. All four texts get the same point size.
            foreach (var text in new[] { currentValue1, currentValue2, totalValue1, totalValue2 })
            {
                text.PointSize = Constant.T24;
                Add(text);
                // Each box is registered under the name it was created with, so the element names
                // and the field names always agree.
                RegisterElement(text.Name, text);
            }
        }

        public string CurrentValue1Text
        {
            get => currentValue1.Text;
            set => currentValue1.Text = value;
        }

        public string CurrentValue2Text
        {
            get => currentValue2.Text;
            set => currentValue2.Text = value;
        }

        public string TotalValue1Text
        {
            get => totalValue1.Text;
            set => totalValue1.Text = value;
        }

        public string TotalValue2Text
        {
            get => totalValue2.Text;
            set => totalValue2.Text = value;
        }
    }
}
