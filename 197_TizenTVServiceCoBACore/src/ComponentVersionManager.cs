/*
 * Keeps, for each component id, a list of ComponentAgent entries, each pairing a DelegateFork with
 * a version number, and serves the highest-version delegate for an id. Add appends to the list and
 * sorts it in descending version order, so index 0 always holds the newest agent that Data
 * returns. An id is either a plain class id or Component.ComponentID(classId, instanceId). Every
 * access to the dictionary takes a lock on it. Removal drops either a whole id or only the agents
 * of one version, and the id is deleted once its list is empty.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// ComponentAgent
    /// </summary>
    public class ComponentAgent {
        /// <summary>
        /// Assigned by Add, so it is unset until the agent is registered.
        /// </summary>
        internal string id;
        internal string packageId;
        internal string path;
        public DelegateFork function;
        public int version;

        /// <summary>
        /// Runs the privilege check before storing anything. The version defaults to 1.
        /// </summary>
        public ComponentAgent(DelegateFork function, int version = 1) {
            FSPrivilegeUtil.PrivilegeChecker();
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>
    /// ComponentVersionManager : Component Type별 버젼 관리
    /// </summary>
    public class ComponentVersionManager {
        /// <summary>
        /// Each list is non-empty and sorted from highest to lowest version.
        /// </summary>
        internal Dictionary<string, List<ComponentAgent>> hashs = new Dictionary<string, List<ComponentAgent>>();

        public ComponentVersionManager() {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        public Boolean Add(string id, ComponentAgent agent) {
            lock (hashs) {
                agent.id = id;
                // Example: an existing list [3, 1] plus a new agent of version 2 sorts to [3, 2,
                // 1], and Data then returns the version 3 delegate.
                if (hashs.ContainsKey(id)) {
                    hashs[id].Add(agent);

                    //버젼별로 내림차순 정렬 한다
                    hashs[id].Sort(delegate(ComponentAgent a, ComponentAgent b) {
                        if (a.version > b.version) {
                            return -1;
                        } else if (a.version < b.version) {
                            return 1;
                        } else {
                            return 0;
                        }
                    });

                    foreach (ComponentAgent data in hashs[id]) {
                        FSLogger.DebugC("%s1, %d1, %s2", data.version, s1: data.id, s2: data.packageId);
                    }
                } else {
                    agent.id = id;
                    hashs.Add(id, new List<ComponentAgent>());
                    hashs[id].Add(agent);
                }
            }
            // Always returns true, whether a new id was created or an existing list was extended.
            return true;
        }

        public Boolean Add(string classId, string instanceId, ComponentAgent agent) {
            return Add(Component.ComponentID(classId, instanceId), agent);
        }

        public void Remove(string id) {
            lock (hashs) {
                if (hashs.ContainsKey(id)) {
                    hashs.Remove(id);
                }
            }
        }

        public void Remove(string classId, string instanceId) {
            Remove(Component.ComponentID(classId, instanceId));
        }

        internal void Remove(string id, int version) {
            lock (hashs) {
                if (hashs.ContainsKey(id)) {
                    // Matches are gathered first because removing from a List while enumerating it
                    // throws.
                    List<ComponentAgent> list = new List<ComponentAgent>();
                    foreach (ComponentAgent data in hashs[id]) {
                        if (data.version == version) {
                            FSLogger.DebugC("%s1, %d1", data.version, s1: data.id);
                            list.Add(data);
                        }
                    }

                    foreach (ComponentAgent data in list) {
                        hashs[id].Remove(data);
                        // Example: [2, 1] with version 1 removed leaves [2]; removing version 2
                        // then empties the list, and the id key is deleted.
                        if (hashs[id].Count == 0) {
                            hashs.Remove(id);
                        }
                    }
                }
            }
        }

        public DelegateFork Data(string classId, string instanceId = null) {
            lock (hashs) {
                // Returns null when no agent is registered under the resolved id.
                return DataComponentAgent(classId, instanceId)?.function;
            }
        }

        public void Clear() {
            lock (hashs) {
                hashs.Clear();
            }
        }

        internal ComponentAgent DataComponentAgent(string classId, string instanceId = null) {
            string id; // Need type info or instance id

            // Without an instanceId, classId is used as the key directly, so an agent added with
            // an instanceId is found only when the same instanceId is passed.
            if (string.IsNullOrEmpty(instanceId)) {
                id = classId;
            } else {
                id = Component.ComponentID(classId, instanceId);
            }

            // Data already holds this lock when it calls here; Monitor locks are reentrant, so the
            // nested lock does not deadlock.
            lock (hashs) {
                if (hashs.ContainsKey(id)) {
                    if (hashs[id].Count != 0) {
                        return hashs[id][0];
                    }
                }
                return null;
            }
        }
    }
}
