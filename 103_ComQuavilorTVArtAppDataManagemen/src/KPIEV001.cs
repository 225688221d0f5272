/*
 * Builds and sends the FULLSCREEN_IN KPI record. Callers fill the content ID, previous page, black
 * flag, voice ID, content type and access device through setters or SetAccessDeviceByRequester,
 * then call SendKPILog. SendKPILog validates those values and reads brightness, colour tone,
 * sensor name, membership, rotation and app version at send time. It formats everything into one
 * braced key=value string and passes it to KPILogUtil.Instance.SendTVKPILog. After a send,
 * ClearData resets the per-event fields so the next event starts from defaults.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV001 : IKPIEvent
    {
        private readonly string CATEGORY = "EV001";
        private readonly string EVENT = "FULLSCREEN_IN";

        /// <summary>
        /// Required: while this is null, SendKPILog logs an exception and sends nothing.
        /// </summary>
        private string content_id = null;
        /// <summary>
        /// Filled inside SendKPILog from the DicAccessDevice lookup, never by callers.
        /// </summary>
        private string ad = null;
        private string pp = null;
        private int brightness = 0;
        private int color = 0;
        private string black = null;
        private string motion_id = null;
        private string voice_id = null;
        private string content_type = null;

        private bool blackstate = false;
        /// <summary>
        /// Defaults to Remote, and ClearData restores Remote after each send.
        /// </summary>
        private KPILogUtil.AccessDeviceTypes access_device = KPILogUtil.AccessDeviceTypes.Remote;

        public string PreviousPage { set { pp = value; } }
        public string ContentId { set { content_id = value; } }
        public bool BlackState { set { blackstate = value; } }
        public string VoiceId { set { voice_id = value; } }
        public KPILogUtil.AccessDeviceTypes AccessDevice { set { access_device = value; } }
        /// <summary>
        /// An auto-property that ClearData does not reset, so the last value set carries into later
        /// events.
        /// </summary>
        public KPILogUtil.ContentType ContentType { get; set; }

        public void SendKPILog(KPIServiceType type)
        {
            if (content_id == null)
            {
                ArtLog.Exception(new System.Exception("content_id is null"));
                return;
            }
            // Each of the three validation failures returns before ClearData, so the fields stay
            // set and a later call can send them.
            if (!KPILogUtil.DicAccessDevice.TryGetValue(access_device, out ad))
            {
                ArtLog.Exception(new System.Exception("wrong access_device = " + access_device.ToString()));
                return;
            }
            if (!KPILogUtil.DicContentType.TryGetValue(ContentType, out content_type))
            {
                ArtLog.Exception(new System.Exception("wrong ContentType = " + ContentType.ToString()));
                return;
            }

            // The flag is written as "Y" or "N" under the black key.
            if (blackstate)
            {
                black = "Y";
            }
            else
            {
                black = "N";
            }

            brightness = KPILogUtil.GetBrightness();
            color = KPILogUtil.GetColortone();
            motion_id = KPILogUtil.GetSensorName();

            string mem_status = KPILogUtil.GetMembershipKPIString();
            string rot = KPILogUtil.GetRotateKPIString();
            string appver = KPILogUtil.GetAppVersionString();

            // Doubled braces print literal braces, so the result reads like
            // "{content_id=abc;ad=...;appver=...}".
            string data = string.Format("{{content_id={0};ad={1};pp={2};brightness={3};color={4};black={5};motion_id={6};mem_status={7};voice_id={8};rot={9};content_type={10};appver={11}}}",
                                            content_id, ad, pp, brightness, color, black, motion_id, mem_status, voice_id, rot, content_type, appver);

            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        /// <summary>
        /// A mobile requester maps to Mobile, bixby maps to Voice, and any other requester maps to
        /// Remote.
        /// </summary>
        public void SetAccessDeviceByRequester(FullScreenRequester type)
        {
            if (type == FullScreenRequester.mobile)
            {
                AccessDevice = KPILogUtil.AccessDeviceTypes.Mobile;
            }
            else if (type == FullScreenRequester.bixby)
            {
                AccessDevice = KPILogUtil.AccessDeviceTypes.Voice;
            }
            else
            {
                AccessDevice = KPILogUtil.AccessDeviceTypes.Remote;
            }
        }

        private void ClearData()
        {
            content_id = null;
            ad = null;
            pp = null;
            brightness = 0;
            color = 0;
            black = null;
            motion_id = null;
            voice_id = null;

            blackstate = false;
            access_device = KPILogUtil.AccessDeviceTypes.Remote;
        }
    }
}
