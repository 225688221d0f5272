/*
 * Prepares a PUT request that sets or clears a favorite mark on one content item. It sends a JSON
 * body with the item's IDs and the device's country code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutFavorite : ServerSyncBase
    {
        public ServerPutFavorite(bool favorite, string contentID, string categoryID, string subCategoryID)
        {
            API = ServerDefine.APIName.Favourite;
            ArtLog.I.Invoke("API: " + API);

            Param = null;

            // A true favorite becomes "YES" and false becomes "NO"; the property names below are
            // serialized as written and become the JSON keys.
            FavoriteBody body = new FavoriteBody()
            {
                fav_status = favorite == true ? "YES" : "NO",
                country = VconfKeyUtil.GetCountryCode(),
                contentid = contentID,
                category_id = categoryID,
                sub_ctg_id = subCategoryID
            };

            Method = ServerDefine.APIMethod.PUT;
            Body = JsonConvert.SerializeObject(body);
            ArtLog.I.Invoke("Body " + Body);
        }

        /// <summary>
        /// Reports success without examining the reply.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            ArtLog.I.Invoke("rsp status ok API: " + API + ", Body: " + Body);
            return true;
        }


        private class FavoriteBody
        {
            public string fav_status { get; set; }
            public string contentid { get; set; }
            public string country { get; set; }
            public string category_id { get; set; }
            public string sub_ctg_id { get; set; }
        }
    }
}
