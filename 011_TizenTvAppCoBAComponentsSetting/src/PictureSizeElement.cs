/*
 * Builds the picture-size setting tile and its single menu item. The element renders UI JSON from
 * its UI type and a dim flag that is the inverse of the enable value. The menu item either opens
 * the picture-size settings screen or, when disabled, shows the message chosen by
 * PictureSizeCommon.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PictureSizeElement : SettingAcceleratorElementBase
    {
        private ResourcePictureSize.UIType uiType;

        /// <summary>
        /// The inverse of enable; Update passes it to ResourcePictureSize.Data so that a disabled
        /// tile is drawn dimmed.
        /// </summary>
        private bool flagDim = false;

        public PictureSizeElement(Tizen.TV.Service.CoBA.Core.Component parent, ResourcePictureSize.UIType type,
            bool enable) : base(parent)
        {
            FSLogger.DebugC("UIType: %s1, enable: %s2",FSLogger.GetEnumName(type), enable?"T":"F");
            Menu = new List<MenuItem>() {new PictureSizeMenuItem(this, enable)};
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourcePictureSize.Data(uiType, flagDim);
            FSLogger.DebugC("UIJson: %s1", UIJson);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            // The new dim state appears only at the next Update, which rebuilds UIJson.
            flagDim = !enable;
        }
    }

    public sealed class PictureSizeMenuItem : CompSettingMenuBase
    {
        private Tizen.TV.Service.CoBA.BPI.Element parent;

        public PictureSizeMenuItem(Tizen.TV.Service.CoBA.BPI.Element parent, bool enable)
        {
             this.parent = parent;
             ID = "PictureSizeSetting";
             Enable = enable;
             SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourcePictureSize.Text(ResourcePictureSize.TextType.MenuTitle);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_GO_TO_PICTURE_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            KPIManager.SendMenuSelect(this, parent);

            // Enable decides whether the picture-size-mode screen opens or the disabled-reason
            // message is shown.
            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("picturesize-mode", CompSettingCommon.RelocateType.None, false);
            }
            else
            {
                PictureSizeCommon.ShowDisableInfomation();
            }
        }

    }
}
