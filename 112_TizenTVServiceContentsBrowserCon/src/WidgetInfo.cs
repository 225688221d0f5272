using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

/// <summary>
/// Define the WidgetImpl Class
/// </summary>
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    /// <summary>
    /// WidgetInformation is an interface that implements the fields and methods that will use the various Managers owned by Widget.
    /// </summary>
    public class WidgetInfo
    {
        /// <summary>
        /// Called by OnCommand with the command's values and reply callback to open this popup.
        /// </summary>
        public DelegateShow OnShow;
        public DelegateHide OnHide;
        /// <summary>
        /// Used both as the dictionary key and as the command name registered with ServiceManager,
        /// so it must be unique among popups.
        /// </summary>
        public string Command { get; set; }
        /// <summary>
        /// Passed to RegisterCommand together with Command.
        /// </summary>
        public string Doxygen { get; set; }
        public object CommondObject { get; set; }

        public WidgetInfo()
        {
            ;
        }
    }
}
