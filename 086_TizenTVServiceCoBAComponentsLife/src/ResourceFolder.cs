/*
 * Builds a lifestyle folder card and defines its extension, which carries the localized "New"
 * label when newTag is set and an empty string otherwise.
 */
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceFolder
    {
        public static UIJsonFolder Data(string name, string subtitle,string icon, bool isTopRow, bool newTag = false)
        {
            return new UIJsonFolder
            {
                type = "VPLifestyleFolderCard",
                lf_focused_icon = icon,
                title = name,
                subtitle = subtitle,
                extension = new UIJsonFolderExtension
                {
                    newTag = newTag? ResourceHelper.GetText(ResourceHelper.TextType.New) : ""
                }
            };
        }
    }

    public class UIJsonFolder : UIJsonTile
    {
        /// <summary>
        /// The new modifier hides a base member of the same name, so code holding the object as
        /// UIJsonTile sees the base one, not this extension.
        /// </summary>
        public new UIJsonFolderExtension extension { get; set; } = new UIJsonFolderExtension();
    }
    public class UIJsonFolderExtension
    {
        public string newTag { get; set; } = "false";
    }
}
