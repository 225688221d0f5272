/*
 * Holds the preview resource that a setting component serializes: the common text and icon fields
 * inherited from ResourceCommon plus a nested extension of display options. Construction fills the
 * extension with defaults, turns animation off on Tizen Lite and marks the type as
 * "SettingPreview", so callers only set the values that differ before serializing it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePreview : ResourceCommon
    {
        /// <summary>
        /// Default display options; the focused animation defaults cover 30 frames, indices 0
        /// through 29, so the count and end index move together if one of them changes.
        /// </summary>
        public sealed class PreviewExtention
        {
            /// <summary>
            /// dim
            /// </summary>
            public bool dim = false;

            /// <summary>
            /// animation_support
            /// </summary>
            public bool animation_support = true;

            /// <summary>
            /// focused_icon_animation_count
            /// </summary>
            public int focused_icon_animation_count = 30;

            /// <summary>
            /// focused_icon_animation_start_index
            /// </summary>
            public int focused_icon_animation_start_index = 0;

            /// <summary>
            /// focused_icon_animation_end_index
            /// </summary>
            public int focused_icon_animation_end_index = 29;

            /// <summary>
            /// unfocused_icon_index
            /// </summary>
            public int unfocused_icon_index = 0;

            /// <summary>
            /// flag_loading
            /// </summary>
            public bool flag_loading = false;

            /// <summary>
            /// loading_icon
            /// </summary>
            public string loading_icon = null;

            /// <summary>
            /// loading_icon_animation_count
            /// </summary>
            public int loading_icon_animation_count = 36;

            /// <summary>
            /// icon_fit
            /// </summary>
            public bool icon_fit = true;
        }

        public ResourcePreview()
        {
            extension = new PreviewExtention();
            if(FSSystemProperty.IsTizenLite)
            {
                extension.animation_support = false;
            }
            type = "SettingPreview";
        }

        /// <summary>
        /// The null initializer runs before the constructor body, so after construction this field
        /// always holds a fresh extension.
        /// </summary>
        public PreviewExtention extension = null;
    }
}
