/*
 * Base setting element whose UpdateEnable does nothing by default. UpdateMenu sets Enable on each
 * menu item and calls its Update, and does nothing when Menu is null.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class SettingAcceleratorElementBase : Element
    {
        public SettingAcceleratorElementBase(Entity parent) : base(parent, null) {}

        public virtual void UpdateEnable(bool enable)
        { }

        internal void UpdateMenu(bool enable)
        {
            if (Menu == null)
            {
                return;
            }
            foreach (var item in this.Menu)
            {
                item.Enable = enable;
                item.Update();
            }
        }

        public override void Update() {}
    }
}
