/*
 * Reacts to a config_id sent by the content app in a JSON string under the Value key, either
 * showing a size-exceeded popup or refreshing photo and storage data after a download.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedConfigChangedMessage : ReceivedMessageHandlerBase
    {
        private const string ConfigID = "config_id";

        public ReceivedConfigChangedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            // Without a Value item the message is ignored.
            if(!Message.TryGetItem(Value, out string configJsonString))
                return;

            ArtLog.E?.Invoke("Config changed : " + configJsonString);
            try
            {
                var jsonObj = JObject.Parse(configJsonString);
                // A JSON string without config_id makes the indexer return null, so ToString
                // throws and the catch logs it; malformed JSON is handled the same way.
                var configID = jsonObj[ConfigID].ToString();
                // The popup is shown only when full-screen info exists, naming the current
                // content.
                if (configID == "photo_size_exceeded")
                {
                    if(DataAPI.GetFullScreenInfo(out var info))
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new MaximumSizeExceededPopup(info.Content.ContentName)));
                }
                else if(configID == "photo_download_complete")
                {
                    // Two commands in order: update the ambient photo reset enability, then check
                    // ambient content storage. Any other config_id is ignored.
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUpdateAmbientPhotoResetEnabilityCommand());
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataCheckStorageCommand(StorageTypes.Ambientcontent));
                }
            }
            catch(System.Exception e)
            {
                ArtLog.E?.Invoke(e.Message);
            }
        }
    }
}
