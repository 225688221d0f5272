namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// A request from the scrollable view (render side) to its list (main side): bind or unbind the
    /// view of an item or of a group title, the scroll landed, the page width changed.
    /// </summary>
    internal class MainEvent
    {
        public enum EType
        {
            NONE = 0,
            BIND_COMPONENT,
            UNBIND_COMPONENT,
            BIND_GROUPNAME,
            UNBIND_GROUPNAME,
            LANDING_FINISH,
            PAGE_SIZE_CHANGED,
        }

        public EType type;
        /// <summary>The binding (MAIN/RENDER renderUID) the event belongs to.</summary>
        public int renderUID;
        /// <summary>Order of issue (set when sent).</summary>
        public int inc;

        public int uid;
        public int x;
        public int y;
        public float scale = 1.0f;
        public bool divider;
        public bool asyncBind;
        /// <summary>An unbind that removes the item (else the view only leaves the screen).</summary>
        public bool isRemove;

        public int groupIndex = -1;
        public int itemIndex = -1;

        public MainEvent()
        {
        }

        public MainEvent(int renderUID, EType type)
        {
            this.renderUID = renderUID;
            this.type = type;
        }

        public MainEvent(int renderUID, EType type, int uid) : this(renderUID, type)
        {
            this.uid = uid;
        }

        /// <summary>An event about a position of the list (LANDING_FINISH).</summary>
        public MainEvent(int renderUID, EType type, int groupIndex, int itemIndex) : this(renderUID, type)
        {
            this.groupIndex = groupIndex;
            this.itemIndex = itemIndex;
        }

        /// <summary>A bind of the item's view at this place.</summary>
        public MainEvent(int renderUID, EType type, int uid, int x, int y, float scale, bool divider) : this(renderUID, type, uid)
        {
            this.x = x;
            this.y = y;
            this.scale = scale;
            this.divider = divider;
        }
    }
}
