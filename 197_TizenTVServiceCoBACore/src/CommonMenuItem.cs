using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// @addtogroup CSAPI_TV_SERVICE_COBA_CORE_COBACOMPONENT
    /// @{

    /// @brief Implementation Class Object : CommonMenuItem
    public abstract class CommonMenuItem : MenuItem
    {
        /// @brief OnSelected (API) 
        /// @details  메뉴가 선택 완료 후 처리될 이벤트를 발행한다.
        /// @param[in]  None
        /// @return None
        public override void OnSelected()
        {
            // The base handling runs first, so observers notified below see the item after
            // MenuItem has processed the selection.
            base.OnSelected();
            // Every subclass reports its selection through the single shared ComponentObserver,
            // passing itself as the source.
            Singleton<ComponentObserver>.GetInstance().
                SetNotify(CompNotifyType.MenuSelected, this);
        }
        /// @brief OnFocused (API)
        /// @details Call MenuItem Base OnFocused()
        /// @param[in]  None
        /// @return None
        public override void OnFocused()
        {
            base.OnFocused();
        }
        /// @brief OnUnfocused (API) 
        /// @details Call MenuItem Base OnUnfocused()
        /// @param[in]  None
        /// @return None
        public override void OnUnfocused()
        {
            base.OnUnfocused();
        }
    } 
    /// @} 
}
