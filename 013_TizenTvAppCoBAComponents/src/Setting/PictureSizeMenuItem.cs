/*
 * Defines the picture size entry in the settings list. Its Enable flag starts from the constructor
 * argument and, on selection, decides between opening the picture size page of the settings app
 * and explaining why the menu is unavailable.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    /// <summary>
    /// Menu item class for Picture Size.
    /// </summary>
    public sealed class PictureSizeMenuItem : CompSettingMenuBase {

        private Element parent = null;

        /// <summary>
        /// Constructor of PictureSizeMenuItem Class.
        /// </summary>
        public PictureSizeMenuItem(Element parent, bool enable) {
            this.parent = parent;
            ID = "PictureSizeSetting";
            Enable = enable;
        }

        /// <summary>
        /// Update Menu item.
        /// </summary>
        public override void Update() {
            Title = ResourcePictureSize.Text(ResourcePictureSize.TextType.TextMenu);
        }

        public override string VoiceMenuCommandSid() {
            return "TV_SID_GO_TO_PICTURE_SETUP";
        }

        /// <summary>
        /// On Selected function.
        /// </summary>
        public override void OnSelected() {
            base.OnSelected();
            // The KPI selection report is sent on every selection, enabled or not, and uses the
            // owning element passed to the constructor.
            KPIManager.SendMenuSelect(this, parent);
            if (Enable) {
                CompSettingCommon.LaunchSettingApp(
                    "picturesize-mode",
                    CompSettingCommon.RelocateType.None);
            } else {
                // The bool result telling whether a message appeared is not used here.
                PictureSizeCommon.ShowDisableInfomation();
            }
        }
    }
}
