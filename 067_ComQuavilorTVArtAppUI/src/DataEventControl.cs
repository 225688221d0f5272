/*
 * Routes data-layer events to UI handlers. The constructor keeps the main control and subscribes
 * OnDataEvent with the data API. Each incoming event type is looked up in a fixed table, a fresh
 * handler is built with the main control, and Invoke runs on it. Since every event gets a new
 * instance, handlers carry no state from one event to the next.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DataEventControl
    {
        /// <summary>
        /// Set once in the constructor and passed to every handler's constructor.
        /// </summary>
        private MainControl mainControl;

        /// <summary>
        /// Every type listed must derive from DataEventHandlerBase and have a public constructor
        /// taking a MainControl, since Activator.CreateInstance picks the constructor by that
        /// argument at run time. A missing constructor shows up only as a logged exception when the
        /// event arrives. Supporting a new event means adding a pair here.
        /// </summary>
        private readonly Dictionary<DataEventType, Type> dataEventTypeToHandler = new Dictionary<DataEventType, Type>
        {
            { DataEventType.DataUpdated, typeof(DataUpdatedEventHandler) },
            { DataEventType.Loading, typeof(ShowLoadingEventHandler) },
            { DataEventType.NextSlideShow, typeof(NextSlideShowEventHandler) },
            { DataEventType.StopPreview, typeof(StopPreviewEventHandler) },
            { DataEventType.RequestedLoginSSO, typeof(RequestedLoginSSOEventHandler) },
            { DataEventType.AmbientScreenStateChanged, typeof(AmbientScreenStateChangedEventHandler) },
            { DataEventType.LongpressPowerOff, typeof(LongPressPowerOffEventHandler) },
            { DataEventType.RotationChanged, typeof(RotationChangedEventHandler) },
            { DataEventType.DeactivateUI, typeof(DeactivateUIEventHandler) },
            { DataEventType.ActivateUI, typeof(ActivateUIEventHandler) },
            { DataEventType.OffTimerExpired, typeof(OffTimerExpiredEventHandler) },
            { DataEventType.GrabBootingKeys, typeof(GrabBootingKeysEventHandler) },
            { DataEventType.UnGrabBootingKeys, typeof(UnGrabBootingKeysEventHandler) },
            { DataEventType.ShowToatPopup, typeof(ShowToastPopupEventHandler) },
            { DataEventType.UninstallContent, typeof(UninstallContentEventHandler) },
            { DataEventType.RoutineActivationUpdated, typeof(RoutineActivationUpdatedEventHandler) },
            { DataEventType.RoutineListUpdated, typeof(RoutineListUpdatedEventHandler) },
            { DataEventType.ChangeWallpaper, typeof(ChangeWallpaperEventHandler) },
            { DataEventType.ChangeShadow, typeof(ChangeShadowEventHandler) },
            { DataEventType.AmbientBluelineDownloaded, typeof(AmbientBluelineDownloadedEventHandler) },
            { DataEventType.MobileUndetectedUpdated, typeof(MobileUndetectedEventHandler) },
            { DataEventType.AmbientBLEOff, typeof(AmbientBLEOffEventHandler) },
            { DataEventType.CheckLifeStyleCycle, typeof(CheckLifeStyleCycleEventHandler) },
            { DataEventType.MigrationDone, typeof(MigrationDoneEventHandler) },
            { DataEventType.DeletedFullscreen, typeof(DeletedFullscreenEventHandler) }
        };

        public DataEventControl(MainControl mControl)
        {
            mainControl = mControl;
            // mainControl is assigned before subscribing, so an event raised right away still
            // reaches handlers with it set.
            DataAPI.RegisterArtDataEventHandler(OnDataEvent);
        }

        private void OnDataEvent(object sender, DataEventArgs e)
        {
            ArtLog.E("DataEvent type : " + e.EventType);
            // Event types absent from the table are only logged.
            if (dataEventTypeToHandler.TryGetValue(e.EventType, out Type handlerType))
            {
                // The as-cast with ?. means a listed type that does not derive from the base is
                // skipped without an error.
                try
                {
                    (Activator.CreateInstance(handlerType, mainControl) as DataEventHandlerBase)?.Invoke(e);
                }
                catch (Exception ex)
                {
                    // Only the message is logged; exceptions thrown by a handler's constructor
                    // arrive wrapped in TargetInvocationException, so the log shows the wrapper's
                    // message rather than the inner cause.
                    ArtLog.E(ex.Message);
                }
            }
            else
            {
                ArtLog.E("Not supported event type");
            }
        }
    }
}
