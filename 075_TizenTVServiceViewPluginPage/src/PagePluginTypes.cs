using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Creates a page plug-in of a class for a page instance.</summary>
    public delegate ViewPluginPageBase DelegateFork(string instanceId);

    /// <summary>
    /// What a page plug-in DLL's Tizen.TV.Service.ViewPlugin.Page.Factory implements: it adds its
    /// page classes (page types) to the version manager and says whether it took part.
    /// </summary>
    public interface IViewPluginFactory
    {
        bool GetViewPlugin(ref ViewPluginPageVersionManager vvm);
    }

    /// <summary>One registration of a page class: how to make an instance, and its version.</summary>
    public class ViewPluginAgent
    {
        internal string id;
        internal string doxygen;
        public DelegateFork function;
        public int version;

        public ViewPluginAgent(DelegateFork function, int version = 1)
        {
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>The page classes by class id (the page tile's type), newest version first.</summary>
    public class ViewPluginPageVersionManager
    {
        private readonly Dictionary<string, List<ViewPluginAgent>> hashs = new Dictionary<string, List<ViewPluginAgent>>();

        /// <summary>False for an empty class id or a missing agent or allocator; else the agent is kept.</summary>
        public bool Add(string classId, ViewPluginAgent agent, string doxygen = null)
        {
            if (string.IsNullOrEmpty(classId) || agent == null || agent.function == null)
            {
                FSLogger.ErrorC("Invalid page plugin: %s1", s1: classId);
                return false;
            }
            lock (hashs)
            {
                agent.id = classId;
                agent.doxygen = doxygen;
                if (!hashs.TryGetValue(classId, out List<ViewPluginAgent> list))
                {
                    list = new List<ViewPluginAgent>();
                    hashs.Add(classId, list);
                }
                list.Add(agent);
                list.Sort((a, b) => b.version.CompareTo(a.version));
            }
            return true;
        }

        /// <summary>The allocator of the newest version of the class; null when none is registered.</summary>
        public DelegateFork Data(string classId)
        {
            if (string.IsNullOrEmpty(classId))
            {
                return null;
            }
            lock (hashs)
            {
                return hashs.TryGetValue(classId, out List<ViewPluginAgent> list) && list.Count != 0 ? list[0].function : null;
            }
        }

        public List<string> ClassIds()
        {
            lock (hashs)
            {
                return new List<string>(hashs.Keys);
            }
        }

        internal void Merge(ViewPluginPageVersionManager other)
        {
            if (other == null || other == this)
            {
                return;
            }
            foreach (var pair in other.hashs)
            {
                foreach (ViewPluginAgent agent in pair.Value)
                {
                    Add(pair.Key, agent, agent.doxygen);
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
