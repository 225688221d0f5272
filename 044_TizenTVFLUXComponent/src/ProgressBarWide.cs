namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A wide FLUX progress bar: the bar with two texts under it, the current value's at its start
    /// (element "CurrentValueText") and the total's at its end (element "TotalValueText").
    /// </summary>
    public partial class ProgressBarWide : ProgressBar
    {
        readonly TextBox currentValueText = new TextBox { Name = "CurrentValueText", UnitSize = new UnitSize(24, 4) };
        readonly TextBox totalValueText = new TextBox { Name = "TotalValueText", UnitSize = new UnitSize(24, 4) };

        public ProgressBarWide() : this(null)
        {
        }

        public ProgressBarWide(string preset) : base(preset)
        {
            totalValueText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.End;
            Add(currentValueText);
            Add(totalValueText);
            RegisterElement("CurrentValueText", currentValueText);
            RegisterElement("TotalValueText", totalValueText);
        }

        public string CurrentValueText
        {
            get => currentValueText.Text;
            set => currentValueText.Text = value;
        }

        public string TotalValueText
        {
            get => totalValueText.Text;
            set => totalValueText.Text = value;
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            PlaceChild(currentValueText, 0, SizeHeight);
            PlaceChild(totalValueText, SizeWidth - totalValueText.SizeWidth, SizeHeight);
        }
    }
}
