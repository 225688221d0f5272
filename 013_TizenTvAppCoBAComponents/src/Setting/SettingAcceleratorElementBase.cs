/*
 * Abstract base for setting accelerator elements whose Update and UpdateEnable do nothing unless
 * overridden. UpdateMenu sets the enable flag on each top-level item of Menu and calls Update on
 * it, and does nothing when Menu is null.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class SettingAcceleratorElementBase : Element
    {
        public SettingAcceleratorElementBase(Entity parent) : base(parent, null)
        {
        }

        public virtual void UpdateEnable(bool enable)
        {
        }

        internal void UpdateMenu(bool enable)
        {
            if (null == Menu)
            {
                return;
            }

            foreach (var menuItem in Menu)
            {//UpdateChildMenu가 CompSetting에 구현되어있지 않으므로 Child Menu는 처리하지 않음
                menuItem.Enable = enable;
                // Update is called right after Enable is set, so each item can reflect the new
                // state.
                menuItem.Update();
            }
        }

        public override void Update()
        {
        }
    }
}
