namespace Tizen.TV.FLUX.Component
{
    public partial class Pagination
    {
        /// <summary>How many steps (dots) there are: the page count.</summary>
        public int TotalStep
        {
            get => PageCount;
            set => PageCount = value;
        }

        /// <summary>The step shown: the selected page.</summary>
        public int CurrentStep
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        /// <summary>Whether moving past the last step goes back to the first (kept).</summary>
        public bool EnableLooping { get; set; }
    }
}
