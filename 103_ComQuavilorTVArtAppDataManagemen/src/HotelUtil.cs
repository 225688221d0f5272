/*
 * Answers hotel-mode questions from system info: whether the TV has the B2B option, and which
 * hotel operation mode it is in. Both mode checks return false on any TV that is not a Frame TV,
 * before system info is read.
 */
using Tizen.TV.System.Config;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class HotelUtil
    {
        public static bool IsHotelTV()
        {
            bool ret = SystemInfoUtil.IsSupportB2BOption;
            ArtLog.I($"IsHotelTV({ret})");
            return ret;
        }

        /// <summary>
        /// True on a Frame hotel TV whose mode is None or Public; every other mode, or a non-hotel
        /// TV, gives false.
        /// </summary>
        public static bool IsHotelBrowserDisableMode()
        {
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.I(" Not Frame TV ");
                return false;
            }

            if (IsHotelTV())
            {
                HotelOperationMode opertorMode = GetHotelOperationMode();
                if(opertorMode == HotelOperationMode.None || opertorMode == HotelOperationMode.Public)
                {
                    ArtLog.E("HotelTV mode : " + opertorMode.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Narrower than IsHotelBrowserDisableMode: it is true only for Public, so None gives false
        /// here.
        /// </summary>
        public static bool IsHotelPublicMode()
        {
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.I(" Not Frame TV ");
                return false;
            }

            bool ret = false;
            if (IsHotelTV() && (GetHotelOperationMode() == HotelOperationMode.Public))
            {
                ret = true;
            }
            ArtLog.E($"IsHotelTVPublicMode({ret})");
            return ret;
        }

        private static HotelOperationMode GetHotelOperationMode()
        {
            int mode = system_info.GetInt(SystemInfoKeye.SYSTEM_INFO_KEY_FEATURE_INT_HOTEL_OPERATION_MODE);
            ArtLog.I($"HotelOperationMode({mode})");
            // The raw integer is cast without a range check; an undefined value becomes an unnamed
            // enum value that matches neither None nor Public.
            return (HotelOperationMode)mode;
        }
    }
}
