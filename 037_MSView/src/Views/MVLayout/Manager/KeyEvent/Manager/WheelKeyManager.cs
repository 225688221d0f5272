/*
 * Turns Left and Right key presses into either screen moves or screen resizing, depending on the
 * current layout. Only the Down state is handled. In a portrait layout that is not PIP, Right
 * moves the screen toward the bottom and Left toward the top through StateChangeFacade; in every
 * other layout Right sizes up and Left sizes down through ScreenSizeControl. Any other key returns
 * false so it can be handled elsewhere, and the lifecycle methods required by IKeyManager do
 * nothing here.
 */
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout.Manager.KeyEvent.Interface;
using MSView.Controls.StateChange;
using static System.Array;
using System;
using MSView.Controls.ScreenSize;

namespace MSView.Views.MVLayout.Manager.KeyEvent.Manager
{
    internal class WheelKeyManager
        : IKeyManager
    {
        public event DelegateRequestToChangeViewVisibility OnRequestToChangeViewVisibility;

        public void Dispose()
        {
        }

        public void PreInitialize()
        {
        }

        public void Initialize()
        {
        }

        public void Terminate()
        {
        }

        public bool ProcessKeyEvent(KeyManagerConstants.KeyData keyData)
        {
            // Releases return false, so each press acts once on its Down event.
            if (keyData.KeyEventArgs.Key.State != Tizen.NUI.Key.StateType.Down)
            {
                return false;
            }

            if (CheckChangeScreenPositionCase(keyData.CurrentLayoutModel))
            {
                return ChangeScreenPosition(keyData);
            }

            return ChangeScreenSize(keyData);
        }

        private bool ChangeScreenSize(KeyManagerConstants.KeyData keyData)
        {
            switch (keyData.KeyEventArgs.Key.KeyPressedName)
            {
                case "Right":
                    Singleton<ScreenSizeControl>.GetInstance().ScreenSizeChange(ScreenSizeEvent.SizeUp);
                    return true;
                case "Left":
                    Singleton<ScreenSizeControl>.GetInstance().ScreenSizeChange(ScreenSizeEvent.SizeDown);
                    return true;
            }

            return false;
        }

        private bool ChangeScreenPosition(KeyManagerConstants.KeyData keyData)
        {
            switch (keyData.KeyEventArgs.Key.KeyPressedName)
            {
                case "Right":
                    Singleton<StateChangeFacade>.GetInstance().ChangeScreenPosition(ChangeScreenPositionAction.ToBottom);
                    return true;
                case "Left":
                    Singleton<StateChangeFacade>.GetInstance().ChangeScreenPosition(ChangeScreenPositionAction.ToTop);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A portrait layout in PIP mode returns false, so its Left and Right keys resize the
        /// screen instead of moving it.
        /// </summary>
        private bool CheckChangeScreenPositionCase(MVLayoutStyleJson layout)
        {
            return layout.RotationType == DeviceRotationType.Portrait && layout.LayoutMode != LayoutMode.PIP;
        }
    }
}
