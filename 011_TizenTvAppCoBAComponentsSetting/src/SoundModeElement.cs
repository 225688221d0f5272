/*
 * Setting accelerator element that holds one sound-mode menu item. It keeps a dim flag, always the
 * inverse of the last enable value, and on each Update turns that flag, the UI type and the shared
 * AI status into UIJson.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundModeElement : SettingAcceleratorElementBase
    {
        private ResourceSoundMode.UIType uiType;
        private bool flagDim = false;

        public SoundModeElement(Component parent, ResourceSoundMode.UIType type, bool enable) : base(parent)
        {
            FSLogger.DebugC("enable: %s1", enable ? "T" : "F");

            Menu = new List<MenuItem>();
            // AI status is read once here for the item; later changes to SoundModeCommon.AIStatus
            // reach Update's UIJson but not this item.
            Menu.Add(new SoundModeMenuItem(this, SoundModeCommon.AIStatus));
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            bool aiStatus = SoundModeCommon.AIStatus;
            UIJson = ResourceSoundMode.Data(uiType, flagDim, aiStatus);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            FSLogger.DebugC("enable: %s1, flagDim: %s2", enable ? "T" : "F", flagDim ? "T" : "F");

            // Only stores the flag; the new dim state is rendered at the next Update call.
            flagDim = !enable;
        }
    }
}
