/*
 * Holds a two-element initValue array, a WB group then an RGB group, that Serialize writes as JSON
 * and Dump logs element by element; because the elements are dynamic, each Dump call binds at run
 * time.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Configs;



namespace EzcalApp.Models
{
    public class WBGraphInit
    {
        [JsonProperty("initValue")]
        public dynamic[] initValue = { new WBGraphInitWBGroup(), new WBGraphInitRGBGroup()
        };

        public void Dump(string prefix = null)
        {
            // A null array counts as zero entries, and null entries are skipped.
            int count = initValue?.Length ?? 0;
            if (count > 0)
            {
                for (int i = 0; i < count; ++i)
                {
                    if (initValue[i] != null)
                        initValue[i].Dump("[WBGraphInit]");
                }
            }
        }

        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }
}
