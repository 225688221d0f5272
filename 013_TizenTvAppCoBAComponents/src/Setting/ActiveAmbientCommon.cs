/*
 * Reports whether the Active Ambient entry is blocked, showing a conflict toast when the enable
 * checker reports it disabled; CompActiveAmbient.OnSelected calls it and stops when it returns
 * true.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ActiveAmbientCommon
    {
        /*
         * true : show Disable info popup
         * false: show nothing
         */
        public static bool ShowDisableInfomation()
        {
            bool isEnabled = false;
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.ACTIVE_AMBIENT, out isEnabled))
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                // A failed lookup is logged and treated as not blocked, so no toast appears and
                // the caller goes on.
                return false;
            }

            if (isEnabled)
            {
                return false;
            }

            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceHotel.Text(ResourceHotel.TextType.Toast_conflictAA)));
            return true;
        }
    }
}
