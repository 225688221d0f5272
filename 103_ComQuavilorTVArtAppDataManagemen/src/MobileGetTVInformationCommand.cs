/*
 * Gathers device details from platform helpers and returns them to the mobile client as one JSON
 * reply. The values come from CurlManager out parameters, vconf and system-info helpers, and panel
 * info. They are added under fixed keys, after the common response and a "stat" of "ok", and the
 * text is then logged and sent over the IoT server connection. There is no try block here, so an
 * exception from any helper leaves Execute without a reply.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileGetTVInformationCommand : MobileAmbientCommandBase
    {
        private const string Lang = "lang";
        private const string CountryCode = "countrycode";
        private const string ModelId = "modelid";
        private const string FirmCode = "firmcode";
        private const string Resolution = "resolution";
        private const string SmartTVClient = "smartTVclient";
        private const string Duid = "DUID";
        private const string ColorSensor = "color_sensor";
        private const string LifeStyleType = "lifeStyleType";

        private const string Ok = "ok";
        private const string Y = "Y";
        private const string N = "N";
        private const string Serif = "serif";
        private const string Q = "q";

        public MobileGetTVInformationCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            // Each CurlManager call fills two outputs, and only the second is kept. Because the
            // first output is discarded, a failed lookup is not detected here, and whatever the
            // second output holds is still turned into text and sent.
            CurlManager.GetCountyCode(out _, out var country);
            CurlManager.GetDUIDValue(out _, out var duid);
            CurlManager.GetSmartTVClient(out _, out var smarTvClient);
            CurlManager.GetInfoLinkFirmcodeout(out _, out var firmCode);

            var language = VconfKeyUtil.GetLanguageCode();
            var resolution = PanelInfo.PanelResolutionHeight;
            var modelId = VconfKeyUtil.GetModelID();
            // Support flags and the enum are reduced to short strings. Auto-brightness support
            // becomes "Y" or "N". The lifestyle type becomes "serif" only for LifeStyleTypes.Serif
            // and "q" for every other value.
            var isColorSensorSupported = SystemInfoUtil.IsAutoBrightnessSupport ? Y : N;
            var lifeStyle = SystemInfoUtil.LifeStyleType == LifeStyleTypes.Serif ? Serif : Q;

            JObject jsonObject = GetCommonResponse(false);

            // JObject.Add throws if the key already exists, so none of these keys may also be set
            // by GetCommonResponse.
            jsonObject.Add("stat", Ok);
            jsonObject.Add(Lang, language);
            jsonObject.Add(CountryCode, country.ToString());
            jsonObject.Add(ModelId, modelId);
            jsonObject.Add(FirmCode, firmCode.ToString());
            // Only the panel height is reported under "resolution", for example 2160 for a
            // 3840x2160 panel.
            jsonObject.Add(Resolution, resolution);
            jsonObject.Add(SmartTVClient, smarTvClient.ToString());
            jsonObject.Add(Duid, duid.ToString());
            jsonObject.Add(ColorSensor, isColorSensorSupported);
            jsonObject.Add(LifeStyleType, lifeStyle);

            string response = jsonObject.ToString();

            ArtLog.E("TV information : " + response);
            IoTServerControl.Instance.Send(response);
        }

        public override string ToString()
        {
            return string.Format("MobileGetTVInformation, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
