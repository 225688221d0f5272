/*
 * Sends the ambient mood KPI record. The voice keyword, mood type, content ID and content name
 * must all be set through the write-only properties before each send. The current local time is
 * added as entry_time. If any of the four is null, the send is skipped with a logged exception.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV111 : IKPIEvent
    {
        readonly string CATEGORY = "EV111";
        readonly string EVENT = "AMBIENT_MOOD";
        private string voice_keyword;
        private string mood_type;
        private string content_id;
        private string content_name;

        public string VoiceKeyword { set => voice_keyword = value; }
        public string MoodType { set => mood_type = value; }
        public string ContentId { set => content_id = value; }
        public string ContentName { set => content_name = value; }

        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            if (voice_keyword == null || mood_type == null || content_id == null || content_name == null)
            {
                ArtLog.Exception(new Exception("wrong parameter, voice_keyword=" + voice_keyword + ", mood_type=" + mood_type + ", content_id=" + content_id + ", content_name=" + content_name));
                return;
            }

            var now = KPILogUtil.GetCurrentLocalTime();
            // Content name comes before content ID in the bundle, unlike the order of the fields
            // and setters.
            var bundleString = "{voice_keyword=" + voice_keyword + ";mood_type=" + mood_type + ";content_name=" + content_name + ";content_id=" + content_id + ";entry_time=" + now + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            // Resetting all four to null means each send needs all four setters called again,
            // otherwise the next send is rejected.
            voice_keyword = mood_type = content_id = content_name = null;
        }
    }
}
