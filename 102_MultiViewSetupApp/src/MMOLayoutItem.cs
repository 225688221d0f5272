using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.Common;

namespace MultiViewSetupApp {
    /// <summary>
    /// MMOLayoutItem class
    /// </summary>
    public class MMOLayoutItem {
        /// <summary>
        /// ScreenType
        /// </summary>
        public ScreenType ScreenType { get; private set; }
        /// <summary>
        /// Layout
        /// </summary>
        public MMOLayout Layout { get; private set; } = MMOLayout.L_Screen2_DEFAULT_LL;
        /// <summary>
        /// MaxScreen
        /// </summary>
        public int MaxScreen { get; private set; } = 0;
        /// <summary>
        /// ResourceUrl
        /// </summary>
        public string ResourceUrl { set; get; } = string.Empty;
        /// <summary>
        /// ScreenRotationType
        /// </summary>
        public Dictionary<MVInfo.MVScreenPosition, ScreenRotationType> ScreenRotationType { set; get; } = new Dictionary<MVInfo.MVScreenPosition, ScreenRotationType>();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="screenType"></param>
        /// <param name="maxScreen"></param>
        public MMOLayoutItem(MMOLayout layout, ScreenType screenType, int maxScreen) {
            // ScreenType, Layout and MaxScreen can be set only here; ResourceUrl and
            // ScreenRotationType stay settable after construction.
            this.Layout = layout;
            this.ScreenType = screenType;
            this.MaxScreen = maxScreen;
        }
    }
}
