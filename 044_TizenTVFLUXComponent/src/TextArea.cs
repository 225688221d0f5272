namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX text area (<see cref="TextAreaBasicPreset"/> presets): a long text, cut off or scrolling.</summary>
    public partial class TextArea : Component
    {
        public enum ScrollTypes
        {
            Line,
            Page,

            SINGLE_STEP = Line,
            // Names the account app (100 and its modules) uses.
            ScrollViewType = Page,
            // names the art UI (067) uses
            Default,
            None,
            ToOneWay,
        }

        public TextArea(string preset) : base(preset)
        {
        }

        TextAreaBasicPreset AreaPreset => preset as TextAreaBasicPreset;

        public string Text
        {
            get => AreaPreset?.Text;
            set
            {
                if (AreaPreset != null)
                {
                    AreaPreset.Text = value;
                }
            }
        }

        public ScrollTypes ScrollType
        {
            get => AreaPreset?.ScrollType ?? ScrollTypes.Line;
            set
            {
                if (AreaPreset != null)
                {
                    AreaPreset.ScrollType = value;
                }
            }
        }

        public void ScrollText(string direction) => AreaPreset?.ScrollText(direction);
    }
}
