/*
 * Keeps one key manager per input kind and drives them as a group: lifecycle calls go to every
 * manager in the map, and each key event goes to exactly one manager. A key counts as wheel input
 * when TVKeyExtension.IsWheelEvent says so, and every other key goes to the remote-control
 * manager. Visibility requests raised by the managers are re-raised through this class's own
 * event, so callers subscribe here rather than to each manager.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Layout;
using MSView.Views.MVLayout.Manager.KeyEvent.Manager;
using MSView.Views.MVLayout.Manager.KeyEvent.Interface;

namespace MSView.Views.MVLayout.Manager.KeyEvent
{
    internal class KeyManagerFactory
    {
        public delegate void DelegateRequestToChangeViewVisibility(MVPresentationConstants.PresentationViewType type, bool visible);

        /// <summary>
        /// Static, so every factory instance shares these two managers.
        /// </summary>
        private static Dictionary<KeyManagerConstants.KeyManagerType, IKeyManager> KeyManagerMap { get; } =
            new Dictionary<KeyManagerConstants.KeyManagerType, IKeyManager>()
            {
                {KeyManagerConstants.KeyManagerType.RemoteControl, new RemoteKeyManager() },
                {KeyManagerConstants.KeyManagerType.Wheel, new WheelKeyManager() }
            };

        public event DelegateRequestToChangeViewVisibility OnRequestToChangeViewVisibility;

        public void Dispose()
        {
            foreach (KeyValuePair<KeyManagerConstants.KeyManagerType, IKeyManager> keyPair in KeyManagerMap)
            {
                keyPair.Value.Dispose();
            }
        }

        /// <summary>
        /// Subscribes the relay on each manager, so it must run before any key that can raise a
        /// visibility request; a second call subscribes again and relays each request twice.
        /// </summary>
        public void PreInitialize()
        {
            foreach (KeyValuePair<KeyManagerConstants.KeyManagerType, IKeyManager> keyPair in KeyManagerMap)
            {
                keyPair.Value.PreInitialize();

                keyPair.Value.OnRequestToChangeViewVisibility += OnRequestToChangeViewVisibilityEvent;
            }
        }

        public void Initialize()
        {
            foreach (KeyValuePair<KeyManagerConstants.KeyManagerType, IKeyManager> keyPair in KeyManagerMap)
            {
                keyPair.Value.Initialize();
            }
        }

        public void Terminate()
        {
            foreach (KeyValuePair<KeyManagerConstants.KeyManagerType, IKeyManager> keyPair in KeyManagerMap)
            {
                keyPair.Value.Terminate();
            }
        }

        /// <summary>
        /// Example: a wheel key goes to the Wheel manager and a remote Back key to RemoteControl.
        /// The manager's result is returned unchanged, and false is returned when no manager is
        /// mapped.
        /// </summary>
        public bool ProcessKeyEvent(KeyManagerConstants.KeyData keyData)
        {
            KeyManagerConstants.KeyManagerType managerType = KeyManagerConstants.KeyManagerType.RemoteControl;

            if (TVKeyExtension.IsWheelEvent(keyData.KeyEventArgs.Key))
            {
                managerType = KeyManagerConstants.KeyManagerType.Wheel;
            }

            IKeyManager keyManager;
            if (KeyManagerMap.TryGetValue(managerType, out keyManager))
            {
                return keyManager.ProcessKeyEvent(keyData);
            }
            else
            {
                FSLogger.Error("Fail to get manager.");
                return false;
            }
        }

        /// <summary>
        /// Invoked without a null check, so a listener must be attached to
        /// OnRequestToChangeViewVisibility before any manager raises a request.
        /// </summary>
        private void OnRequestToChangeViewVisibilityEvent(MVPresentationConstants.PresentationViewType type, bool visible)
        {
            OnRequestToChangeViewVisibility.Invoke(type, visible);
        }
    }
}
