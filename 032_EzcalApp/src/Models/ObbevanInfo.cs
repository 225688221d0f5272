/*
 * Models a JSON document with version, date and author strings plus an array of detail entries.
 * Each entry carries an index, model name, panel type, picture mode and backlight value, along
 * with nested color tone, gamma, MCC and WCR groups. WCR in turn holds a color mapping of eighteen
 * RGB entries. The object constructor converts any input by serializing it to JSON and
 * deserializing it as ObbevanInfo. Dump logs the indented JSON, while Serialize returns the
 * compact form.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    class ObbevanInfo
    {
        [JsonProperty("version")]
        public string version;
        [JsonProperty("date")]
        public string date;
        [JsonProperty("author")]
        public string author;
        [JsonProperty("DetailInfo")]
        public ObbevanDetailInfo[] DetailInfo;

        public ObbevanInfo()
        {
        }

        public ObbevanInfo(object obj)
        {
            try {
                // A null obj serializes to "null" and gives a null tmp, and the null-conditional
                // reads below then leave every field null.
                ObbevanInfo tmp = JsonConvert.DeserializeObject<ObbevanInfo>(JsonConvert.SerializeObject(obj));
                this.version = tmp?.version;
                this.date = tmp?.date;
                this.author = tmp?.author;
                this.DetailInfo = tmp?.DetailInfo;
            } catch (Exception e) {
                FSLogger.Error(string.Format("Fail to Parse ObbevanInfo. err: {0}", e));
            }
        }

        public void Dump()
        {
            FSLogger.Error("ObbevanInfo: " + ToJson());
        }

        public string Serialize()
        {
            // Serialize returns one-line JSON, and ToJson returns the same content indented; both
            // use the JsonProperty key names.
            string jsonString = JsonConvert.SerializeObject(this);
            return jsonString;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    /// <summary>
    /// One entry of the DetailInfo array; every JSON key matches its field name, case included.
    /// </summary>
    class ObbevanDetailInfo
    {
        [JsonProperty("index")]
        public int index;
        [JsonProperty("ModelName")]
        public string ModelName;
        [JsonProperty("PanelType")]
        public string PanelType;
        [JsonProperty("PictureMode")]
        public string PictureMode;
        [JsonProperty("ColorTone")]
        public ObbevanColorTone ColorTone;
        [JsonProperty("Backlight")]
        public int Backlight;
        [JsonProperty("Gamma")]
        public ObbevanGamma Gamma;
        [JsonProperty("MCC")]
        public ObbevanMCC MCC;
        [JsonProperty("WCR")]
        public ObbevanWCR WCR;
    }

    class ObbevanColorTone
    {
        [JsonProperty("W2_Rgain")]
        public int W2_Rgain;
        [JsonProperty("W2_Bgain")]
        public int W2_Bgain;
        [JsonProperty("target")]
        public XY target;
    }

    class ObbevanGamma
    {
        [JsonProperty("Movie_Gamma")]
        public int Movie_Gamma;
        [JsonProperty("M_Sub_Gamma")]
        public int M_Sub_Gamma;
    }

    class ObbevanMCC
    {
        [JsonProperty("M_Skin_UV")]
        public int M_Skin_UV;
        [JsonProperty("M_Skin_Sat")]
        public int M_Skin_Sat;
    }

    /// <summary>
    /// WCR_Mode and A_SAT_R_1234 are plain integers, and the colour mapping is nested under
    /// "Color_Mapping".
    /// </summary>
    class ObbevanWCR
    {
        [JsonProperty("WCR_Mode")]
        public int WCR_Mode;
        [JsonProperty("A_SAT_R_1234")]
        public int A_SAT_R_1234;
        [JsonProperty("Color_Mapping")]
        public ObbevanColorMapping Color_Mapping;
    }

    /// <summary>
    /// Eighteen RGB entries: six colours in a base set plus the same six with suffix 1 and again
    /// with suffix 2, each under a JSON key equal to its field name.
    /// </summary>
    class ObbevanColorMapping
    {
        [JsonProperty("A_Red")]
        public RGB A_Red;
        [JsonProperty("A_Green")]
        public RGB A_Green;
        [JsonProperty("A_Blue")]
        public RGB A_Blue;
        [JsonProperty("A_Yellow")]
        public RGB A_Yellow;
        [JsonProperty("A_Cyan")]
        public RGB A_Cyan;
        [JsonProperty("A_Magenta")]
        public RGB A_Magenta;
        [JsonProperty("A_Red1")]
        public RGB A_Red1;
        [JsonProperty("A_Green1")]
        public RGB A_Green1;
        [JsonProperty("A_Blue1")]
        public RGB A_Blue1;
        [JsonProperty("A_Yellow1")]
        public RGB A_Yellow1;
        [JsonProperty("A_Cyan1")]
        public RGB A_Cyan1;
        [JsonProperty("A_Magenta1")]
        public RGB A_Magenta1;
        [JsonProperty("A_Red2")]
        public RGB A_Red2;
        [JsonProperty("A_Green2")]
        public RGB A_Green2;
        [JsonProperty("A_Blue2")]
        public RGB A_Blue2;
        [JsonProperty("A_Yellow2")]
        public RGB A_Yellow2;
        [JsonProperty("A_Cyan2")]
        public RGB A_Cyan2;
        [JsonProperty("A_Magenta2")]
        public RGB A_Magenta2;
    }
}
