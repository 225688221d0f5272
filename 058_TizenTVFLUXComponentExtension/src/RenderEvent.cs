/*
 * Carries one render request as a plain mutable object: requestType tells the kind, the index and
 * uid fields locate the target, and the nested structs and edit-mode fields hold further details.
 * Nothing here checks which fields are filled for a given type, so the sender and the reader must
 * agree on that.
 */
namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// A request from the list (main side) to its scrollable view (render side): items inserted,
    /// removed, moved or resized, views bound, the bridge changed, edit mode ...
    /// </summary>
    internal class RenderEvent
    {
        public enum EType
        {
            /// <summary>
            /// The values run from NONE = 0 to EDIT_MODE_END = 15 in declaration order. A new
            /// RenderEvent starts as NONE, and inserting a member in the middle renumbers every
            /// later one.
            /// </summary>
            NONE = 0,
            INSERT,
            REMOVE,
            MOVE,
            UPDATE,
            UI_DIRECTION_CHANGED,
            COMPLETE_BIND_COMPONENT,
            COMPLETE_BIND_GROUP_NAME,
            COMPLETE_BIND_GROUPDIVIDER,
            UPDATE_GROUPNAME,
            BIND_BRIDGE,
            UNBIND_BRIDGE,
            RESET_ITEMS,
            EDIT_MODE_PREPARE,
            EDIT_MODE_START,
            EDIT_MODE_END,
        }

        /// <summary>
        /// uid, width and height are parallel arrays that are meant to hold count entries each.
        /// Copying the struct copies only the array references, so the copy shares the same arrays.
        /// </summary>
        public struct InsertInfo
        {
            public int count;
            public int[] uid;
            public int[] width;
            public int[] height;
        }

        public struct RemoveInfo
        {
            public bool removeGroup;
        }

        public struct MoveInfo
        {
            public int from;
            public int to;
        }

        public struct UpdateInfo
        {
            public uint compId;
            public int width;
            public int height;
            public bool morphingOn;
        }

        public struct BridgeInfo
        {
            public int renderUID;
        }

        public struct ComponentInfo
        {
            public uint componentId;
            public int width;
            public int height;
        }

        public EType requestType;
        public int linearIndex;
        public int indexGroup;
        public int indexItem;
        public int uid;
        public bool enableMotion;

        /// <summary>
        /// These struct fields are value types, so each RenderEvent holds its own copy and they are
        /// never null.
        /// </summary>
        public InsertInfo insert;
        public RemoveInfo remove;
        public MoveInfo move;
        public UpdateInfo update;
        public BridgeInfo bridge;
        public ComponentInfo connectComponent;
        public ComponentInfo divider;

        public Tizen.TV.FLUX.UIDirection uiDirection;

        /// <summary>
        /// Both edit-mode indices start at -1 and the opacity at 1.0, so an event that never sets
        /// them carries these defaults.
        /// </summary>
        public int editModeStartIndex = -1;
        public int editModeEndIndex = -1;
        public float editModeOpacity = 1.0f;
        public int editModeGap;
    }
}
