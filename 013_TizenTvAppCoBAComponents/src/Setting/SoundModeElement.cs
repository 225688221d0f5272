/*
 * Settings accelerator entry for sound mode that holds a single SoundModeMenuItem and builds its
 * UI JSON from the UI type, a dim flag and the shared AI status.
 */
using System.Collections.Generic;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed class SoundModeElement : SettingAcceleratorElementBase
    {
        private ResourceSoundMode.UIType uiType;
        private bool flagDim = false;

        public SoundModeElement(Component parent, ResourceSoundMode.UIType type, bool enable) : base(parent)
        {
            FSLogger.DebugC("enable: %s1", s1: enable?"T":"F");
            base.Menu = new List<MenuItem>();
            // The menu item gets the AI status as it is at construction; later changes reach only
            // this element's Update.
            base.Menu.Add(new SoundModeMenuItem(this, SoundModeCommon.AIStatus));
            uiType = type;
            flagDim = ! enable;
        }

        public override void Update()
        {
            bool aiStatus = SoundModeCommon.AIStatus;
            base.UIJson = ResourceSoundMode.Data(uiType, flagDim, aiStatus);                     
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            FSLogger.DebugC("enable: %s1, flagDim: %s2", s1: enable?"T":"F", s2: flagDim?"T":"F");
            // Only records the new state; the dim change appears on the next Update.
            flagDim = !enable;
        }
    }
}
