/*
 * Reports and broadcasts a high-contrast flag for the UI. IsHighContrast reads a vconf integer on
 * demand. The constructor registers this object as an int-config listener, so later changes arrive
 * in OnChange and are forwarded to OnHighContrastChanged subscribers as a bool. The finalizer
 * removes that registration, and on both paths only the value 1 counts as enabled.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace MultiViewSetupApp.Controls
{

    public class AccessibilityManager : Singleton<AccessibilityManager>, IConfigIntListener
    {
        public delegate void DelegateHighContrastChanged(bool isHighContrast);

        /// <summary>
        /// Starts with an empty handler, so raising the event works even when nobody has
        /// subscribed.
        /// </summary>
        public event DelegateHighContrastChanged OnHighContrastChanged = (e) => { };

        private AccessibilityManager()
        {
            FSLogger.Error("AccessibilityManager Init");
            RegisterCallback();
        }

        /// <summary>
        /// Removes the listener registration made in the constructor when the object is finalized,
        /// and only logs a failure.
        /// </summary>
        ~AccessibilityManager()
        {
            FSLogger.Error("AccessibilityManager Dispose");
            UnregisterCallback();
        }

        /// <summary>
        /// Reads the setting on every call instead of caching it. A value other than 1, or a failed
        /// read, yields false.
        /// </summary>
        public bool IsHighContrast()
        {
            try
            {
                int vconfHighContrastEnable;
                Vconf.GetInt(MMOConfig.VCONF_HIGHCONTRAST, out vconfHighContrastEnable);
                FSLogger.Info(string.Format("IsHighContrast : {0}", vconfHighContrastEnable));
                if (vconfHighContrastEnable == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get HighContrast Vconf : " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Called for the key registered in RegisterCallback. The value 1 raises the event with
        /// true, and every other value, including 0 and negatives, raises it with false.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Error(string.Format("OnChange [{0}] key : {1} / changedValue : {2}", MMOConfig.VCONF_HIGHCONTRAST, key, changedValue));

            if (changedValue == 1)
            {
                OnHighContrastChanged?.Invoke(true);
            }
            else
            {
                OnHighContrastChanged?.Invoke(false);
            }
        }

        private void RegisterCallback()
        {
            FSLogger.Error("m_UnregisterCallback");
            // A registration failure is only logged, so IsHighContrast still works but OnChange is
            // never called.
            try
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.VCONF_KEY_ACCESSIBILITY_SHINE_OUTLINE_STATUS, this);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to register Vconf Callback. : " + e.Message);
            }
        }
        private void UnregisterCallback()
        {
            FSLogger.Error("UnregisterCallback");
            try
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.VCONF_KEY_ACCESSIBILITY_SHINE_OUTLINE_STATUS, this);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to unregister Vconf Callback. : " + e.Message);
            }
        }
    }
}
