/*
 * Looks up locations in the shared Fsm store, either all of them or a single one by its id.
 */
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    class LocationMgr : ILocationMgr
    {
        public List<ILocation> GetLocations()
        {
            return Fsm.Instance.GetItems<ILocation>();
        }

        public ILocation GetLocation(string locationId)
        {
            return Fsm.Instance.GetItem<ILocation>(locationId);
        }
    }
} // namespace Tizen.TV.GarvaVel
