/*
 * Keeps a single shared table from state name to its StateData icon paths. Set replaces any entry
 * with the same name. GetResPath returns the stored data, or null for an unknown name.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.StateMachine
{
    public class StateDataMap : Singleton<StateDataMap>
    {
        private Dictionary<string, StateData> map = null;

        private StateDataMap()
        {
            m_Init();
        }

        private void m_Init()
        {
            this.map = new Dictionary<string, StateData>();
        }

        public void Set(string state, StateData data)
        {
            // data must be non-null, because it is logged through ToString before being stored.
            FSLogger.Info($"Set state:{state} data:" + data.ToString());
            if (map.ContainsKey(state))
            {
                map.Remove(state);
                map.Add(state, data);
            }
            else
            {
                map.Add(state, data);
            }
        }

        public StateData GetResPath(string state)
        {
            if (map.ContainsKey(state))
                return map[state];

            return null;
        }
    }
}
