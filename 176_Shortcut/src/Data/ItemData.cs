/*
 * Describes one tile of the shortcut list: what selecting it does, which layout it uses, its
 * normal and focused images, its texts, identity and focus sizing. The models fill it: channel
 * tiles use Id as the service id, and the add button is the only tile the channel model creates
 * with type TEXT_0_IMAGE.
 */
using Tizen.NUI;

namespace Shortcut.Data
{
    class ItemData
    {
        public enum ActionType
        {
            NONE = 0,
            ADD_ITEM,
            DELETE_ITEM,
            LAUNCH_TV,
            LAUNCH_MANUAL,
            LAUNCH_MENU,
            LAUNCH_TTX_MIX,
            CHANGE_SOURCE
        }
        /// <summary>
        /// Channel tiles use TEXT_2_IMAGE, or TEXT_2_IMAGE_D when a default icon replaces a missing
        /// one. Source tiles use TEXT_0_IMAGE for brand logos and TEXT_1_IMAGE otherwise.
        /// </summary>
        public enum ItemType
        {
            TEXT_0_IMAGE = 0,
            TEXT_1_IMAGE,
            TEXT_1_IMAGE_D,
            TEXT_2_IMAGE,
            TEXT_2_IMAGE_D
        }

        public ItemData()
        {
        }

        public string Name { get; set; }
        public ActionType Action { get; set; }
        public ItemType Type { get; set; }
        public string ImageFg { get; set; }
        public string ImageFgF { get; set; }
        public string ImageBg { get; set; }
        public string ImageShadow { get; set; }
        public string ImageShadowF { get; set; }
        public string ImageOption { get; set; }
        public string ImageOptionF { get; set; }
        public string TextMain { get; set; }
        public string TextSub { get; set; }
        public string TextAlt { get; set; }
        /// <summary>
        /// Service id for channel tiles; 0 for the add button.
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// Channel type as an integer, stored with an inserted channel so its type can be looked up
        /// again.
        /// </summary>
        public int DataType { get; set; }
        /// <summary>
        /// The channel tile to add for the add button, or the SourceData for a source tile.
        /// </summary>
        public object Data { get; set; }
        public bool Editable { get; set; }
        public bool Active { get; set; }
        public Size2D Size2D { get; set; }
        public float FocusedScale { get; set; }
        public float SelectedScale { get; set; }
        public bool Focused { get; set; }
    }
}
