/*
 * Forwards device rotation changes reported by AutoRotationControl to StateChangeFacade as device
 * rotate requests, logging each new state. Events arrive only between Initialize, which
 * subscribes, and Terminate, which unsubscribes.
 */
using MSView.Controls.StateChange;
using MSView.Controls.System;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.VirtualScreen
{
    class VSRotationController
    {
        public VSRotationController()
        {
        }

        public void Initialize()
        {
            RegisterCallback();
        }

        public void Terminate()
        {
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        private void UnregisterCallback()
        {
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
        }

        private void OnChangeRotationState(RotationState curRotationState)
        {
            FSLogger.Error(
                "OnChangeRotationState curRotationState:[" + curRotationState.ToString() + "]");
            // The state received from the event is passed on unchanged, and no filtering or check
            // is done here.
            Singleton<StateChangeFacade>.GetInstance().ChangeDeviceRotate(curRotationState);
        }
    }
}
