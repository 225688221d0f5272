/*
 * Forwards display-rotation changes to the "LifestyleUIRotationUpdateCommand" service. This
 * happens while the singleton is registered as a listener for the rotation config key. OnChange
 * ignores the key and the new value and only checks that the service is ready before invoking it.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    internal class LifestyleUIRotationManager : Singleton<LifestyleUIRotationManager>, IConfigIntListener
    {
        public void RegisterRotationStateEvent()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.UD_DISPLAY_ROTATION_STATE, this);
        }

        public void UnregisterRotationStateEvent()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.UD_DISPLAY_ROTATION_STATE, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // When the service is not ready, the change is dropped; there is no retry.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("LifestyleUIRotationUpdateCommand"))
            {
                FSLogger.ErrorC("ServiceManager   LFHOMEUIROTATIONUPDATE");
                Singleton<ServiceManager>.GetInstance().InvokeService("LifestyleUIRotationUpdateCommand");
            }
        }
    }
}
