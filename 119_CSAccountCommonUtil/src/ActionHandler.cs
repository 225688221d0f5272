using System;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using CSAccount.Common_Util.Widget;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Handle the actions of widget events
    /// </summary>
    public class ActionHandler
    {
        /// <summary>
        /// Delegate for Widget onFocus event
        /// </summary>
        public delegate void FocusHandler(View obj);

        /// <summary>
        /// Delegate for Widget onClick event
        /// </summary>
        public delegate void ClickHandler(View obj);

        /// <summary>
        /// Delegate for Widget onClose event
        /// </summary>
        public delegate void CloseHandler(View obj);
        /// <summary>
        /// True only for the main Return key and the keypad Enter key; any other key name,
        /// including null, gives false.
        /// </summary>
        public static bool IsClickReturn(string keyName)
        {
            return ("Return" == keyName || "KP_Enter" == keyName) ? true : false ;
        }
    }

    /// <summary>
    /// mouse click support class
    /// </summary>
    public class WidgetMouseSupport:TouchSupport
    {
        /// <summary>
        /// Runs the widget action at most once per two seconds, because a mouse click can arrive
        /// more than once. Returns true when the click is swallowed or there is no widget.
        /// </summary>
        public bool ReturnClickSafeHandler()
        {
            //MouseEvent click maybe more one time
            TimeSpan dif = new TimeSpan(DateTime.Now.Ticks - returnClickTime.Ticks);
            // Exactly two seconds since the last accepted click still counts as a repeat; only
            // more than two seconds lets the action run.
            if(dif.TotalSeconds>2)
            {
                // The time is stamped before the action runs, so a repeat arriving while the
                // action is still working is also dropped.
                returnClickTime = DateTime.Now;
                if (widget != null)
                {
                    return widget.ActionByReturnKeyOrMouseClick();
                }
                else
                {
                    SSOLogger.Info("Seems no widget for action");
                    return true;
                }
            }
            else
            {
                SSOLogger.Info($"{DateTime.Now} {returnClickTime}, frequently operation");
                return true;
            }
        }
    }
}
