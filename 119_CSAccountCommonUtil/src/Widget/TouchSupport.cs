/*
 * Connects FLUX components to pointer input. A TouchSupport instance subscribes to a component's
 * Execute event, and to LongPressExecute for widgets with long press, and forwards them to the
 * widget's return-key and long-press actions. Static helpers set the global pointing mode,
 * touch-area offsets and text box touch input. TextTileSingleLineWithTouch adds one removable
 * Execute handler that passes only the sender on.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;


namespace CSAccount.Common_Util.Widget
{
    public class TouchSupport
    {
        /// <summary>
        /// Set by SetMouseEvent, but the forwarding lambdas use their own captured widget argument
        /// rather than this field.
        /// </summary>
        protected IWidget widget;

        protected DateTime returnClickTime = DateTime.MinValue;

        /// <summary>
        /// response touch event
        /// </summary>
        private event EventHandler<Component.ExecuteEventArgs> MouseExecute;

        /// <summary>
        /// response long touch event
        /// </summary>
        private event EventHandler<Component.LongPressExecuteEventArgs> LongPressClick;

        /// <summary>
        /// Only logs, but calling it makes the runtime load this assembly.
        /// </summary>
        public static void Init()
        {
            SSOLogger.Start("current do nothing for assembly loading");
        }

        public static void AddWidgetMouseSupport()
        {
            // Changes a global UI setting, so it affects every component, not only those wired
            // here.
            UIConfig.SupportPointingMode = UIConfig.PointingMode.MOUSE_POINTING_MODE;
        }

        /// <summary>
        /// Both arguments must be non-null or nothing is wired. The delegates are kept in fields so
        /// RemoveMouseEvent can detach the same instances. Calling this again on one TouchSupport
        /// replaces them, and after that only the newest ones can be removed.
        /// </summary>
        public void SetMouseEvent(Component com, IWidget wd)
        {
            SSOLogger.Start();
            // set widget touch event
            if (com != null && wd != null)
            {
                widget = wd;
                MouseExecute = (object obj, Component.ExecuteEventArgs ev) =>
                {
                    SSOLogger.Start("OnItemMouseExecute ");
                    // Use "Return" to simulate "Click"
                    wd.ActionByReturnKeyOrMouseClick();
                };

                com.Execute += MouseExecute;

                if (wd is IWidgetWithLongPress longWd)
                {
                    LongPressClick = (object obj, Component.LongPressExecuteEventArgs ev) =>
                    {
                        SSOLogger.Start("OnItemLongPressExecute ");
                        longWd.LongPressClick();
                    };

                    com.LongPressExecute += LongPressClick;

                }

                // Buttons, tiles, drop-downs and input fields take focus on press; every other
                // component takes focus only once it is executed.
                if (com is ButtonBasicText ||
                    com is TextTileSingleLine ||
                    com is ImageTileBasic ||
                    com is ImageTileBottom ||
                    com is ButtonDropDown ||
                    com is InputFieldBase)
                {
                    SSOLogger.Info("Set widget to PressIsFocus");
                    com.PointingBehavior = PointingBehaviorMode.PressIsFocus;
                } else 
                {
                    SSOLogger.Info("Set widget to ExecuteIsFocus");
                    com.PointingBehavior = PointingBehaviorMode.ExecuteIsFocus;
                }
            }
        }

        /// <summary>
        /// Uses the delegates stored by SetMouseEvent, so it must be called on the same
        /// TouchSupport that wired the component.
        /// </summary>
        public void RemoveMouseEvent(Component com)
        {
            if (com != null)
            {
                com.Execute -= MouseExecute;
                if (LongPressClick != null)
                {
                    com.LongPressExecute -= LongPressClick;
                }
            }
        }

        /// <summary>
        /// Set none standard sytle scope for layout touch.
        /// </summary>
        /// <param name="layout">affected layout</param>
        /// <param name="left">xOffset length of left</param>
        /// <param name="right">xOffset length of right</param>
        /// <param name="bottom">yOffset length of bottom</param>
        /// <param name="top">yOffset length of top</param>
        public static void SetLayoutTouchOffSet(Layout layout, int left, int right, int bottom, int top)
        {
            // The arguments go to Offset in the order left, right, bottom, top, matching the
            // parameter order.
            layout.TouchAreaOffset = new Tizen.NUI.Offset(left, right, bottom, top);
        }

        /// <summary>
        /// Set RootLayout touch area.
        /// </summary>
        /// <param name="layout">affected layout</param>
        /// <param name="left">xOffset length of left</param>
        /// <param name="right">xOffset length of right</param>
        /// <param name="bottom">yOffset length of bottom</param>
        /// <param name="top">yOffset length of top</param>
        public static void SetRootLayoutTouchOffSet(RootLayout layout, int left, int right, int bottom, int top)
        {
            layout.TouchAreaOffset = new Tizen.NUI.Offset(left, right, bottom, top);
        }

        public static void EnableTextBoxTouchEvent(TextBox box)
        {
            // Turns on both the Touch and Tap input kinds and leaves the box's other input
            // settings unchanged.
            box.InputEnabler["Touch"] = true;
            box.InputEnabler["Tap"] = true;
        }
    }

    /// <summary>
    /// custom
    /// </summary>
    public class TextTileSingleLineWithTouch : TextTileSingleLine
    {
        private EventHandler<Component.ExecuteEventArgs> checkBoxTouchEvent;

        /// <summary>
        /// The handler gets only the sender; the event arguments are dropped.
        /// </summary>
        public void SetCheckBoxTouchEvent(_EventHandler handler)
        {
            checkBoxTouchEvent = (s, e) =>
            {
                handler?.Invoke(s);
            };

            // The delegate is stored so RemoveCheckBoxTouchEvent can detach it. Calling this twice
            // without removing leaves the first delegate subscribed.
            Execute += checkBoxTouchEvent;
        }

        public void RemoveCheckBoxTouchEvent()
        {
            Execute -= checkBoxTouchEvent;
        }

        public TextTileSingleLineWithTouch(string preset) : base(preset, true) { }
    }
}
