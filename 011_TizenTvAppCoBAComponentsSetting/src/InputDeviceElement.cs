/*
 * Element for the input device accelerator whose Update fills UIJson from ResourceInputDevice
 * before the base update.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class InputDeviceElement : SettingAcceleratorElementBase
    {
        public InputDeviceElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = ResourceInputDevice.Data();

            base.Update();
        }
    }
}
