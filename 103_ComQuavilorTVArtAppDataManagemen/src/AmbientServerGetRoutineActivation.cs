/*
 * Reads which routines are activated for this device from the activation endpoint, with the
 * device's DUID as "platformid" and the current "mode". When the reply can't be read or its stat
 * isn't "ok", ParseData falls back to the comma-separated list stored in the vconf key
 * "db/ambientscreen/routine_activation". ActivatedRoutineIDs carries the result to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerGetRoutineActivation : ServerSyncBase
    {
        /// <summary>
        /// This stays null until ParseData sets it, and it can still be null afterward if the reply
        /// lacks routine_ids or the vconf fallback has no value.
        /// </summary>
        public List<string> ActivatedRoutineIDs { get; private set; }

        public AmbientServerGetRoutineActivation()
        {
            API = "/ciel/ambient/v1/config/routine/activation";
            CacheKey = API + DotCacheKey;

            ClientID = "YOUR_CLIENT_ID";

            Param = new Dictionary<string, string>();
            CurlManager.GetDUIDValue(out _, out StringBuilder platformID);
            Param.Add("platformid", platformID.ToString());
            Param.Add("mode", GetAmbientServerConfigString());
        }

        /// <summary>
        /// It always returns true. Failure is shown only by which source filled
        /// ActivatedRoutineIDs.
        /// </summary>
        public override bool ParseData(Newtonsoft.Json.Linq.JObject jo)
        {
            try
            {
                if (jo["rsp"]["stat"].ToString() != "ok")
                {
                    // Throwing sends control to the catch, so any non-ok stat uses the vconf
                    // fallback.
                    throw new Exception($"stat is not ok. [{jo["rsp"]["stat"]}]");
                }

                ArtLog.D($"[rsp][routine_ids] : {jo["rsp"]["routine_ids"]}");

                // With no routine_ids node, the method returns before assigning the list, so it
                // keeps whatever value it already had.
                if (jo["rsp"]["routine_ids"] == null)
                {
                    // No routinelist
                    return true;
                }

                ActivatedRoutineIDs = new List<string>();
                foreach (var item in jo["rsp"]["routine_ids"])
                {
                    var routineID = item.ToString();
                    ActivatedRoutineIDs.Add(routineID);
                }

                var str = String.Join(",", ActivatedRoutineIDs);
                ArtLog.E($"Activated routine ids : {str}");
            }
            catch (Exception ex)
            {
                ArtLog.I(ex.Message);

                VconfKeyUtil.GetVconfString("db/ambientscreen/routine_activation", out var activatedRoutineIDs);
                ArtLog.I($"[Vconf] Activated routines : {activatedRoutineIDs}");

                // For example, the stored value "a,,b" gives ["a","b"]. A null value gives a null
                // list.
                ActivatedRoutineIDs = activatedRoutineIDs?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            return true;
        }
    }
}
