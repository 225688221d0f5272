/*
 * Extends the common item description with a preview extension block whose defaults describe a
 * 60-frame focused icon animation. The constructor always creates the extension, so callers can
 * set its fields directly, and marks the item type as a setting preview.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.VisualController
{
    public sealed class ResourcePreview : ResourceCommon
    {
        public PreviewExtention extension;

        public sealed class PreviewExtention
        {
            public bool dim = false;
            public bool animation_support = true;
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

        public ResourcePreview()
        {
            extension = new PreviewExtention();

            // Lite devices get the same description with icon animation switched off.
            if (FSSystemProperty.IsTizenLite)
            {
                extension.animation_support = false;
            }

            type = "SettingPreview";
        }
    }
}
