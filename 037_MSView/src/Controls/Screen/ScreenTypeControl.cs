/*
 * Tracks the current screen type and writes it as an integer to a vconf key, skipping unchanged
 * values unless forced.
 */
using System;
using MSView.Models.MVLayout;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace MSView.Controls.Screen
{
    class ScreenTypeControl : Singleton<ScreenTypeControl>
    {
        private ScreenType currentType = ScreenType.Invalid;

        private ScreenTypeControl()
        {
            // The write is forced because currentType already starts as Invalid, so an unforced
            // call would return early and never write the key.
            SetScreenType(ScreenType.Invalid, true);
        }

        public void SetScreenType(ScreenType type, bool force = false)
        {
            FSLogger.Error($"{currentType}->{type} force:{force}");

            if (force == false && currentType == type)
                return;

            try
            {
                int ret = Vconf.SetInt("memory/multiscreen/num_of_ui_screen", (int)type);
                if (ret != 0)
                    throw new Exception(ret.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to set vconf " + e.ToString());
                // Returning before the assignment keeps currentType at the last value that was
                // written, so a retry is not skipped.
                return;
            }

            currentType = type;
        }
    }
}
