/*
 * Holds one KPI event as an event name, a category and a description string, plus a service name
 * chosen by product type. Each Set method builds the description from Combine pairs, cuts
 * everything from the last ';' on, and wraps the result in braces. Callers set category and
 * eventName, call one Set method, then pass the object to KPIFSLogger.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.System.Screen;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.KPI
{
    class KPIData
    {
        public string eventName;
        public string category;
        public string desc;
        private string _serviceName = "";

        /// <summary>
        /// Worked out on first read and cached: "23_artstore" for COBA2 products, otherwise
        /// "22_ambient".
        /// </summary>
        public string SERVICE_NAME
        {
            get
            {
                if (!string.IsNullOrEmpty(_serviceName))
                {
                    return _serviceName;
                }
                _serviceName = (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.COBA2) ? "23_artstore" : "22_ambient";
                return _serviceName;
            }
        }

        /// <summary>
        /// Enter Home
        /// </summary>
        public void SetEnterAmbientHomeData()
        {
            // mem_status is the constant "N", so at least one pair is always present. Example:
            // portrait gives "{mem_status=N;rot=Y}".
            this.desc = Combine("mem_status", "N") +
                        Combine("rot", KPIUtil.RotateState);

            // When every value is empty, desc is "" and LastIndexOf returns -1, so Substring
            // throws ArgumentOutOfRangeException.
            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }

        /// <summary>
        /// Return Home
        /// </summary>
        public void SetAmbientHomeOutData(double duration)
        {
            // duration uses double.ToString with the current culture, e.g. 12.5 gives
            // "duration=12.5;".
            this.desc = Combine("duration", duration.ToString()) +
                        Combine("mem_status", "N") +
                        Combine("rot", KPIUtil.RotateState);

            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }

        /// <summary>
        /// Banner Select
        /// </summary>
        public void SetSelectAmbientBannerData(string bannerName, string bannerType, string linkType)
        {
            this.desc = Combine("banner_title", bannerName) +
                        Combine("banner_type", bannerType) +
                        Combine("link_type", linkType) +
                        Combine("mem_status", "N");

            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }


        /// <summary>
        /// Local Content Category Content Item select
        /// </summary>
        public void SetSelectAmbientLocalCategoryContentData(string contentName, string contentId, string categoryNumber)
        {
            // All three arguments may be empty, in which case the trim below throws instead of
            // producing "{}".
            this.desc = Combine("content_name", contentName) +
                        Combine("content_id", contentId) +
                        Combine("category_number", categoryNumber);

            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }

        /// <summary>
        /// AutoBright KPI set
        /// </summary>
        public void SetAutoBrightData(bool value)
        {
            // true becomes "{value=O}", false becomes "{value=X}".
            string autoBrightValue = value ? "O" : "X";
            this.desc = Combine("value", autoBrightValue);
            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }

        /// <summary>
        /// Timer KPI set
        /// </summary>
        public void SetTimerData(ScreenManagerAmbientOfftimerSettingValue value)
        {
            // A value missing from KPIUtil's off-timer table yields "", leaving no pair and making
            // the trim below throw.
            string timer = KPIUtil.GetTimerString(value);
            this.desc = Combine("value", timer);
            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }

        /// <summary>
        /// Delete Photomode photo
        /// </summary>
        public void SetDeletePhotoData(bool value)
        {
            string _delete = value ? "O" : "X";
            this.desc = Combine("delete_photos", _delete);
            this.desc = this.desc.Substring(0, this.desc.LastIndexOf(';'));
            this.desc = "{" + this.desc + "}";
        }

        /// <summary>
        /// Returns "key=value;" or "" when the value is null or empty, so empty fields drop out of
        /// every description.
        /// </summary>
        public static string Combine(string s1, string s2)
        {
            return !string.IsNullOrEmpty(s2) ? s1 + "=" + s2 + ";" : "";
        }
    }
}
