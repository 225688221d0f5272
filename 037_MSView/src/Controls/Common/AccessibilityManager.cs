/*
 * Keeps a cached high-contrast flag in step with the system accessibility setting and passes
 * changes on as an event. Initialize registers this object as the listener for the accessibility
 * integer key and then reads the current value directly, so the flag is right before any change
 * notice arrives. OnChange updates the flag and raises OnHighContrastChanged. Terminate and the
 * finalizer both remove the listener registration.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
namespace MSView.Controls.Common
{
    class AccessibilityManager : Singleton<AccessibilityManager>, IConfigIntListener
    {
        private bool isHighConstrast = false;

        public delegate void onHighContrastChanged(bool isHighContrast);
        /// <summary>
        /// The event starts with an empty handler, so the field is non-null before anyone
        /// subscribes.
        /// </summary>
        public event onHighContrastChanged OnHighContrastChanged = delegate(bool e){};

        private AccessibilityManager() { }

        ~AccessibilityManager() { UnregisterCallback(); }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            // Any registration left by an earlier Initialize is removed before registering again.
            UnregisterCallback();
            RegisterCallback();
            GetIsHighContrast();
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
            UnregisterCallback();
        }

        public bool IsHighContrast()
        {
            return isHighConstrast;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Error(string.Format("OnChange [{0}] key : {1} / changedValue : {2}", "db/menu/system/accessibility/highcontrast", key, changedValue));
            // Only the value 1 means on; 0 or any other value turns the flag off.
            isHighConstrast = changedValue == 1;
            OnHighContrastChanged?.Invoke(isHighConstrast);
        }

        private void GetIsHighContrast()
        {
            try
            {
                int value;
                Vconf.GetInt("db/menu/system/accessibility/highcontrast", out value);
                FSLogger.Info(string.Format("IsHighContrast : {0}", value));
                // If the read throws, the catch below leaves the flag at its previous value, which
                // is false before the first successful read.
                isHighConstrast = (value == 1);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get HighContrast Vconf : " + e.Message);
            }
        }

        private void RegisterCallback()
        {
            FSLogger.Info("RegisterCallback");

            try
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SYSTEM_ACCESSIBILITY, this);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to register Vconf Callback. : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            FSLogger.Info("RegisterCallback");

            try
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SYSTEM_ACCESSIBILITY, this);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to unregister Vconf Callback. : " + e.Message);
            }
        }
    }
}
