/*
 * Models a versioned list of target groups, each holding an integer target, a gain, IRE levels for
 * rgb, white and gray, and a colortone part. The object constructor takes any input, serializes it
 * to JSON and reads it back as MgaTargetInfo, so loosely typed data such as a parsed dictionary
 * becomes these classes. When the result is null or parsing throws, it logs through
 * FSLogger.Exception and leaves version and list null. Dump logs the header and then every group
 * in turn.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    class MgaTargetInfo
    {
        [JsonProperty("version")]
        public string version;
        [JsonProperty("list")]
        public MgaTargetGroup[] list;

        public MgaTargetInfo() { }

        public MgaTargetInfo(object obj)
        {
            try
            {
                // Because this is a JSON round trip, only members whose names match the
                // JsonProperty keys are picked up.
                MgaTargetInfo mgaTargetInfo = JsonConvert.DeserializeObject<MgaTargetInfo>(JsonConvert.SerializeObject(obj));

                // A null obj serializes to "null", which deserializes to null, so that case ends
                // here with fields unset.
                if (mgaTargetInfo == null)
                {
                    FSLogger.Exception(new System.Exception("Fail to Deserialize MgaTargetInfo. mgaTargetInfo is null"));
                    return;
                }

                // The parsed copy is logged before its values are taken over.
                mgaTargetInfo.Dump();

                this.version = mgaTargetInfo.version;
                this.list = mgaTargetInfo.list;
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(new System.Exception(string.Format("Fail to Deserialize MgaTargetInfo. err: {0}", e)));
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public void Dump()
        {
            // list?.Length prints blank when list is null, and the loop below skips null entries.
            FSLogger.Error(string.Format("[MgaTargetInfo] version: {0}, list length: {1}", this.version, this.list?.Length));
            if (this.list == null)
                return;
            foreach (MgaTargetGroup mgatarget in this.list)
                mgatarget?.Dump();
        }
    }

    class MgaTargetGroup
    {
        [JsonProperty("mgatarget")]
        public int mgatarget;
        [JsonProperty("gain")]
        public double gain;
        [JsonProperty("ire")]
        public MgaTargetIRE ire;
        [JsonProperty("colortone")]
        public MgaTargetColorTone colortone;

        public MgaTargetGroup()
        {
        }

        /// <summary>
        /// ire and colortone may be null, and Dump skips whichever is missing.
        /// </summary>
        public MgaTargetGroup(int mgatarget, double gain, MgaTargetIRE ire, MgaTargetColorTone colortone)
        {
            this.mgatarget = mgatarget;
            this.gain = gain;
            this.ire = ire;
            this.colortone = colortone;
        }

        public void Dump()
        {
            FSLogger.Error(string.Format("[MgaTargetGroup] mgatarget: {0}, gain: {1}", this.mgatarget, this.gain));
            this.ire?.Dump();
            this.colortone?.Dump("[colortone]");
        }
    }

    class MgaTargetIRE
    {
        [JsonProperty("rgb")]
        public int rgb;
        [JsonProperty("white")]
        public int white;
        [JsonProperty("gray")]
        public int gray;

        public MgaTargetIRE()
        {
        }

        /// <summary>
        /// Stores the IRE levels used for the rgb, white and gray targets, serialized under those
        /// same keys.
        /// </summary>
        public MgaTargetIRE(int rgb, int white, int gray)
        {
            this.rgb = rgb;
            this.white = white;
            this.gray = gray;
        }

        public void Dump()
        {
            FSLogger.Error(string.Format("[MgaTargetIRE] rgb: {0}, white: {1}, gray: {2}", this.rgb, this.white, this.gray));
        }
    }
}
