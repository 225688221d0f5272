/*
 * Holds a menu entry's title text, which starts as an empty string rather than null.
 */
namespace CSAccount.Common_Util.Widget
{
    internal class MenuItemData
    {
        public string Title { get; set; } = string.Empty;
    }
}
