using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting {

    /// <summary>
    /// Picture Size Element Class.
    /// </summary>
    internal sealed class PictureSizeElement : SettingAcceleratorElementBase {

        private ResourcePictureSize.UIType uiType;
        private bool flagDim;

        /// <summary>
        /// Constructor of Picture Size Element Class.
        /// </summary>
        /// <param name="parent">parent component</param>
        /// <param name="type">UI Text Type</param>
        /// <param name="enable">Element Enable</param>
        public PictureSizeElement(Component parent, ResourcePictureSize.UIType type, bool enable) : base(parent) {
            flagDim = false;
            FSLogger.DebugC("UIType: %s1, enable: %s2",
                            FSLogger.GetEnumName(type), enable ? "T" : "F");
            // The element always holds exactly one menu item, which carries the same enable state.
            Menu = new List<MenuItem> { new PictureSizeMenuItem(this, enable) };
            uiType = type;
            // The element is dimmed exactly when it is not enabled; Update reads this flag to pick
            // the UI data.
            flagDim = !enable;
        }

        /// <summary>
        /// Update UI of this element.
        /// </summary>
        public override void Update() {
            // The JSON is rebuilt from the stored UI type and the current dim flag on every
            // update, so callers change the flag before calling Update.
            UIJson = ResourcePictureSize.Data(uiType, flagDim);
            FSLogger.DebugC("UIJson: %s1", UIJson);
            base.Update();
        }

        /// <summary>
        /// Update dim.
        /// </summary>
        /// <param name="enable">Element Enable</param>
        public override void UpdateEnable(bool enable) {
            // The menu item is updated first and the dim flag afterwards; the new look shows only
            // at the next Update.
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}
