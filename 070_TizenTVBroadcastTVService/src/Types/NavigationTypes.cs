using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>The client (sub id) of a profile that an interface object works for.</summary>
    public enum Client
    {
        Default = 0,
        EpgPf = 1,
    }

    /// <summary>Columns of the channel list that criteria test; numbered as ServiceData.Tag.</summary>
    public enum TvsDbField
    {
        FChannelType = 1,
        FInputSrc = 2,
        FDeleted = 3,
    }

    /// <summary>Which columns a navigation fetches into each ServiceData.</summary>
    public enum RetrievedField
    {
        RetrievedFieldAll = 0,
    }

    /// <summary>The antennas a service comes from.</summary>
    public enum AntennaType
    {
        ANTENNA_A_AIR = 1,
        ANTENNA_B_AIR = 2,
        ANTENNA_A_CABLE = 3,
        ANTENNA_B_CABLE = 4,
        ANTENNA_IP = 5,
    }

    public enum ServiceType
    {
        SERVICE_TYPE_TV = 1,
        SERVICE_TYPE_RADIO = 2,
    }

    /// <summary>The services a navigation goes through.</summary>
    public enum NavigationMode
    {
        Default,
        NAVI_MODE_DIGITAL,
        // The name the multi-view plug-in (037) uses: the channels with a broadcast programme guide (Hybridcast).
        HybridBasic,
        // The name the contents browser (055) uses: every broadcast service.
        NAVIGATION_MODE_BROADCASTING = Default,
    }

    public enum NavigationSortMode
    {
        NAVI_SORT_DEFAULT,
        // The name the multi-view setup app (102) uses: by number, as the default.
        MinorNumber = NAVI_SORT_DEFAULT,
    }

    /// <summary>The criteria of the navigation modes.</summary>
    public static class NavigationModeHelper
    {
        /// <summary>
        /// Adds to criteria the conditions of mode: Default goes through every service, digital
        /// leaves out the analog ones. Services come by their numbers.
        /// </summary>
        public static void GetNavigationCriteria(NavigationMode mode, ref CriteriaHelper criteria, NavigationSortMode sortMode = NavigationSortMode.NAVI_SORT_DEFAULT)
        {
            if (criteria == null)
            {
                criteria = new CriteriaHelper();
            }
            if (mode == NavigationMode.NAVI_MODE_DIGITAL)
            {
                criteria.WhereNot((int)CriteriaHelper.Column.CHANNEL_TYPE, (int)ChannelType.ChannelTypeAtv);
                criteria.WhereNot((int)CriteriaHelper.Column.CHANNEL_TYPE, (int)ChannelType.ChannelTypeCableAtv);
            }
            criteria.OrderBy((int)CriteriaHelper.Column.MAJOR_NUMBER);
            criteria.OrderBy((int)CriteriaHelper.Column.MINOR_NUMBER);
        }
    }

    /// <summary>The results the interface calls return.</summary>
    public static class Result
    {
        public const int Success = 1;
    }
}
