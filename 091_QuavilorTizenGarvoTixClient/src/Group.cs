using Tizen;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Represents the group.
    /// </summary>
    public class Group : CommonGroup
    {
        /// <summary>
        /// Created in the constructor and only set to null in the finalizer, so Subgroups never
        /// sees null while the object is reachable.
        /// </summary>
        List<Subgroup> _subgroups;

        /// <summary>
        /// Group Constructor.
        /// </summary>
        internal Group()
        {
            Log.Debug("SC_CSAPI", "Group Constructor ");
            _subgroups = new List<Subgroup>();
        }

        /// <summary>
        /// Group Destructor.
        /// </summary>
        ~Group()
        {
            _subgroups = null;
        }

        /// <summary>
        /// Reads only subgroups Collection. It represents the subgroup collection of group.
        /// </summary>
        public ReadOnlyCollection<Subgroup> Subgroups
        {
            get
            {
                return _subgroups.AsReadOnly();
            }
        }

        /// <summary>
        /// Adds subgroup to the group.
        /// </summary>
        internal void AddSubgroup(Subgroup subgroup, string groupId)
        {
            // Replaces any subgroup with a matching Id, so a repeated groupId updates the entry
            // instead of duplicating it, assuming groupId is the subgroup's own Id.
            _subgroups.RemoveAll(x=>x.Id == groupId);
            _subgroups.Add(subgroup);
        }
    }
}
