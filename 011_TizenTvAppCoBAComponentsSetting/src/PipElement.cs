/*
 * Holds one PIP tile state, Off or On by its UI type, with one PipMenuItem. It renders UI JSON
 * from that type and a dim flag kept as the inverse of the enable value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PipElement : SettingAcceleratorElementBase
    {
        private ResourcePip.UIType uiType;

        private bool flagDim = false;

        public PipElement(Tizen.TV.Service.CoBA.Core.Component parent, ResourcePip.UIType type, bool enable) :
            base(parent)
        {
            Menu = new List<MenuItem>();
            Menu.Add(new PipMenuItem(this, enable));
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourcePip.Data(uiType, flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            // UpdateMenu gets the new value at once, while the dim flag takes effect only on the
            // next Update.
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}
