namespace Tizen.TV.Service.CoBA.BPI
{
    public enum MenuTitleType
    {
        TITLE_TEXT,
        TITLE_IMAGE,
    }

    /// <summary>One entry of an element's menu (move, delete, add to home ...).</summary>
    public class MenuItem
    {
        /// <summary>What the entry means to voice control.</summary>
        public enum VoiceMenuType
        {
            Normal,
            ACTION,
            Move,
            DELETE,
            DELETE_ALL,
            ADD_TO_HOME,
            NEGATIVE,
            SYSTEM_FIXED,
            LAUNCH_USB_INFO,
        }

        public string ID { get; set; }

        public MenuTitleType TitleType { get; set; } = MenuTitleType.TITLE_TEXT;

        public string Title { get; set; }

        public string TitleImage { get; set; }

        public bool Enable { get; set; } = true;

        public bool Visible { get; set; } = true;

        public VoiceMenuType VoiceType { get; set; } = VoiceMenuType.Normal;

        /// <summary>How long (ms) the presentation shows loading after the selection; -1 for none.</summary>
        public int SelectLoadingTime { get; set; }

        public virtual void Update()
        {
        }

        public virtual void OnSelected()
        {
        }

        public virtual void OnFocused()
        {
        }

        public virtual void OnUnfocused()
        {
        }
    }
}
