using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
#if ARTAPP_OWN_COPY // a second copy of OptionAction: it is built from Type.cs, whose members the callers use
    /// <summary>
    /// Option button action type
    /// </summary>
    public enum OptionAction
    {
        None,
        MyPageBack,
        AiCategoryCallback,
        AiBgmRecommendation,
        FavoriteSelect,
        SortBy,
        Info,
        Subscription,
        Slideshow,
        AiRecommendation,
        ModeSettings,
        BgmSlideshow,
        MobileExperience
    }
#endif

    /// <summary>
    /// Option button
    /// </summary>
    public class OptionButton
    {
        /// <summary>
        /// option button focus gained handler
        /// </summary>
        /// <param name="obj">component</param>
        /// <param name="button">optionbutton</param>
        /// <param name="index">index</param>
        public delegate void OptionButtonFocusGainedHandler(Component obj, OptionButton button, int index);

        /// <summary>
        /// option button focus lost handler
        /// </summary>
        /// <param name="obj">component</param>
        /// <param name="button">optionbutton</param>
        /// <param name="index">index</param>
        public delegate void OptionButtonFocusLostHandler(Component obj, OptionButton button, int index);

        /// <summary>
        ///option button select handler
        /// </summary>
        /// <param name="obj">component</param>
        /// <param name="button">optionbutton</param>
        /// <param name="index">index</param>
        public delegate void OptionButtonSelectHandler(Component obj, OptionButton button, int index);

        /// <summary>
        /// display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// icon path
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// Option action
        /// </summary>
        public OptionAction Action { get; set; }

        /// <summary>
        /// kpi name
        /// </summary>
        public string KPIName { get; set; }

        /// <summary>
        /// extra data
        /// </summary>
        public object ExtraData { get; set; }

        /// <summary>
        /// focus status
        /// </summary>
        public bool IsFocus { get; set; } = false;

        /// <summary>
        /// select status
        /// </summary>
        public bool IsSelected { get; set; } = false;

        /// <summary>
        /// disabled status
        /// </summary>
        public bool Disabled { get; set; } = false;

        /// <summary>
        /// When empty, read-out uses DisplayName plus a fixed suffix instead.
        /// </summary>
        public string TtsText { get; set; }

        /// <summary>
        /// Called on Return with the component, this object and its index; may be null.
        /// </summary>
        public OptionButtonSelectHandler SelectHandler { get; set; }

        public OptionButtonFocusGainedHandler FocusGainedHandler { get; set; }

        public OptionButtonFocusLostHandler FocusLostHandler { get; set; }

        /// <summary>
        /// When true, read-out plays every time this button gains focus.
        /// </summary>
        public bool AutoPlayTTS { get; set; } = true;

        /// <summary>
        /// option button
        /// </summary>
        /// <param name="selectHandler">select handler</param>
        public OptionButton(OptionButtonSelectHandler selectHandler = null, OptionButtonFocusGainedHandler focusGainedHandler = null, OptionButtonFocusLostHandler focusLostHandler = null)
        {
            SelectHandler = selectHandler;
            FocusGainedHandler = focusGainedHandler;
            FocusLostHandler = focusLostHandler;
        }
    }
}
