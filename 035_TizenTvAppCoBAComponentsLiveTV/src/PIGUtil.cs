using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>Whether the recent PIG may show the recent app, and how.</summary>
    public enum RecentAppPolicy
    {
        NoRecentApp,
        OperateWithInstalledDate,
        OperateWithoutPlay,
    }

    /// <summary>The recent PIG's product rules: its recent-app policy and the hotel mode.</summary>
    public static class PIGUtil
    {
        /// <summary>The feature eden.recent_app_policy (0 no recent app, 1 with its installed date, 2 without playing; unset: 1).</summary>
        public static RecentAppPolicy RecentAppPolicy
        {
            get
            {
                int value = (int)RecentAppPolicy.OperateWithInstalledDate;
                try
                {
                    value = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.recent_app_policy");
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("recent_app_policy: %s1", s1: e.Message);
                }
                return Enum.IsDefined(typeof(RecentAppPolicy), value) ? (RecentAppPolicy)value : RecentAppPolicy.OperateWithInstalledDate;
            }
        }

        /// <summary>The TV is in hotel mode.</summary>
        public static bool IsHotelMode()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IsHotelMode, out bool hotel);
            return hotel;
        }
    }
}
