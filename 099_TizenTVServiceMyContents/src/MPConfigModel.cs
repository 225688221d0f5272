/*
 * Keeps the player's shuffle and repeat settings as one process-wide instance. The instance is
 * loaded from a JSON string in vconf when the class is first used and written back by Save.
 */
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;
using LitJson;


namespace Tizen.TV.Service.MyContents
{
    public class MPConfigModel
    {
        /// <summary>
        /// The initializer for key runs before this body, so key is already set when read. Any
        /// exception while parsing or reading the two fields resets both settings to false and off,
        /// even if one had already been read.
        /// </summary>
        private MPConfigModel()
        {
            this.ShuffleMode = "false";
            this.RepeatMode = "off";

            string strData = Vconf.GetString(key);
            if (strData != null && strData != "")
            {
                try
                {
                    JsonData m_jsonData = JsonMapper.ToObject(strData);
                    if (null != m_jsonData)
                    {
                        this.ShuffleMode = (string)m_jsonData["shuffleMode"];
                        this.RepeatMode = (string)m_jsonData["repeatMode"];
                    }
                }
                catch (global::System.Exception)
                {
                    this.ShuffleMode = "false";
                    this.RepeatMode = "off";
                }
            }
        }

		public static MPConfigModel GetInstance()
		{
			return instance;
		}

		private static readonly MPConfigModel instance = new MPConfigModel();

        public string ShuffleMode { get; set; }
        public string RepeatMode { get; set; }

		private string key = "db/mycontents/playerInfo";

        /// <summary>
        /// Writes both values as JSON under the same key the constructor reads, so they are loaded
        /// again the next time the instance is created in a new process.
        /// </summary>
        public void Save()
        {

            VconfParam vParam = new VconfParam();
            vParam.shuffleMode = ShuffleMode;
            vParam.repeatMode = RepeatMode;
            string strData = JsonHelper.Convert2Json(vParam);

            MCLogger.E("Save : [" + strData + "]");

            Vconf.SetString(key, strData);

        }

    }
}
