/*
 * Keeps the selected and the focused page tile in shared static fields. Setting the selected tile
 * logs the change, stores its ID in config under CURR_PAGE_ID and sends a PageChanged view event,
 * while setting the focused tile only stores and logs it.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// This class is used to manage the states of the current views
    /// </summary>
    public class CurrentStateManager
    {
        private static Tile selectedPageTile;
        private static Tile focusedPageTile;

        /// <summary>
        /// The <see cref="Tile"/> that currently has selected
        /// </summary>
        public static Tile SelectedPageTile
        {
            get { return selectedPageTile; }
            set
            {
                // Assigning the same tile again returns here, so no config write or event repeats.
                if (selectedPageTile == value)
                {
                    return;
                }

                if (selectedPageTile == null)
                {
                    FSLogger.DebugC("PageChanged [sectectedPageTile is null] -> [%s1]", value.ID);
                }
                else
                {
                    FSLogger.DebugC("PageChanged [%s1] -> [%s2]", selectedPageTile.ID, value.ID);
                }
                selectedPageTile = value;

                // The new tile's ID is read here, so callers pass a non-null tile.
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURR_PAGE_ID, value.ID);
                // Sent after the field is updated, so handlers reading SelectedPageTile see the
                // new tile; the argument is null when the tile has no current element.
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PageChanged, new ViewEventArgs(selectedPageTile.CurrentElement?.UiExtension, null));
            }
        }

        /// <summary>
        /// The <see cref="Tile"/> that currently has focus
        /// </summary>
        public static Tile FocusedPageTile
        {
            get { return focusedPageTile; }
            set
            {
                if (focusedPageTile == value)
                {
                    return;
                }

                focusedPageTile = value;
                FSLogger.DebugC("focusedPageTile : %s1", focusedPageTile.ID);
            }
        }
    }
}
