/*
 * Defines the widget command "CBShowCWPopup" as a singleton whose constructor routes each show
 * request to the shared CWPopup's Show method.
 */
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class CWPopupInfo : WidgetInfo
    {
        private static CWPopupInfo instance = new CWPopupInfo();
        public static CWPopupInfo GetInstance()
        {
            return instance;
        }

        public CWPopupInfo() : base()
        {
            Command = "CBShowCWPopup";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            OnShow += CWPopup.Instance.Show;
        }
    }
}
