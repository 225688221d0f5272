/*
 * Creates a section descriptor. It can optionally carry fixed landscape and portrait padding,
 * scale and divider values, and a sync range.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSection
    {
        public static UIJsonSection Data(bool extenSectionNeeded = false, int? syncRange = null)
        {
            UIJsonSection data = new UIJsonSection();
            // When false, these fields stay null and are left out of the JSON because of their
            // NullValueHandling.Ignore attributes.
            if (extenSectionNeeded == true)
            {
                data.extension.padding_top = 10;
                data.extension.padding_left = 10;
                data.extension.padding_right = 1;
                data.extension.focused_Scale = 1.2f;
                data.extension.divider_height = 36;

                data.extension.portrait_padding_top = 9;
                data.extension.portrait_padding_left = 5;
                data.extension.portrait_padding_right = 1;
                data.extension.portrait_focused_Scale = 1.2f;
                data.extension.portrait_divider_height = 21;
            }

            // Only a supplied value is copied, so a null syncRange keeps the key out of the
            // output.
            if (syncRange.HasValue)
                data.extension.sync_range = syncRange;

            return data;
        }
    }
}
