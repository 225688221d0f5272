/*
 * Saves the homescreen config and the placement, content-app and content-art responses as raw
 * data. It records the home version only when every write succeeds. The homescreen config may be
 * null, but the other three are read without null checks. State is set to true only on full
 * success.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncHomeConfigCommand : CommandBase
    {
        private ServerGetHomescreenConfig homeConfig;

        private AmbientServerGetPlacement placement;
        private AmbientServerGetContentApp contentapp;
        private AmbientServerGetContentArt contentart;

        internal DataCompleteSyncHomeConfigCommand(ServerGetHomescreenConfig homeConfig, 
            AmbientServerGetPlacement placement, AmbientServerGetContentApp contentapp, AmbientServerGetContentArt contentart)
        {
            this.homeConfig = homeConfig;

            this.placement = placement;
            this.contentapp = contentapp;
            this.contentart = contentart;
        }

        public override void Execute()
        {
            ArtLog.E("[arthome] " + homeConfig?.UpdatedVersion + "+");
            try
            {
                // Starting at true means a null homeConfig is not counted as a failed write.
                bool saved = true;
                if (homeConfig != null)
                {
                    saved = DBControl.Instance.SetRawData(RawDataType.FrameHomeConfig, homeConfig.RawData, null);
                }

                // The &= operator does not short-circuit, so all three writes are tried even after
                // one fails. A null response throws and ends in the catch block.
                saved &= DBControl.Instance.SetRawData(RawDataType.AmbientPlacement, placement.RawData, null);
                saved &= DBControl.Instance.SetRawData(RawDataType.AmbientContentApp, contentapp.RawData, null);
                saved &= DBControl.Instance.SetRawData(RawDataType.AmbientContentArt, contentart.RawData, null);

                // Any failed write returns early, with State unchanged and HomeVersion not
                // written.
                if (!saved)
                {
                    return;
                }

                if (homeConfig != null)
                {
                    DBControl.Instance.SetBasicInfoValue("HomeVersion", homeConfig.UpdatedVersion);
                }
                
                // Reached only after all writes succeed and the version, if any, is stored. An
                // exception leaves State unchanged.
                State = true;
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncHomeConfigCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
