/*
 * Decides how the TV should tune to a channel and builds the data for that tune request.
 * GetTuneType reads the device type and source ID from DeviceInfo, plus two vconf settings, to
 * pick a tune type. GetRequestType, GetSourceID and MakeActionUrl each take a tune type, such as
 * the one GetTuneType returns, and map it to a request kind, a source ID, or an action string
 * built from a channel number or source ID. The singleton holds no state of its own, so every call
 * reads the device settings again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace ContentsBrowser
{
    /// <summary>
    /// TuneMgr
    /// @brief tune manager class
    /// @ingroup CompManager
    /// @{
    /// </summary>
    public class TuneMgr
    {
        /// <summary>
        /// GetTuneType yields only NONE, RF, STB_IP or STB_MBR. TVPlus is handled only when a
        /// caller passes it in, and it then gets the same request kind and source ID as RF.
        /// </summary>
        public enum TUNE_TYPE
        {
            NONE = 0,   /**< type : none */
            RF,         /**< type : RF */
            TVPlus,     /**< type : TVPlus */
            STB_MBR,    /**< type : STB MBR */
            STB_IP,     /**< type : STB IP */
            MAX         /**< type : max */
        }
        /**
        * @fn  static public TuneMgr Instance { get; }
        * @brief Instance getter method
        * @return reference to tune manager.
        */
        public static TuneMgr Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Created eagerly on first use of the class; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static TuneMgr instance = new TuneMgr();

        private TuneMgr()
        {
        }

        /**
        * @fn         public TUNE_TYPE GetTuneType()
        * @brief      Get tune type method
        * @return     TUNE_TYPE
        */
        public TUNE_TYPE GetTuneType()
        {
            string deviceType = DeviceInfo.Instance.DeviceType;
            string connectionType = Vconf.GetString("db/mvpd_list/is_ipcontrol");
            string mvpdType = Vconf.GetString("db/mvpd_list/selected_mvpd");
            TUNE_TYPE retTuneType = TUNE_TYPE.NONE;

            // deviceType is compared with the empty string rather than null, while the two vconf
            // values are checked for null. Any of these failing returns NONE before the source ID
            // is read.
            if (connectionType == null || mvpdType == null || deviceType == string.Empty)
            {
                FSLogger.InfoC("[CBHome] connectionType or mvpdType or retDeviceType = NULL!!");
                return TUNE_TYPE.NONE;
            }

            int msoSource = DeviceInfo.Instance.SourceId;

            FSLogger.InfoC("[CBHome] -----------------------msoSource = %d1",msoSource);

            // This test comes first, so one of these device type codes, or a source ID of 0, gives
            // RF even when the connection type is IP or MBR. For example, connection "IP" with
            // SourceId 0 gives RF.
            if (deviceType == "P" || deviceType == "Y" || deviceType == "N" || msoSource == 0)
            {
                FSLogger.InfoC("[CBHome] RF");
                retTuneType = TUNE_TYPE.RF;
            }
            else if (connectionType == "IP")
            {
                FSLogger.InfoC("[CBHome] IP");
                retTuneType = TUNE_TYPE.STB_IP;
            }
            else if (connectionType == "MBR" || deviceType == "X")
            {
                FSLogger.InfoC("[CBHome] MBR");
                retTuneType = TUNE_TYPE.STB_MBR;
            }

            // If no branch matched, such as an empty connection type with an unlisted device code
            // and a nonzero source, the result stays NONE.
            FSLogger.InfoC("[CBHome] retTuneType = %s1", FSLogger.GetEnumName(retTuneType));
            return retTuneType;
        }

        /**
        * @fn         public string GetRequestType(TUNE_TYPE tuneType)
        * @brief      Get request type method
        * @param[in]  tuneType  tune type
        * @return     string
        */
        public string GetRequestType(TUNE_TYPE tuneType)
        {
            FSLogger.InfoC("[CBHome] tuneType = %s1", FSLogger.GetEnumName(tuneType));

            // NONE, MAX and any other value fall through the switch and return an empty string.
            string retRequestType = "";
            switch (tuneType)
            {
                case TUNE_TYPE.RF: retRequestType = "TUNER_REQUEST"; break;
                case TUNE_TYPE.TVPlus: retRequestType = "TUNER_REQUEST"; break;
                case TUNE_TYPE.STB_MBR: retRequestType = "MBR_REQUEST"; break;
                case TUNE_TYPE.STB_IP: retRequestType = "HTTP_REQUEST"; break;
            }

            FSLogger.InfoC("[CBHome] retRequestType = %s1", retRequestType);
            return retRequestType;
        }
        /**
        * @fn         public int GetSourceID(TUNE_TYPE tuneType)
        * @brief      Get source ID method
        * @param[in]  tuneType  tune type
        * @return     int
        */
        public int GetSourceID(TUNE_TYPE tuneType)
        {
            FSLogger.InfoC("[CBHome] tuneType = %s1", FSLogger.GetEnumName(tuneType));
            // RF, TVPlus and unmatched types return 0; only the two set-top box types read the
            // current source ID.
            int retSourceID = 0;
            switch (tuneType)
            {
                case TUNE_TYPE.RF: break;
                case TUNE_TYPE.TVPlus: break;
                case TUNE_TYPE.STB_MBR: retSourceID = DeviceInfo.Instance.SourceId; break;
                case TUNE_TYPE.STB_IP: retSourceID = DeviceInfo.Instance.SourceId; break;
            }
            FSLogger.InfoC("[CBHome] retSourceID = %d1", retSourceID);

            return retSourceID;
        }

        /**
         * @fn         ParseChannelNum
         * @brief      Split a channel number into its major and minor parts.
 
         * @param [in] channelNum channel number, e.g. "7" or "7-1"
         * @param [out] major major channel number, -1 if none
         * @param [out] minor minor channel number, -1 if none
         *
         * @return     -
         */
        private void ParseChannelNum(string channelNum, out int major, out int minor)
        {
            major = -1;
            minor = -1;
            // Null, empty, "0", "-" and "." leave both parts at -1; any other text is split on '-'
            // or '.'.
            if (channelNum != null && channelNum.Length > 0 && channelNum != "0" && channelNum != "-" && channelNum != ".")
            {
                char[] delimiters = { '-', '.' };
                string[] channelNumberSegments = channelNum.Split(delimiters);

                // For "7-1" the split gives "7" and "1", so major is 7 and minor is 1. For "7"
                // there is one segment, so major is parsed from the whole string and minor stays
                // -1. A segment that is not an integer, including the empty one left by "7.",
                // makes int.Parse throw FormatException.
                if (channelNumberSegments != null && channelNumberSegments.Length > 1)
                {
                    major = int.Parse(channelNumberSegments[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    major = int.Parse(channelNum, CultureInfo.InvariantCulture);
                }

                if (channelNumberSegments != null && channelNumberSegments.Length > 1)
                {
                    minor = int.Parse(channelNumberSegments[1], CultureInfo.InvariantCulture);
                }
            }
        }

        /**
        * @fn         public string MakeActionUrl(TUNE_TYPE tuneType, string channelNum = "", string sourceID = "")
        * @brief      Make action url method
        * @param[in]  tuneType  tune type
        * @param[in]  channelNum  channel number
        * @param[in]  sourceID  source ID
        * @return     string
        */
        public string MakeActionUrl(TUNE_TYPE tuneType, string channelNum = "", string sourceID = "")
        {
            string retActionUrl = "";
            switch (tuneType)
            {
                case TUNE_TYPE.RF:
                    int major = -1;
                    int minor = -1;

                    // For RF the channel is chosen by sourceID; channelNum is only logged.
                    ulong serviceId = TuneWrapper.Instance.GetServiceIDBYProgramID(sourceID);

                    FSLogger.InfoC("[CBHome] channelNum: %s1, sourceID: %s2", channelNum, sourceID);

                    // serviceId is unsigned, so this catches only zero, and retActionUrl then
                    // stays empty.
                    if (serviceId <= 0)
                    {
                        FSLogger.ErrorC("[CBHome] get service ID error!!!");
                    }
                    else
                    {
                        TuneWrapper.Instance.GetMajroAndMinor(serviceId.ToString(), out major, out minor);
                        // The major and minor numbers come from the service ID, not from
                        // channelNum. All three values are stored as strings in a JSON object, so
                        // major 7 and minor 1 become "7" and "1".
                        retActionUrl = new Dictionary<string, object>
                        {
                                { "serviceId", serviceId.ToString() },
                                { "major", major.ToString() },
                                { "minor", minor.ToString() }
                        }.ToJsonString();
                    }
                    break;

                case TUNE_TYPE.STB_MBR:
                    // For MBR the channel number is returned unchanged as the action string.
                    retActionUrl = channelNum;
                    break;

                case TUNE_TYPE.STB_IP:
                    int major_ip = -1;
                    int minor_ip = -1;
                    // Only the major part is used below, so "7-1" tunes by 7 and the minor is
                    // dropped.
                    ParseChannelNum(channelNum, out major_ip, out minor_ip);
                    string selectedMVPD = Vconf.GetString("db/mvpd_list/selected_mvpd");
                    string tunerType = null;

                    // The selected MVPD from vconf picks the tuner name in the request path. Three
                    // selections are recognized; any other leaves tunerType null, which
                    // concatenates as an empty path segment.
                    if (selectedMVPD == "livetv_directv")
                    {
                        FSLogger.InfoC("[CBHome] directv");
                        tunerType = "directv";
                    }
                    else if (selectedMVPD == "livetv_dish")
                    {
                        FSLogger.InfoC("[CBHome] dish");
                        tunerType = "dish";
                    }
                    else if (selectedMVPD == "livetv_twc")
                    {
                        FSLogger.InfoC("[CBHome] twc");
                        tunerType = "twc";
                    }

                    retActionUrl = "http://localhost:4000/api/v1/" + tunerType + "/tune/" + major_ip.ToString();
                    break;
            }

            // NONE, TVPlus and MAX fall through the switch and return an empty string.
            FSLogger.InfoC("[CBHome] retActionUrl = %s1", retActionUrl);
            return retActionUrl;
        }
    }
    /**@}*/
}
