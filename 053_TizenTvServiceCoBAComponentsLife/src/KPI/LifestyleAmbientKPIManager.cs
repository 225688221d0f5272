/*
 * Entry points for ambient-mode KPI events. Each static method creates a new KPIData, sets its
 * category and event name, fills the description with the matching Set method, and passes it to
 * KPIFSLogger, which sends it in the background only when the network is up. The methods share no
 * state and may be called in any order.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Screen;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.KPI
{
    class LifestyleAmbientKPIManager
    {
        public static void SendAmbientEnterHomeKPIData()
        {
            KPIData data = new KPIData();
            data.category = "PG001";
            data.eventName = "ENTER_HOME";
            data.SetEnterAmbientHomeData();
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        public static void SendAmbientHomeOutKPIData(double duration)
        {
            KPIData data = new KPIData();
            data.category = "EV003";
            data.eventName = "HOME_OUT";
            data.SetAmbientHomeOutData(duration);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        public static void SendAmbientBannerSelectKPIData(string bannerName, string bannerType, string linkType)
        {
            KPIData data = new KPIData();
            data.category = "EV005";
            data.eventName = "BANNER";
            data.SetSelectAmbientBannerData(bannerName, bannerType, linkType);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// If all three arguments are null or empty, building the description throws before
        /// anything is sent.
        /// </summary>
        public static void SendAmbientFavoriteSelectKPIData(string contentName, string contentId, string categoryNumber)
        {
            KPIData data = new KPIData();
            data.category = "EV101";
            data.eventName = "FAVORITE_AMBIENT";
            data.SetSelectAmbientLocalCategoryContentData(contentName, contentId, categoryNumber);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// With the default argument the description is "{value=X}".
        /// </summary>
        public static void SendAutoBrightKPIData(bool value = false)
        {
            KPIData data = new KPIData();
            data.category = "EV104";
            data.eventName = "AMBIENT_AUTOBRIGHT";
            data.SetAutoBrightData(value);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// value must be one of KPIUtil's five off-timer entries; any other value makes building
        /// the description throw before sending.
        /// </summary>
        public static void SendTimerKPIData(ScreenManagerAmbientOfftimerSettingValue value)
        {
            KPIData data = new KPIData();
            data.category = "EV105";
            data.eventName = "AMBIENT_SLEEPAFTER";
            data.SetTimerData(value);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// true becomes "{delete_photos=O}", false or omitted becomes "{delete_photos=X}".
        /// </summary>
        public static void SendDeletePhotoKPIData(bool value = false)
        {
            KPIData data = new KPIData();
            data.category = "EV106";
            data.eventName = "RESET_PHOTOS";
            data.SetDeletePhotoData(value);
            KPIFSLogger.GetInstance().SendEvent(data);
        }
    }
}
