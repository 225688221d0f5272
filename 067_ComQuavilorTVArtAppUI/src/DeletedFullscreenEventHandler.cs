/*
 * Falls back to the default full-screen content when the deleted category or content is the one
 * now shown. Invoke reads the deleted IDs and fetches the default request from the data API.
 * ShowDefaultFullscreen then compares the IDs with the content control's current request and
 * relaunches with the default only on a match.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DeletedFullscreenEventHandler : DataEventHandlerBase
    {
        public DeletedFullscreenEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            string categoryID = args.GetMessage()?.GetItem("categoryID")?.ToString();
            string contentID = args.GetMessage()?.GetItem("contentID")?.ToString();

            ArtLog.E(contentID + " / " + categoryID);
            // Without a default request there is nothing to switch to, so the deletion is ignored.
            if (DataAPI.GetDefaultFullscreen(out RequestFullScreen defaultFullscreenInfo))
            {
                ShowDefaultFullscreen(categoryID, contentID, defaultFullscreenInfo);
            }
        }

        /// <summary>
        /// Returns LaunchContent's result on a match and false otherwise; Invoke discards the
        /// value.
        /// </summary>
        private bool ShowDefaultFullscreen(string categoryID, string contentID, RequestFullScreen defaultFullscreenInfo)
        {
            RequestFullScreen requestFullScreen = ContentControl.Instance.GetFullScreenInfo();
            if (requestFullScreen == null)
            {
                return false;
            }

            // A category ID takes precedence, so when one is given the content ID is not checked;
            // a category match counts only for category playback.
            if (!string.IsNullOrEmpty(categoryID))
            {
                if (requestFullScreen.Category?.CategoryID == categoryID
                    && requestFullScreen.Type == RequestFullScreenType.CategoryContent)
                {
                    ArtLog.I("+");
                    return ContentControl.Instance.LaunchContent(defaultFullscreenInfo);
                }
            }
            else if (!string.IsNullOrEmpty(contentID))
            {
                // A content match counts for single-content and category playback alike; e.g.
                // deleting the item a playing category is showing relaunches with the default.
                if (requestFullScreen.Content?.ContentID == contentID)
                {
                    if (requestFullScreen.Type == RequestFullScreenType.LaunchContent ||
                        requestFullScreen.Type == RequestFullScreenType.CategoryContent)
                    {
                        ArtLog.I($"{requestFullScreen.Type}");
                        return ContentControl.Instance.LaunchContent(defaultFullscreenInfo);
                    }
                }
            }

            return false;
        }
    }
}
