namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// A group inside a group: the common group attributes, and the group it belongs to.
    /// </summary>
    public class Subgroup : CommonGroup
    {
        internal Subgroup()
        {
        }

        /// <summary>The id of the group that holds this subgroup.</summary>
        public string ParentId
        {
            get;
            internal set;
        }
    }
}
