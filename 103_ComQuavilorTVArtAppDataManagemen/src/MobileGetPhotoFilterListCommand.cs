/*
 * Returns the photo filters that the mobile app can offer. GetPhotoFilterList turns a fixed set of
 * style-transfer styles into their enum names, and Execute wraps each name in an object with a
 * FilterID key. The objects go out as a serialized array inside the common response.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Multimedia.Aifw.Core;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetPhotoFilterListCommand : MobileArtCommandBase
    {
        public MobileGetPhotoFilterListCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetPhotoFilterListCommand Execute");
            // The filter array is built before the common response, and the order of these two
            // steps does not affect the result.
            var filterIdArray = new JArray();
            foreach (var item in GetPhotoFilterList()) {
                JObject temp = new JObject { { MobileDefine.ResponseDataKey.FilterID, item } };
                filterIdArray.Add(temp);
            }

            // Create common response
            JObject root = GetCommonResponse();

            // The array is stored as JSON text, not as a nested array.
            root[MobileDefine.ResponseDataKey.FilterList] = filterIdArray.ToString();

            string sendMessage = root.ToString();
            ArtLog.I("MobileGetPhotoFilterListCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetPhotoFilterListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Builds a dictionary from seven style-transfer values, Lifestyle_None included, mapped to
        /// their enum names, and returns only those names. The same names are the keys that the
        /// thumbnail command matches on.
        /// </summary>
        public List<string> GetPhotoFilterList()
        {
            Dictionary<StyleTransferTargetStyle, string> filterList = new Dictionary<StyleTransferTargetStyle, string>()
      {
        [StyleTransferTargetStyle.Lifestyle_None] = StyleTransferTargetStyle.Lifestyle_None.ToString(),
        [StyleTransferTargetStyle.Lifestyle_Aqua] = StyleTransferTargetStyle.Lifestyle_Aqua.ToString(),
        [StyleTransferTargetStyle.Lifestyle_ArtDeco] = StyleTransferTargetStyle.Lifestyle_ArtDeco.ToString(),
        [StyleTransferTargetStyle.Lifestyle_Ink] = StyleTransferTargetStyle.Lifestyle_Ink.ToString(),
        [StyleTransferTargetStyle.Lifestyle_Wash] = StyleTransferTargetStyle.Lifestyle_Wash.ToString(),
        [StyleTransferTargetStyle.Lifestyle_Pastels] = StyleTransferTargetStyle.Lifestyle_Pastels.ToString(),
        [StyleTransferTargetStyle.Lifestyle_Fauve] = StyleTransferTargetStyle.Lifestyle_Fauve.ToString(),
      };

            return new List<string>(filterList.Values);
        }
    }
}
