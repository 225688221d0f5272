/*
 * Sets the request path and firmcode parameter for the ambient config call. On a reply with stat
 * ok, it then records in static flags whether the reply's config array holds the string from
 * GetAmbientServerConfigString. IsChecked marks that a reply was parsed, and IsOn gives the
 * result.
 */
using Tizen.TV.Network.Curl;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerGetConfig : ServerSyncBase
    {
        public static bool IsChecked { get; private set; }
        public static bool IsOn { get; private set; }

        public AmbientServerGetConfig() : base()
        {
            API = "/ciel/ambient/v3/config";

            //Param
            Param = GetAmbientDefaultParam();
            CurlManager.GetInfoLinkFirmcodeout(out var databaseFirm, out var hwFirm);
            Param.Add("firmcode", hwFirm.ToString());
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.E(RawData ?? "");
            // A missing rsp, or a stat other than ok, throws before either flag changes.
            var stat = jo["rsp"]["stat"].ToString();
            if (stat != "ok") {
                throw new Exception("stat is not ok : " + stat);
            }

            // IsOn is cleared first and set to true only when the response lists the matching
            // config string.
            IsOn = false;
            foreach (var item in jo["rsp"]["config"]) {
                if (item.ToString() == GetAmbientServerConfigString()) {
                    ArtLog.E("Config (" + item.ToString() + ")is Available.");
                    IsOn = true;
                    break;
                }
            }

            IsChecked = true;
            return IsOn;
        }
    }
}
