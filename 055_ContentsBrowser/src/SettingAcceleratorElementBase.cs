using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// 퀵세팅 기반 Element 클래스
    /// </summary>
    public abstract class SettingAcceleratorElementBase : Element
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public SettingAcceleratorElementBase(Entity parent) : base(parent) {}

        /// <summary>활성화 Element 상태 갱신</summary>
        public virtual void UpdateEnable(bool enable) {}

        /// <summary>활성화 Element Menu 상태 갱신</summary>
        internal void UpdateMenu(bool enable)
        {
            // A null menu is a no-op; every item gets the same enable value and is redrawn one by
            // one.
            if (Menu == null) return;

            foreach (MenuItem menuItem in Menu)
            {
                menuItem.Enable = enable;
                menuItem.Update();
            }
        }
    }
}
