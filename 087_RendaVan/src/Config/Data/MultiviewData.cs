/*
 * MultiviewData holds a camera id and name behind a per-instance lock, and both start empty.
 * LastUsedCamInfo is a plain device id and name pair whose ToString produces JSON.
 */
namespace RendaVan.Config.Data
{
    public class MultiviewData
    {
        private readonly object locker = new object();

        private string id = string.Empty;
        private string name = string.Empty;

        /// <summary>
        /// Serialized as CameraId and CameraName, the keys AppConfigFileIO reads back when it
        /// loads.
        /// </summary>
        public string CameraId
        {
            get
            {
                lock (locker)
                {
                    return id;
                }
            }

            set
            {
                lock (locker)
                {
                    id = value;
                }
            }
        }
        public string CameraName
        {
            get
            {
                lock (locker)
                {
                    return name;
                }
            }

            set
            {
                lock (locker)
                {
                    name = value;
                }
            }
        }

        /// <summary>
        /// Goes through the locked setters, so construction follows the same path as later updates.
        /// </summary>
        public MultiviewData(string id, string name)
        {
            this.CameraId = id;
            this.CameraName = name;
        }

        public MultiviewData()
        {
        }
    }

    public class LastUsedCamInfo
    {
        /// <summary>
        /// The JSON keys are the lowercase deviceId and deviceName, so ToString output uses those
        /// names instead of the property names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deviceId")]
        public string DeviceId { get; set; } = string.Empty;
        [Newtonsoft.Json.JsonProperty("deviceName")]
        public string DeviceName { get; set; } = string.Empty;

        public LastUsedCamInfo(string id, string name)
        {
            this.DeviceId = id;
            this.DeviceName = name;
        }

        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
