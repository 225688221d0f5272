/*
 * Defines the preview card object that the setting resources fill and serialize, adding a nested
 * extension with display options. The constructor always creates the extension, so callers can set
 * its fields at once. It also marks the card type as SettingPreview and turns animation off on
 * Tizen Lite.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePreview : ResourceCommon
    {
        public PreviewExtention extension;

        public ResourcePreview()
        {
            extension = new PreviewExtention();

            if (FSSystemProperty.IsTizenLite)
            {
                extension.animation_support = false;
            }

            type = "SettingPreview";
        }

        public sealed class PreviewExtention
        {
            public bool dim = false;
            public bool animation_support = true;
            /// <summary>
            /// By default the focused icon plays frames 1 through 60.
            /// </summary>
            public int focused_icon_animation_count = 60;
            public int focused_icon_animation_start_index = 1;
            public int focused_icon_animation_end_index = 60;
            public int unfocused_icon_index = 0;
            public bool flag_loading = false;
            public bool current_source = false;
            public string loading_icon = null;
            public string check_icon = null;
            public int loading_icon_animation_count = 36;
            public bool support_marker = false;
        }
    }
}
