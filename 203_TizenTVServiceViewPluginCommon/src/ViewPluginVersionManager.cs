using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// The view plug-in classes by class id (the tile type that the UIJson "type" names), each
    /// with its agents sorted by version, newest first (as CoBA's ComponentVersionManager keeps
    /// components).
    /// </summary>
    public class ViewPluginVersionManager
    {
        internal readonly Dictionary<string, List<ViewPluginAgent>> hashs = new Dictionary<string, List<ViewPluginAgent>>();

        /// <summary>The DLL whose factory is adding now; its agents remember it (set by the loader).</summary>
        internal string loadingPath;

        /// <summary>False for an empty class id or a missing agent or allocator; else the agent is kept.</summary>
        public bool Add(string classId, ViewPluginAgent agent, string doxygen = null)
        {
            if (string.IsNullOrEmpty(classId) || agent == null || agent.function == null)
            {
                FSLogger.ErrorC("Invalid view plugin: %s1", s1: classId);
                return false;
            }
            lock (hashs)
            {
                agent.id = classId;
                agent.doxygen = doxygen;
                agent.path = loadingPath ?? agent.path;
                if (!hashs.TryGetValue(classId, out List<ViewPluginAgent> list))
                {
                    list = new List<ViewPluginAgent>();
                    hashs.Add(classId, list);
                }
                list.Add(agent);
                // Newest version first; an equal version keeps the earlier registration first.
                list.Sort((a, b) => b.version.CompareTo(a.version));
                FSLogger.DebugC("Add %s1, version %d1", agent.version, s1: classId);
            }
            return true;
        }

        public void Remove(string classId)
        {
            lock (hashs)
            {
                hashs.Remove(classId);
            }
        }

        /// <summary>The agent of the newest version of the class; null when none is registered.</summary>
        public ViewPluginAgent Agent(string classId)
        {
            if (string.IsNullOrEmpty(classId))
            {
                return null;
            }
            lock (hashs)
            {
                if (hashs.TryGetValue(classId, out List<ViewPluginAgent> list) && list.Count != 0)
                {
                    return list[0];
                }
                return null;
            }
        }

        /// <summary>The allocator of the newest version of the class; null when none is registered.</summary>
        public DelegateFork Data(string classId)
        {
            return Agent(classId)?.function;
        }

        public string Doxygen(string classId)
        {
            return Agent(classId)?.doxygen;
        }

        public List<string> ClassIds()
        {
            lock (hashs)
            {
                return new List<string>(hashs.Keys);
            }
        }

        /// <summary>Takes over every agent of another manager (a loaded DLL's registrations).</summary>
        internal void Merge(ViewPluginVersionManager other)
        {
            if (other == null || other == this)
            {
                return;
            }
            lock (other.hashs)
            {
                foreach (var pair in other.hashs)
                {
                    foreach (ViewPluginAgent agent in pair.Value)
                    {
                        Add(pair.Key, agent, agent.doxygen);
                    }
                }
            }
        }

        public void Clear()
        {
            lock (hashs)
            {
                hashs.Clear();
            }
        }
    }
}
