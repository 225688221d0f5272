/*
 * Records how a content cycle was entered and exited as the numeric values of two enums, stored as
 * strings, and serializes itself to JSON.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class TlogContentCycleInfo
    {
        [JsonProperty("enter")]
        public string Enter { get; set; }
        [JsonProperty("exit")]
        public string Exit { get; set; }

        public TlogContentCycleInfo(TlogEnterByTypes enter, TlogExitByTypes exit)
        {
            // Example: an enter value whose int is 3 is stored as "3" and serialized as
            // "enter":"3".
            Enter = ((int)enter).ToString();
            Exit = ((int)exit).ToString();
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
