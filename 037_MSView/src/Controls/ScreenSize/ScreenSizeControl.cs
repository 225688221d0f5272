/*
 * Routes screen size up and down requests to the focused screen. The focused position is read at
 * Initialize and then kept current through FocusControl's change event. In PIP mode a size request
 * becomes a main/sub switch. In other layouts the focused screen's two-step size actions are
 * looked up, parsed into a layout change, recorded in the size order and submitted to the state
 * change facade as a user operation.
 */
using MSView.Controls.ContextualMenu;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.ScreenSize
{
    internal class ScreenSizeControl : Singleton<ScreenSizeControl>
    {
        /// <summary>
        /// The last focus reported by FocusControl; every size request acts on this position.
        /// </summary>
        private MVScreenPosition currentFocusedScreen;

        public ScreenSizeControl()
        {
        }

        public void Initialize()
        {
            FSLogger.Info();
            // Focus is read before subscribing, so a request that arrives before the first focus
            // change still has a target.
            InitFocusedScreen();
            RegisterCallback();
        }

        public void Terminate()
        {
            FSLogger.Info();
            UnregisterCallback();
        }

        private void InitFocusedScreen()
        {
            currentFocusedScreen = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
        }

        private void RegisterCallback()
        {
            Singleton<FocusControl>.GetInstance().OnChangeFocus += OnChangeFocus;
        }

        private void UnregisterCallback()
        {
            Singleton<FocusControl>.GetInstance().OnChangeFocus -= OnChangeFocus;
        }

        private void OnChangeFocus(MVScreenPosition preFocus, MVScreenPosition curFocus)
        {
            FSLogger.Error($"OnChangeFocus current screen {curFocus}");
            currentFocusedScreen = curFocus;
        }

        /// <summary>
        /// Outside PIP the request does nothing when no actions are available, or when the action
        /// matching the event is the invalid one, e.g. SizeDown while sizeDown is DownInvalid.
        /// </summary>
        public void ScreenSizeChange(ScreenSizeEvent sizeEvent)
        {
            FSLogger.Error($"ScreenSizeChange {sizeEvent}");
            if(MVLayoutFactory.LayoutDataManager.CurrentLayout.LayoutMode == LayoutMode.PIP)
            {
                ChangePIPScreenSize(sizeEvent);
            }
            else if (Singleton<ContentActionListControl>.GetInstance().GetTwoStepScreenSizeActions(currentFocusedScreen, out var sizeUp, out var sizeDown))
            {
                if (sizeEvent == ScreenSizeEvent.SizeDown && sizeDown != ScreenSizeAction.DownInvalid)
                {
                    FSLogger.Error($"do {sizeDown}");
                    DoAction(sizeDown, sizeEvent);
                }
                else if (sizeEvent == ScreenSizeEvent.SizeUp && sizeUp != ScreenSizeAction.UpInvalid)
                {
                    FSLogger.Error($"do {sizeUp}");
                    DoAction(sizeUp, sizeEvent);
                }
            }
            else
            {
                FSLogger.Error("There is no actions available.");
                return;
            }
        }

        /// <summary>
        /// SizeUp on the main screen and SizeDown on the sub screen are ignored; the other two
        /// cases request a PIP switch for the focused position.
        /// </summary>
        private void ChangePIPScreenSize(ScreenSizeEvent sizeEvent)
        {
            var mainScreen = Singleton<StateMachineControl>.GetInstance().GetCurMVState().GetPIPMainPosition();
            FSLogger.Error($"ChangePIPScreenSize focused : {currentFocusedScreen}, main : {mainScreen}, event : {sizeEvent}");

            if (currentFocusedScreen == mainScreen && sizeEvent == ScreenSizeEvent.SizeUp)
            {
                return;
            }
            else if (currentFocusedScreen != mainScreen && sizeEvent == ScreenSizeEvent.SizeDown)
            {
                return;
            }

            Singleton<StateChangeFacade>.GetInstance().ChangePIPScreenSwitch(currentFocusedScreen);
        }

        /// <summary>
        /// The focused position is cast to ScreenInfo for the order update, which runs before the
        /// size change is requested; an Invalid parsed action skips both steps.
        /// </summary>
        private void DoAction(ScreenSizeAction action, ScreenSizeEvent screenSizeEvent)
        {
            LayoutChangeAction layoutChangeAction = Singleton<ContentActionListControl>.GetInstance().GetParsedLayoutChangeAction(action);

            if (layoutChangeAction != LayoutChangeAction.Invalid)
            {
                Singleton<ScreenSizeOrderControl>.GetInstance().UpdateOrder(screenSizeEvent, (ScreenInfo)currentFocusedScreen, layoutChangeAction);
                Singleton<StateChangeFacade>.GetInstance().ChangeScreenSize(layoutChangeAction, RequestReason.UserOperation);
            }
        }
    }
}
