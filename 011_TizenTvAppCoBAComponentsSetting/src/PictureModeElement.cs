/*
 * Acts as one settings accelerator entry for a single picture mode. Update rebuilds its UI JSON
 * from the UI type, the shared HdrType, its dim flag and the cached calibration status, then hands
 * off to the base update.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static ResourcePictureMode;
using static Tizen.Tv.App.CoBA.Components.Setting.PictureModeCommon;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed class PictureModeElement : SettingAcceleratorElementBase
    {
        UIType uiType;
        PictureMode pictureMode;
        bool flagDim = false;
        /// <summary>
        /// The dim flag stores the inverse of enable.
        /// </summary>
        public PictureModeElement(Component parent, UIType type, bool enable, PictureMode pictureMode) : base(parent)
        {
            uiType = type;
            this.flagDim = !enable;
            this.pictureMode = pictureMode;
        }
        public override void Update()
        {
            var hdrType = PictureModeCommon.HdrType;
            UIJson = ResourcePictureMode.Data(uiType, hdrType, flagDim, FlagCallibrate(pictureMode));
            base.Update();
        }
        public override void UpdateEnable(bool enable)
        {
            // Menu items refresh before flagDim changes; this element's own JSON reflects the new
            // flag only on its next Update.
            if (Menu != null)
            {
                foreach (MenuItem item in Menu)
                {
                    item.Update();
                }
            }
            this.flagDim = !enable;
        }
    }
}
