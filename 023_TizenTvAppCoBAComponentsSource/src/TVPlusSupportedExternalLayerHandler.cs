/*
 * Watches TV key status, service list changes and the virtual-service config count, and reports
 * each through a single callback as a ChangedType with an integer value. Construction only stores
 * the callback; Initialize registers with all three sources. Dispose clears the callback before
 * unregistering, so any event arriving in between is dropped by the null-conditional invoke.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class TVPlusSupportedExternalLayerHandler : IDisposable, IServiceListChangedListener, IConfigIntListener, ITVKeyStatusListener
    {
        /// <summary>
        /// TVKeyStateChanged carries 1 or 0, RFCountChanged the live TV service count, and
        /// TVPlusCountChanged the new config value.
        /// </summary>
        public enum ChangedType
        {
            TVPlusCountChanged,
            TVKeyStateChanged,
            RFCountChanged,
        }

        private Component sourceLayerComponent;

        private DelegateExternalLayerStateChanged callback = null;

        public TVPlusSupportedExternalLayerHandler(DelegateExternalLayerStateChanged callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// No events are delivered until this is called; Dispose undoes it.
        /// </summary>
        public void Initialize()
        {
            RegisterEvent();
        }

        public void Dispose()
        {
            callback = null;

            UnregisterEvent();
        }

        #region ITVKeyStatusListener

        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            FSLogger.InfoC("OnTVKeyStatusChanged " + (isEnabled ? "T" : "F"));
            callback?.Invoke(ChangedType.TVKeyStateChanged, isEnabled ? 1 : 0);
        }

        #endregion

        #region IServiceListChangedListener

        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            // Null arguments are logged and ignored without invoking the callback.
            if (args == null)
            {
                FSLogger.ErrorC("args is null");
                return;
            }

            FSLogger.InfoC("OnServiceListChanged " + args.LiveTVServiceCount);
            callback?.Invoke(ChangedType.RFCountChanged, args.LiveTVServiceCount);
        }
        #endregion

        #region IConfigIntListener

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("OnChange : " + FSLogger.GetEnumName(key));
            // Only NUM_OF_VIRTUAL_SERVICE is forwarded; other keys are logged and dropped.
            switch (key)
            {
                case FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE:
                    callback?.Invoke(ChangedType.TVPlusCountChanged, changedValue);
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void RegisterEvent()
        {
            Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, this);
        }

        private void UnregisterEvent()
        {
            Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, this);
        }
    }
}
