/*
 * Asks the background list endpoint for wallpapers and stores the prefix of the first wallpaper's
 * file ID in serverYear.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerGetWallpaperYear : ServerSyncBase
    {
        public string serverYear;

        public AmbientServerGetWallpaperYear()
        {
            API = "/ciel/ambient/v1/store/backgroundlist";
            Param = GetAmbientDefaultParam();
        }

        /// <summary>
        /// It always returns true. On a non-ok stat or a malformed reply, the exception is logged
        /// and serverYear keeps its previous value.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            ArtLog.E(RawData ?? "");
            try
            {
                string stat = jo["rsp"]["stat"].ToString();
                if (stat != "ok")
                {
                    throw new Exception($"stat is not ok : {stat}");
                }
                var wallpaperList = jo["rsp"]["wallpaperlist"];
                // The value is the part before the first underscore. For example, fileid "X_Y_Z"
                // gives "X".
                serverYear = wallpaperList.First["fileid"]?.ToString().Split('_')[0];
                ArtLog.I($"server wallpaper year : {serverYear}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return true;
        }
    }
}
