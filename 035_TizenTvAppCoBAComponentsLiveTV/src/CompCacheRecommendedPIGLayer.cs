/*
 * Keeps a PIG layer component's child list and lock state current for one recommended section. It
 * supplies the child IDs from RecommendedData, and it asks the component to reload its children
 * when the service list, the system time, the parent's preview content or the IP control type
 * changes. The constructor registers the PVR and service-list hooks, Run must then be called to
 * add the preview, IP-control and lock listeners and to create the lock timer, and Dispose removes
 * them. Lock-related config changes restart a timer whose callback posts a tile lock update. The
 * country code decides which lock keys are listened to, so a country change swaps those
 * registrations.
 */
using System;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompCacheRecommendedPIGLayer : ComponentCache, IServiceListChangedListener, ITvsSignalListener,
                                                IContentStatusListener, IConfigBoolListener, IConfigIntListener, IConfigStrListener
    {
        /// <summary>
        /// The shown methods use this without a null check, so the component passed to the
        /// constructor is expected to be a CompPIGLayer.
        /// </summary>
        private CompPIGLayer pigComponent;
        private string sectionID = "";
        private RecommendedData recData = null;
        /// <summary>
        /// True while the time-update signal is subscribed through the no-delay path;
        /// UnRegisterEvent reads it to pick the matching unsubscribe call.
        /// </summary>
        private bool noDelayed = false;
        /// <summary>
        /// Makes sure CheckIdle subscribes to the time-update signal only once, on its first pass
        /// in the idle state.
        /// </summary>
        private bool timeupdateRegistered = false;
        /// <summary>
        /// Stays empty unless Run found a "d/dhcategory" parent; Dispose uses that emptiness to
        /// decide whether the preview and IP-control listeners need removing.
        /// </summary>
        private string parentPreviewID = "";
        private string ipControlType = "";
        /// <summary>
        /// Set when the IP control type changes; the next OnUpdate for the parent preview reads it
        /// and then clears it.
        /// </summary>
        private bool ipControlChanged = false;
        /// <summary>
        /// Chooses which lock keys are registered; it must still hold the code used at registration
        /// when UnregisterLockEvent runs, or a different key set would be removed.
        /// </summary>
        private string countryCode = "";

        /// <summary>
        /// Null before Run and after Dispose, so the null-conditional calls in UpdateChildLock do
        /// nothing during those periods.
        /// </summary>
        private LockUpdateTiemr lockUpdateTimer = null;
        #region constructor / destructor
        /// <summary>
        /// Registers the PVR exception case and the service-list handler at once, so these are
        /// active even before Run is called.
        /// </summary>
        public CompCacheRecommendedPIGLayer(Component component, string sectionID, RecommendedData recData) : base(component)
        {
            this.sectionID = sectionID;
            this.recData = recData;

            pigComponent = component as CompPIGLayer;
            RegisterEvent();
        }

        ~CompCacheRecommendedPIGLayer()
        {
        }
        #endregion

        /// <summary>
        /// For a "d/dhcategory" parent, listens for content status on the parent's instance ID and
        /// for IP control type changes, and caches the current type so later changes can be
        /// compared with it. For any parent, it then sets up the lock listeners and creates the
        /// timer.
        /// </summary>
        public void Run()
        {
            if (this.pigComponent.Parent.ClassID == "d/dhcategory")
            {
                FSLogger.DebugC("Register preview db changed evnet. Parent %s1", s1: this.pigComponent.Parent.ID);
                parentPreviewID = this.pigComponent.Parent.InstanceID;
                PreviewManager.GetInstance().RegisterContentStatusListener(this, parentPreviewID);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.ST_StrIpControlTypeStr, this);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ST_StrIpControlTypeStr, out ipControlType);
            }
            
            RegisterEventForLock();
            lockUpdateTimer = new LockUpdateTiemr(OnUpdateChildLock);
        }

        /// <summary>
        /// Preview and IP-control listeners are removed only when Run registered them. recData is
        /// cleared last, so later GetItems calls return null items.
        /// </summary>
        public void Dispose()
        {
            FSLogger.DebugC("sectionID: %s1, parentPreviewID: %s2", s1: sectionID, s2: parentPreviewID);
            if (!String.IsNullOrEmpty(parentPreviewID))
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.ST_StrIpControlTypeStr, this);
                PreviewManager.GetInstance().UnregisterContentStatusListener(this, parentPreviewID);
            }
            UnregisterEventForLock();
            this.lockUpdateTimer?.Destroy();
            this.lockUpdateTimer = null;
            UnRegisterEvent();
            this.recData = null;
        }

        /// <summary>
        /// Always returns true. items is null when the TV is not idle, in which case CheckIdle has
        /// already queued a low-priority reload, or when recData has been cleared by Dispose.
        /// Otherwise items holds the component IDs from recData.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            if (!CheckIdle())
            {
                FSLogger.DebugC("[Skip] Idle 0");
                items = null;
                return true;
            }

            if (recData == null)
            {
                FSLogger.DebugC("recData is null");
                items = null;
                return true;
            }

            items = recData.GetComponentIDList();

            return true;
        }

        /// <summary>
        /// Timer callback; posts the component's tile lock update at high priority with an empty
        /// payload object.
        /// </summary>
        public void OnUpdateChildLock()
        {
            FSEventManager.Send(pigComponent.OnUpdateTileForLock, new FSEventManager.Object(null), FSEventManager.Priority.HIGH);
        }

        /// <summary>
        /// Content status callback. Only the parent preview ID triggers a reload. The new IP
        /// control type is passed along only if it changed since the last reload, otherwise null is
        /// passed; the flag is then cleared, so a change is reported once.
        /// </summary>
        public void OnUpdate(string id)
        {
            if (id == parentPreviewID)
            {
                FSLogger.DebugC("%s1 is updated", s1: id);
                pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.HIGH, ipControlChanged ? ipControlType : null);
                ipControlChanged = false;
            }
        }

        /// <summary>
        /// A service-list change triggers only a low-priority reload; the service count is just
        /// logged.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.InfoC("[%s1] ServiceCount: %d1", s1: m_component.ID, d1: eventArgs.TotalServiceData);
            pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.LOW);
        }

        /// <summary>
        /// A system time update triggers a high-priority reload. After the first signal, a no-delay
        /// subscription is replaced with a regular one. Clearing noDelayed makes UnRegisterEvent
        /// use the plain Unsubscribe from then on.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            if (signal == SignalType.SignalSystemTimeUpdated)
            {
                FSLogger.InfoC("[%s1] SignalSystemTimeUpdated:: noDelayed %s2", s1: pigComponent.ID, s2: noDelayed ? "T" : "F");
                pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.HIGH);
                if (noDelayed)
                {
                    noDelayed = false;
                    Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.SignalSystemTimeUpdated, this);
                    Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SignalSystemTimeUpdated, this);
                }
            }
        }

        #region IConfigBoolListener
        /// <summary>
        /// Any subscribed bool key, such as the US child lock or a KR lock key, restarts the lock
        /// timer; the key and value are only logged.
        /// </summary>
        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.DebugC("%s1: %s2", s1: FSLogger.GetEnumName(key), s2: changedValue ? "T" : "F");

            UpdateChildLock();
        }
        #endregion

        #region IConfigIntListener
        /// <summary>
        /// Any subscribed rating or parental-control int key restarts the lock timer in the same
        /// way.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("%s1: %d1", s1: FSLogger.GetEnumName(key), d1: changedValue);

            UpdateChildLock();
        }
        #endregion

        #region IConfigStrListener
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.ST_StrCountryID:
                    if (changedValue != countryCode)
                    {
                        FSLogger.DebugC("%s1 -> %s2", s1: countryCode, s2: changedValue);
                        // The old key set is unregistered while countryCode still holds the old
                        // code, and only then is the new code stored and its key set registered.
                        // For example, a change from "KR" to "US" removes the two KR bools and
                        // adds the US bool and eight ints.
                        UnregisterLockEvent();
                        countryCode = changedValue;
                        RegisterLockEvent();
                        UpdateChildLock();
                    }
                    break;
                case FSConfigAdapter.StrKey.ST_StrIpControlTypeStr:
                    if (changedValue != ipControlType)
                    {
                        FSLogger.DebugC("%s1 -> %s2", s1: ipControlType, s2: changedValue);
                        // True only when neither value is "0" and they differ: "1" to "2" gives
                        // true, while "0" to "2" or "2" to "0" gives false. A later change
                        // overwrites a pending true that OnUpdate has not yet used.
                        ipControlChanged = changedValue != "0" && ipControlType != "0" && changedValue != ipControlType;
                        ipControlType = changedValue;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void RegisterEvent()
        {
            Singleton<PvrManager>.GetInstance().SetRecordingExceptionCase();
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
        }

        /// <summary>
        /// The unsubscribe call matches how the signal was subscribed. If CheckIdle never
        /// subscribed at all, noDelayed is false and the plain Unsubscribe is still called.
        /// </summary>
        private void UnRegisterEvent()
        {
            Singleton<PvrManager>.GetInstance().UnsetRecordingExceptionCase();
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            if (noDelayed)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.SignalSystemTimeUpdated, this);
            }
            else
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SignalSystemTimeUpdated, this);
            }
        }

        /// <summary>
        /// A Vdb idle value of 0 means not idle: a low-priority reload is queued and false is
        /// returned. Any other value returns true and, on the first such pass, subscribes to time
        /// updates without delay.
        /// </summary>
        private bool CheckIdle()
        {
            if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.PM_INT_Idle_Key) == 0)
            {
                FSLogger.DebugC("[%s1] Idle 0. Delayed ReloadChild", s1: pigComponent.ID);
                pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.LOW);
                return false;
            }
            else
            {
                if (!timeupdateRegistered)
                {
                    timeupdateRegistered = true;
                    noDelayed = true;
                    Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(SignalType.SignalSystemTimeUpdated, this);
                }
                return true;
            }
        }

        /// <summary>
        /// Stopping before starting means each config change restarts the timer instead of leaving
        /// an earlier run in place. Exceptions from the timer are logged and not rethrown.
        /// </summary>
        private void UpdateChildLock()
        {
            try
            {
                lockUpdateTimer?.StopTimer();
                lockUpdateTimer?.StartTimer();
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Fail to start lockUpdateTimer %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// The country listener is registered and the current code read before RegisterLockEvent,
        /// because that code picks the key set. The US child-lock bool is registered whatever the
        /// country is.
        /// </summary>
        private void RegisterEventForLock()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.ST_StrCountryID, this);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ST_StrCountryID, out string countryCode);
            this.countryCode = countryCode;
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolUSDChildLockOnOff, this);
            RegisterLockEvent();
        }

        /// <summary>
        /// Stops the timer and nulls the field before removing listeners. The country-specific set
        /// removed is the one for the current countryCode.
        /// </summary>
        private void UnregisterEventForLock()
        {
            this.lockUpdateTimer?.StopTimer();
            this.lockUpdateTimer = null;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.ST_StrCountryID, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolUSDChildLockOnOff, this);
            UnregisterLockEvent();
        }

        /// <summary>
        /// KR and US get their own key sets. The listed codes, any other code and an empty code all
        /// use the DVB set.
        /// </summary>
        private void RegisterLockEvent()
        {
            switch (countryCode)
            {
                case "KR":
                    RegisterLockEventForKR();
                    break;
                case "US":
                    RegisterLockEventForUS();
                    break;
                case "DE":
                case "FR":
                case "IT":
                case "GB":
                case "ES":
                case "IN":
                    RegisterLockEventForDVB();
                    break;
                default:
                    RegisterLockEventForDVB();
                    break;
            }
        }

        private void UnregisterLockEvent()
        {
            switch (countryCode)
            {
                case "KR":
                    UnregisterLockEventForKR();
                    break;
                case "US":
                    UnregisterLockEventForUS();
                    break;
                case "DE":
                case "FR":
                case "IT":
                case "GB":
                case "ES":
                case "IN":
                    UnregisterLockEventForDVB();
                    break;
                default:
                    UnregisterLockEventForDVB();
                    break;
            }
        }

        // KR country code
        private void RegisterLockEventForKR()
        {
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolKRChildLockOnOff, this);
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolKRParentalCtrlRstrctnState, this);
        }

        private void UnregisterLockEventForKR()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolKRChildLockOnOff, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolKRParentalCtrlRstrctnState, this);
        }

        // US country code
        private void RegisterLockEventForUS()
        {
            // One bool and eight rating ints. All of them reach the OnChange overloads, which
            // restart the lock timer.
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolUSAVChipParentalControlOnOff, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalDownloadableRating, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalTVMARating, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalMPAAMoviesRating, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaEnglishMoviesRatings, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaFrenchMoviesRatings, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalTVRating, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaEnglishTVRatings, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaFrenchTVRatings, this);
        }

        private void UnregisterLockEventForUS()
        {
            // Must list exactly the keys registered in RegisterLockEventForUS, or listeners would
            // stay behind after a country change or Dispose.
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.ST_BoolUSAVChipParentalControlOnOff, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalDownloadableRating, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalTVMARating, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalMPAAMoviesRating, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaEnglishMoviesRatings, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaFrenchMoviesRatings, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalTVRating, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaEnglishTVRatings, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntUSAVChipTVParentalCanadaFrenchTVRatings, this);
        }

        private void RegisterLockEventForDVB()
        {
            // The DVB set is this single int parental-control key.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntNonUSDAVChipTVParentalControl, this);
        }

        private void UnregisterLockEventForDVB()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ST_IntNonUSDAVChipTVParentalControl, this);
        }
    }
}
