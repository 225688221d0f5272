/*
 * Declares tuning and TV mode calls: reading and setting the mode, the current service, service
 * lists and counts filtered by a CriteriaHelper, the latest RF and TV Plus services, the start
 * service, and tuning a service by id. Several calls also have a shorter overload without the mode
 * and the list type.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Tuning and the current TV mode of one profile and sub id.
    /// </summary>
    public interface IServiceNavigation : IDisposable
    {
        int GetTvMode(TvMode tvMode);
        int SetTvMode(TvMode tvMode, string appID = "NoAppId");
        int SetTvMode(TvMode tvMode, UInt64 serviceId, string appID);
        int SetTvModeInfo(TvMode tvMode, bool cacheOnly);
        int GetCurrentServiceInfo(TvMode tvMode, CriteriaHelper fetchCriteria, ServiceData service);
        int GetCurrentServiceInfo(CriteriaHelper fetchCriteria, ServiceData service);
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services, TvMode tvMode, ServiceListType serviceListType, bool includeDefaultCurrent = false);
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services);
        int GetServiceCount(CriteriaHelper criteria, ref int count, TvMode tvMode, ServiceListType serviceListType);
        int GetServiceCount(CriteriaHelper criteria, ref int count);
        int GetLatestRFService(ref UInt64 serviceId, TvMode tvMode);
        int GetLatestTvPlusService(ref UInt64 serviceId, TvMode tvMode);
        /// <summary>
        /// Unless told otherwise, a service change has no direction, is not cache-only and names
        /// the app as "NoAppId", the same default that the two-argument SetTvMode uses.
        /// </summary>
        int SetService(UInt64 serviceId, ServiceChangeDirection changeDirection = ServiceChangeDirection.None, bool cacheOnly = false, string appID = "NoAppId");
        int SetServiceWithoutChangingServiceInfo(UInt64 serviceId, bool retainUnlocked);
        int GetStartService(ref UInt64 serviceId, ref Source source);
    }
}
