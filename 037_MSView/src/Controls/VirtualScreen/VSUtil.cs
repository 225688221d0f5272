/*
 * These helpers test whether a zone position falls inside the range of screen zones used by the
 * current view count: zone A through B when CommonConfig.NumOfViews is 2, otherwise A through E.
 * IsValidScreenVS first asks ScreenManager for the zone of the named virtual screen, then applies
 * the same range test as IsValidScreenPos. The test relies on the zone enum values being ordered
 * A, B and onward to E.
 */
using MSView.Controls.Screen;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using MSView.Common;

namespace MSView.Controls.VirtualScreen
{
    internal class VSUtil
    {
        // 입력된 소스가 SoS용 소스인지 화면 존 위치인지 체크하는 function 
        internal static bool IsValidScreenVS(EnumVSName vsName)
        {
            MVScreenPosition currentPos = ScreenManager.GetInstance().GetZonePosition(vsName);
            // With 2 views a screen in zone C gives false; with any other view count it gives
            // true.
            MVScreenPosition maxPos = (CommonConfig.NumOfViews == 2) ? MVScreenPosition.MV_SCREEN_ZONE_B : MVScreenPosition.MV_SCREEN_ZONE_E;
            if (currentPos >= MVScreenPosition.MV_SCREEN_ZONE_A && currentPos <= maxPos)
            {
                return true;
            }
            return false;
        }

        //화면 존 위치인지 체크하는 function
        internal static bool IsValidScreenPos(MVScreenPosition pos)
        {
            // Same bounds as IsValidScreenVS, applied to a position the caller already has.
            MVScreenPosition maxPos = (CommonConfig.NumOfViews == 2) ? MVScreenPosition.MV_SCREEN_ZONE_B : MVScreenPosition.MV_SCREEN_ZONE_E;
            if (pos >= MVScreenPosition.MV_SCREEN_ZONE_A && pos <= maxPos)
            {
                return true;
            }
            return false;
        }
    }
}
