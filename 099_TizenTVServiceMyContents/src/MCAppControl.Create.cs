using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public static partial class MCAppControl
    {
        /// <summary>
        /// Called once from the app's OnCreate, after the root layout exists: opens the main view
        /// (BrowserView, the bottom of the router's history that every device reset goes back
        /// to), follows the screen reader switch (onTtsChanged starts the TTS when it turns on)
        /// and starts it when it is on already, and listens for storage devices coming and going
        /// (OnTerminate stops both).
        /// </summary>
        public static void OnCreate()
        {
            MCLogger.E("Start");
            mainView = MCRouter.GetInstance().Navigate(MCCommonDefine.VIEW_BROWSER, new ViewInfo()) as BrowserView;

            Tizen.TV.System.Vconf.NotifyKeyChanged(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, onTtsChanged);
            MCGlobal.GetInstance().IsTTSOn = MCUtility.GetInstance().GetVconfBool(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            if (MCGlobal.GetInstance().IsTTSOn)
            {
                MCTts.InitTts();
            }
            MCDeviceProvider.GetInstance().RegisterDeviceEvent();
            MCLogger.E("End");
        }
    }
}
