/*
 * Defines a settings menu element for one picture-mode UI item. It builds its UI JSON from the
 * shared HDR type and from this item's calibration flag in PictureModeCommon, and dims the item
 * when it is marked disabled.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// PictureMode Component Element
    /// </summary>
    internal sealed class PictureModeElement : SettingAcceleratorElementBase
    {
        private ResourcePictureMode.UIType uiType;
        private PictureModeCommon.PictureMode pictureMode;

        private bool flagDim = false;

        public PictureModeElement(Component parent, ResourcePictureMode.UIType type, bool enable, PictureModeCommon.PictureMode pictureMode) : base(parent)
        {
            uiType = type;
            this.flagDim = !enable;
            this.pictureMode = pictureMode;
        }

        /// <summary>
        /// PictureModeCommon state is read at call time, so UpdateHdrType and UpdateCallibrate must
        /// have run for the JSON to show current values.
        /// </summary>
        public override void Update()
        {
            ResourcePictureMode.HdrType hdrType = PictureModeCommon.HdrType;
            base.UIJson = ResourcePictureMode.Data(this.uiType, hdrType, flagDim, PictureModeCommon.FlagCallibrate(pictureMode));
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            if (base.Menu != null)
            {
                foreach (Tizen.TV.Service.CoBA.BPI.MenuItem item in base.Menu)
                {
                    item.Update();
                }
            }
            // The new dim state is stored here and only affects the JSON built on the next Update
            // call.
            flagDim = !enable;
        }
    }
}
