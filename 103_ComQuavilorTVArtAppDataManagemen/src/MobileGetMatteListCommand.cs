/*
 * Sends the mobile client the matte options the TV supports. It builds two arrays from
 * MatteControl, one of supported matte type names and one of matte colours with their R, G and B
 * components. Both arrays are added to the common response as JSON text.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetMatteListCommand : MobileArtCommandBase
    {
        public MobileGetMatteListCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetMatteListCommand Execute");
            // Create common response
            JObject root = GetCommonResponse();

            var matteList = new JArray();
            // The list comes back through an out parameter, and every supported type becomes one
            // object holding a single MatteType key.
            MatteControl.Instance.GetSupportMatteTypeList(out List<string> supportMatteList);
            foreach (var item in supportMatteList) {
                JObject temp = new JObject { { MobileDefine.ResponseDataKey.MatteType, item } };
                matteList.Add(temp);
            }

            var matteColorList = new JArray();

            // Each dictionary key is a colour name, and its value supplies the separate R, G and B
            // numbers written next to that name.
            foreach (var item in MatteControl.Instance.GetMatteColorRGBDictionary()) {
                JObject temp = new JObject { { MobileDefine.ResponseDataKey.Color, item.Key }, { MobileDefine.ResponseDataKey.R, item.Value.R }, { MobileDefine.ResponseDataKey.G, item.Value.G }, { MobileDefine.ResponseDataKey.B, item.Value.B } };
                matteColorList.Add(temp);
            }

            // Both lists are embedded as serialized strings, so the client has to parse each field
            // a second time.
            root[MobileDefine.ResponseDataKey.MatteTypeList] = matteList.ToString();
            root[MobileDefine.ResponseDataKey.MatteColorList] = matteColorList.ToString();

            string sendMessage = root.ToString();
            ArtLog.I("MobileGetMatteListCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetMatteListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
