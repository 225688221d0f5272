/*
 * Handles a mobile request to set or clear the favorite flag on a content item. Execute parses and
 * validates content_id and status, then queues a DataSetFavoriteContentCommand through
 * DataManager. The reply is sent later from SetFavoriteCallback and echoes content_id and status
 * back.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileChangeFavoriteCommand : MobileArtCommandBase
    {
        /// <summary>
        /// These are fields rather than locals because the callback runs after Execute returns and
        /// needs them to build the reply.
        /// </summary>
        private string contentID;
        private string status;

        public MobileChangeFavoriteCommand(string data) : base(data)
        {
            contentID = string.Empty;
            status = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileChangeFavoriteCommand Execute");

            try
            {
                ArtLog.I("Message Received data " + Data);
                var jsonObject = JObject.Parse(Data);
                // These lookups have no null-conditional, so a missing key makes ToString throw.
                // That case is reported as REQUEST_PARSE_FAIL, not INVALID_PARAMETER.
                contentID = jsonObject["content_id"].ToString();
                status = jsonObject["status"].ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            if (string.IsNullOrEmpty(contentID) || string.IsNullOrEmpty(status))
            {
                ArtLog.E("IsNullOrEmpty");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // Only the exact string "on" sets the favorite. Any other non-empty status, such as
            // "off", clears it.
            var isFavorite = status == "on";
            DataManager.Instance.QuickRequestCommand(new DataSetFavoriteContentCommand(isFavorite, contentID), SetFavoriteCallback);
        }

        private void SetFavoriteCallback(object state)
        {
            // A null state leaves State unchanged. The reply is sent in every case, and State is
            // only logged, never put in the reply.
            if (state != null)
                State = (bool)state;

            ArtLog.I($"SetFavoriteCallback : State: {State}");
            var response = GetCommonResponse();
            response["content_id"] = contentID;
            response["status"] = status;
            string _sendMessage = response.ToString();
            ArtLog.I("MobileChangeFavoriteCommand Execute - sendMessage : " + _sendMessage);
            IoTServerControl.Instance.Send(_sendMessage);
        }

        public override string ToString()
        {
            return "MobileChangeFavoriteCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
