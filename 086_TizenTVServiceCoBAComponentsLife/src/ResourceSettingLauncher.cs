/*
 * Builds the System row, whose title uses the localized Option text as a format string.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingLauncher
    {
        public static UIJsonRow Data(bool frameTV)
        {
            UIJsonRow data = new UIJsonRow();
            data.type = "System";
            // The art mode or ambient screen text fills placeholder {0}, chosen by frameTV.
            data.title = frameTV
                ? string.Format(ResourceHelper.GetText(ResourceHelper.TextType.Option), ResourceHelper.GetText(ResourceHelper.TextType.ArtMode))
                : string.Format(ResourceHelper.GetText(ResourceHelper.TextType.Option), ResourceHelper.GetText(ResourceHelper.TextType.AmbientScreen));
            return data;
        }
    }
}
