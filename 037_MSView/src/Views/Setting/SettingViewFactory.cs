/*
 * Owns the three multiview setting views and passes show, hide, update and key calls to one of
 * them by MVMode. The position and switch views exist only when CommonConfig.NumOfViews is not 2,
 * while the size view always exists. Each method checks IsSupportSwitchPositionView before
 * touching the first two, so with two views those modes are ignored. Other modes are ignored,
 * except by HideView, which hides every view that exists.
 */
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Views.Setting
{
    internal class SettingViewFactory
    {
        private ScreenPosition.MVScreenPositionSettingView screenPositionSettingView;
        private ScreenSwitch.MVScreenSwitchSettingView screenSwitchSettingView;
        private ScreenSize.MVScreenSizeSettingView screenSizeSettingView;

        public SettingViewFactory()
        {
            // With NumOfViews of 2 both fields stay null, which is why every later use is guarded
            // by the same check.
            if (IsSupportSwitchPositionView())
            {
                screenPositionSettingView = new ScreenPosition.MVScreenPositionSettingView();
                screenSwitchSettingView = new ScreenSwitch.MVScreenSwitchSettingView();
            }
            screenSizeSettingView = new ScreenSize.MVScreenSizeSettingView();
        }

        /// <summary>
        /// curState goes only to the position and switch views; the size view gets just the screen
        /// position.
        /// </summary>
        public void ShowView(MVMode type, MVState curState, MVScreenPosition curPos)
        {
            switch (type)
            {
                case MVMode.ScreenPositionSetting:
                case MVMode.ScreenSwitchSetting:
                    if (IsSupportSwitchPositionView())
                    {
                        ShowSwitchPositionView(type, curState, curPos);
                    }
                    break;
                case MVMode.ScreenSizeSetting:
                    screenSizeSettingView.ShowView(curPos);
                    break;
            }
        }

        public void HideView(MVMode type)
        {
            switch (type)
            {
                case MVMode.ScreenPositionSetting:
                case MVMode.ScreenSwitchSetting:
                    if (IsSupportSwitchPositionView())
                    {
                        HideSwitchPositionView(type);
                    }
                    break;
                case MVMode.ScreenSizeSetting:
                    screenSizeSettingView.HideView();
                    break;
                // Any mode other than the three setting modes hides every view that was created.
                default:
                    if (IsSupportSwitchPositionView())
                    {
                        screenPositionSettingView.HideView();
                        screenSwitchSettingView.HideView();
                    }
                    screenSizeSettingView.HideView();
                    break;
            }
        }

        public void UpdateView(MVMode type)
        {
            switch (type)
            {
                // Only the size view has an update step; every other mode does nothing.
                case MVMode.ScreenSizeSetting:
                    screenSizeSettingView.UpdateView();
                    break;
            }
        }

        public void OnKeyEvent(MVMode type, string pressedName)
        {
            switch (type)
            {
                case MVMode.ScreenPositionSetting:
                case MVMode.ScreenSwitchSetting:
                    if (IsSupportSwitchPositionView())
                    {
                        KeyEventSwitchPositionView(type, pressedName);
                    }
                    break;
                case MVMode.ScreenSizeSetting:
                    screenSizeSettingView.OnKeyEvent(pressedName);
                    break;
            }
        }

        /// <summary>
        /// Read on every call, not stored, so it must give the same answer as when the constructor
        /// ran, or the two views it guards would be null.
        /// </summary>
        private bool IsSupportSwitchPositionView()
        {
            return CommonConfig.NumOfViews != 2;
        }

        /// <summary>
        /// These helpers assume the caller has already passed IsSupportSwitchPositionView.
        /// </summary>
        private void ShowSwitchPositionView(MVMode type, MVState curState, MVScreenPosition curPos)
        {
            switch (type)
            {
                case MVMode.ScreenPositionSetting:
                    screenPositionSettingView.ShowView(curState, curPos);
                    break;
                case MVMode.ScreenSwitchSetting:
                    screenSwitchSettingView.ShowView(curState, curPos);
                    break;
            }
        }

        private void HideSwitchPositionView(MVMode type)
        {
            switch (type)
            {
                case MVMode.ScreenPositionSetting:
                    screenPositionSettingView.HideView();
                    break;
                case MVMode.ScreenSwitchSetting:
                    screenSwitchSettingView.HideView();
                    break;
            }
        }

        private void KeyEventSwitchPositionView(MVMode type, string pressedName)
        {
            switch (type)
            {
                case MVMode.ScreenPositionSetting:
                    screenPositionSettingView.OnKeyEvent(pressedName);
                    break;
                case MVMode.ScreenSwitchSetting:
                    screenSwitchSettingView.OnKeyEvent(pressedName);
                    break;
            }
        }
    }
}
