/*
 * Writes one preference key/value pair, then optionally broadcasts a caller-supplied data event on
 * the main context, and for the auto free trial status key asks HomeDataManager to resync
 * membership status.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdatePreferenceCommand : CommandBase
    {
        private readonly string targetKey;
        private readonly string targetValue;
        private readonly DataEventType eventType;
        private readonly DataEventMessage eventMessage;

        /// <summary>
        /// With the defaults, eventType None and a null message, no event is sent after the write.
        /// </summary>
        internal DataUpdatePreferenceCommand(string key, string value, DataEventType eventType = DataEventType.None, DataEventMessage eventMessage = null)
        {
            this.targetKey = key;
            this.targetValue = value;
            this.eventType = eventType;
            this.eventMessage = eventMessage;
        }

        public override void Execute()
        {
            ArtLog.D("SetPreference : key(" + targetKey + "), value(" + targetValue + ")");
            // API 내에서 preference에 변경이 생겼을 때 Event를 발생하도록 구현하는 것 보다, 여기서 명시적으로 날려주는 것이, 구현이 더 쉬움.
            PreferenceUtil.SetPreference(targetKey, targetValue);

            // Both values are required; a set type with a null message, or a message with type
            // None, skips the event without any log.
            if (this.eventType != DataEventType.None && this.eventMessage != null)
            {
                ArtLog.I($"SendEvent [{this.eventType}][{this.eventMessage}]");
                DataEventManager.Instance.SendEvent(new DataEventArgs(this.eventType, this.eventMessage), DataManager.GetMainContext());
            }

            // Runs after the write and after any event, using ordinal string equality on the key.
            if (this.targetKey == PreferenceKeyDefine.AutoFreeTrialStatus)
            {
                Singleton<HomeDataManager>.GetInstance().RequestSyncMembershipStatus();
            }
        }

        public override string ToString()
        {
            return "DataUpdatePreferenceCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
