using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The channel list of the TV service.
    /// </summary>
    public interface IService : IDisposable
    {
        /// <summary>
        /// Fills service with the fetched fields of the first service that matches criteria;
        /// returns a positive value when one was found.
        /// </summary>
        int FindService(CriteriaHelper criteria, ServiceData service, bool onlyStored = false);
        int GetServiceCount(CriteriaHelper criteria, ref int Count);
        int InsertServiceList(List<ServiceData> services);
        int DeleteServiceList(CriteriaHelper criteria, bool forceDelete);
    }
}
