/*
 * Exposes locations held by Fsm.Instance: the parameterless GetItems call for the list, and lookup
 * by location id for one location.
 */
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    class LocationMgr : ILocationMgr
    {
        public List<ILocation> GetLocations()
        {
            List<ILocation> fsmItem = Fsm.Instance.GetItems<ILocation>();
            return fsmItem;
        }

        public ILocation GetLocation(string locationId)
        {
            ILocation fsmItem = Fsm.Instance.GetItem<ILocation>(locationId);
            return fsmItem;
        }
    }
}
