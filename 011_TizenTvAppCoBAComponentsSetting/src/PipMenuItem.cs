/*
 * Menu entry under a PIP tile that reports its selection through KPIManager against the parent
 * element. It then opens the pip-shortcuts settings screen, the same name CompSettingPip passes to
 * CheckMenuReturnType.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class PipMenuItem : CompSettingMenuBase
    {
        private Tizen.TV.Service.CoBA.BPI.Element parent;

        public PipMenuItem(Tizen.TV.Service.CoBA.BPI.Element parent, bool enable)
        {
            this.parent = parent;
            ID = "PipSetting";
            Enable = true;
        }

        public override void Update()
        {
            Title = ResourcePip.Text(ResourcePip.TextType.MenuTitle);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_PIP_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            KPIManager.SendMenuSelect(this, parent);

            // The settings app opens with RelocateType.Below.
            CompSettingCommon.LaunchSettingApp("pip-shortcuts", CompSettingCommon.RelocateType.Below, false);
        }
    }
}
