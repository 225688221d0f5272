/*
 * Abstract element base for setting accelerators: UpdateMenu enables or disables every attached
 * menu item and refreshes each one, while UpdateEnable and Update do nothing unless overridden.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class SettingAcceleratorElementBase : Element
    {
        public SettingAcceleratorElementBase(Entity parent) : base(parent)
        {
        }

        public virtual void UpdateEnable(bool enable)
        {
        }
        internal void UpdateMenu(bool enable)
        {
            // With no menu attached there is nothing to update.
            if (Menu == null)
                return;

            foreach (MenuItem item in Menu)
            {
                item.Enable = enable;
                item.Update();
            }
        }

        public override void Update()
        {

        }
    }
}
