/*
 * Keeps one MVLayoutScreenModel per screen slot, keyed by ScreenInfo and built by Initialize from
 * a fixed table of per-slot IDs. Initialize must run before any lookup. After Dispose the
 * dictionary is null, so any later call throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using MSView.Controls.MVLayout.Interface;
using MSView.Models.MVLayout;
using MultiviewUISampleApp.Model;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;

namespace MSView.Controls.MVLayout.Manager
{
    class MVScreenDataManager : IMVScreenDataManager, IDisposable
    {
        //screeninfo, MVLayoutScreenModel
        // view position, data
        private Dictionary<ScreenInfo, MVLayoutScreenModel> screenInfo;
        /// <summary>
        /// Fixed ID for each of the five slots. Initialize indexes this table, so a NumOfViews that
        /// reaches past ScreenInfo5 throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ScreenInfo, int> screenVSIDmap = new Dictionary<ScreenInfo, int> {
                        { ScreenInfo.ScreenInfo1, 100 },
                        { ScreenInfo.ScreenInfo2, 101 },
                        { ScreenInfo.ScreenInfo3, 102 },
                        { ScreenInfo.ScreenInfo4, 103 },
                        { ScreenInfo.ScreenInfo5, 104 } };

        public MVScreenDataManager(){
            FSLogger.Info("MVScreenDataManager Create");
            screenInfo = new Dictionary<ScreenInfo, MVLayoutScreenModel>();
        }

        public void Dispose(){
            FSLogger.Error ("Dispose()");
            if(screenInfo != null){
                screenInfo.Clear(); // clear list
                screenInfo = null;
            }
        }

        public void Initialize(){
            FSLogger.Info("Initialize");
            // Clearing first lets Initialize run again without Add throwing on a duplicate key.
            screenInfo.Clear();
            // Steps the enum by one from ScreenInfo1 up to the value numerically equal to
            // NumOfViews.
            for (ScreenInfo i = ScreenInfo.ScreenInfo1; i <= (ScreenInfo)CommonConfig.NumOfViews; i++) {
                screenInfo.Add(i, new MVLayoutScreenModel(i,screenVSIDmap[i]));
            }
        }

        /// <summary>
        /// Reachable only through the IMVScreenDataManager interface; the indexer throws
        /// KeyNotFoundException for a slot that was never created.
        /// </summary>
        MVLayoutScreenModel IMVScreenDataManager.GetMVScreenView(ScreenInfo screen) {
            return screenInfo[screen]; // return MVLayoutScreenModel
        }

        public void SetMVScreenView(ScreenInfo screen, MVLayoutScreenModel screenView) {
            // The indexer set replaces an existing model or adds a new slot.
            screenInfo[screen] = screenView; // add MVLayoutScreenModel
        }
    }
}
