// Stand-in for the TV's Hybridcast service finder: which broadcast service a live program source
// stands for. There are no live program sources here, so no id is found.
using System;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public interface IServiceFinder
    {
        bool GetServiceIDByProgramSourceID(LiveContentActivity activity, string programSourceId, out ulong serviceId);
    }

    internal class ServiceFinderAPI : IServiceFinder
    {
        public bool GetServiceIDByProgramSourceID(LiveContentActivity activity, string programSourceId, out ulong serviceId)
        {
            serviceId = 0;
            throw new ArgumentException("No service for program source " + programSourceId);
        }
    }
}
