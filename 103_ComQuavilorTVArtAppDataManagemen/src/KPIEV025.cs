/*
 * Sends a screen-orientation record. The caller sets a PanelInfo rotation state, and SendKPILog
 * maps it to "landscape" or "portrait" and sends it with the app version. After a send the
 * orientation returns to Landscape, so a record sent without a new setter reports landscape.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.UIControls.General;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV025 : IKPIEvent
    {
        private readonly string CATEGORY = "EV025";
        private readonly string EVENT = "SCREEN_ORIENTATION";
        /// <summary>
        /// Reverse states fold into the same text as their base state, so LandscapeReverse is
        /// logged as "landscape"; any rotation state not listed here rejects the send.
        /// </summary>
        private Dictionary<PanelInfo.RotationState, string> DicOrientation = new Dictionary<PanelInfo.RotationState, string>()
        {
            [PanelInfo.RotationState.Landscape] = "landscape",
            [PanelInfo.RotationState.Portrait] = "portrait",
            [PanelInfo.RotationState.LandscapeReverse] = "landscape",
            [PanelInfo.RotationState.PortraitReverse] = "portrait"
        };

        private string ori = null;
        /// <summary>
        /// Starts as Landscape, so there is always a state to look up.
        /// </summary>
        private PanelInfo.RotationState orientation = PanelInfo.RotationState.Landscape;
        public PanelInfo.RotationState Orientation
        {
            set { this.orientation = value; }
        }




        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (!DicOrientation.TryGetValue(orientation, out ori))
            {
                ArtLog.Exception(new Exception($"orientation value is wrong ({orientation})"));
                return;
            }
            string appver = KPILogUtil.GetAppVersionString();

            string value = "{ori=" + ori + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            ori = null;
            orientation = PanelInfo.RotationState.Landscape;
        }



    }
}
