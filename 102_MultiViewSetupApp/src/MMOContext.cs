/*
 * Holds the settings for one multi-view session in a single shared instance that other code reads
 * and writes directly. It covers the requested screen count, start style, preset, layout, selected
 * mobile, and the caller and return IDs. The defaults are two screens and the MMO style.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.Tv.App.MultiViewSetupApp.Text;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace MultiViewSetupApp
{
    internal class MMOContext : Tizen.TV.Service.CoBA.Common.Singleton<MMOContext>
    {
        public int RequestScreenNumber { get; set; } = 2;
        public StartStyleEnum StartStyle { get; set; } = StartStyleEnum.MMO;               //Activity start style
        public string PresetID { get; set; } = "";
        public string StartLayoutData { get; set; } = "";

        public MMOLayout SelectedMMOLayout { get; set; } = MMOLayout.L_Screen2_DEFAULT_LL;
        public string SelectedMobileID { get; set; } = "";
        public int MaxAvailableItems { get; set; } = 0;
        public bool IsMLEDSupport { get; set; } = false;

        public string ReturnComponentID { get; set; } = string.Empty;
        public int StartTime { get; set; } = 0;
        public bool ChangedName { get; set; } = false;
        public string CallerId { get; set; } = string.Empty;

        /// <summary>
        /// Private, so the only instance comes from the Singleton base, with every value starting
        /// at its property initializer.
        /// </summary>
        private MMOContext()
        {
            
        }
    }
}
