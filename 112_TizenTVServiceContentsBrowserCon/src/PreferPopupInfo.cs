/*
 * Registers the "CBShowPreferPopup" widget command, routing its show event to the shared
 * PreferPopup instance's Show, through a single instance built at type load.
 */
using ContentsBrowser.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class PreferPopupInfo : WidgetInfo
    {    
        private static PreferPopupInfo instance = new PreferPopupInfo();

        public static PreferPopupInfo GetInstance()
        {
            return instance;
        }

        public PreferPopupInfo():base()
        {
            FSLogger.InfoC(LogTag.HomeTag, $"########## PreferPopupInfo : WidgetInfo ");
            this.Command = "CBShowPreferPopup";
            this.Doxygen = "key: uiJson, value: {title, comp, number}";
            // Each request under this command calls Show on PreferPopup.Instance.
            this.OnShow += PreferPopup.Instance.Show;
        }
    }
}
