/*
 * Declares lookups of a service's name, either by service id or in a preferred language from its
 * ServiceData, each returning a bool.
 */
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Service names, from the native library.
    /// </summary>
    public interface IServiceDataUtility : IDisposable
    {
        bool GetServiceName(ulong serviceId, ref string serviceName, bool remembered = true);
        bool GetMultilanguageServiceName(ServiceData serviceData, ref string serviceName, LanguageCode preferLang);
    }
}
