/*
 * Turns a zone-level change request into virtual-screen window moves. RequestToChange dispatches
 * on the request type. For ChangeScreenToEmpty, ProcessScreenToEmpty asks ScreenListManager for
 * the screens listed on the given zone and re-allocates each one's window to the default virtual
 * screen through the VSCommonController that the constructor creates once.
 */
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;
using MSView.Models.VirtualScreeen.VSInfo;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;
using System.Collections.Generic;
using MSView.Common;

namespace MSView.Controls.VirtualScreen
{
    internal class VSRequestController
    {
        const int DEFAULT_VS = 0;
        private VSCommonController commonController;

        public VSRequestController()
        {
            commonController = new VSCommonController();
        }

        /// <summary>
        /// Returns true only when a handled request type completes; every other type falls through
        /// to false and changes nothing.
        /// </summary>
        public bool RequestToChange(VSRequestType type, MVScreenPosition pos)
        {
            switch (type)
            {
                case VSRequestType.ChangeScreenToEmpty:
                    return ProcessScreenToEmpty(pos);
                default:
                    break;
            }
            return false;
        }

        private bool ProcessScreenToEmpty(MVScreenPosition pos)
        {
            // The empty position names no zone, so the request is refused before ScreenListManager
            // is queried.
            if (pos == MVScreenPosition.ScreenPositionEmpty)
            {
                FSLogger.Error($"ScreenPosition is invalid");
                return false;
            }
            List<VSScreenInfo> vsScreenInfoList = Singleton<ScreenListManager>.GetInstance().GetScreenInfoListOnZone(pos);

            // The list is passed through OrEmptyIfNull before iteration; when the zone yields no
            // entries the loop does nothing and the method still reports true.
            foreach (VSScreenInfo vsScreenInfo in vsScreenInfoList.OrEmptyIfNull())
            {
                FSLogger.Error($"app id: {vsScreenInfo.AppID}, resId: {vsScreenInfo.ResID}");
                // Each window keeps its own resource ID and app ID, while the target name, the -1
                // and both flags are the same fixed values for every entry.
                commonController.AllocWindowToVirtualScreen(EnumVSName.Default, vsScreenInfo.ResID, -1, vsScreenInfo.AppID, true, false);
            }

            return true;
        }
    }
}
