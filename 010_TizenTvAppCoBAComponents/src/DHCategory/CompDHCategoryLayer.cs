/*
 * Hosts a category layer component that builds one element from preview data, links it to a child
 * list through a control, and refreshes the child tiles when parental-lock settings change. Run
 * creates the list, element and control, loads the UI JSON, creates a 3000 ms timer and registers
 * config listeners; OnExit unregisters them and clears that state. Which lock keys are watched
 * depends on the stored country code: KR, US, or a group of DVB countries. Every watched change
 * restarts the timer, so a burst of changes produces one refresh. When the timer fires, OnTimer
 * posts OnUpdateTiles through the event manager, and that handler updates each child component's
 * element and item.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public class CompDHCategoryLayer : Component, IConfigBoolListener, IConfigIntListener, IConfigStrListener, ITimer
    {
        public static readonly string CLASS_ID = "d/dhcategory.layer";

        /// <summary>
        /// Delay in milliseconds for the lock timer. Each lock-related change restarts it, so the
        /// tiles refresh once, 3000 ms after the last change.
        /// </summary>
        private static readonly uint LockUpdateTime = 3000;

        private PreviewManager pm = PreviewManager.GetInstance();
        /// <summary>
        /// Child list component, created in Run and disposed in OnExit.
        /// </summary>
        private CompDHCategoryLayerList LayerList = null;

        /// <summary>
        /// Country code that selects which lock keys are registered. UnregisterLockEvent reads the
        /// same value, so it must still hold the code used at registration for the matching key set
        /// to be removed.
        /// </summary>
        private string countryCode = "";
        private CSTimer lockUpdateTimer = null;

        public CompDHCategoryLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(instanceId);
        }

        ~CompDHCategoryLayer()
        {
            FSLogger.DebugC(InstanceID);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.DebugC("Run : %s1 / %d1", syncCount, InstanceID);

            LayerList = new CompDHCategoryLayerList(this);
            LayerList.InstanceID = InstanceID;
            // One element is built from the preloaded data, and CurrentElement points to it.
            Elements = new Element[] { new CompDHCategoryLayerElement(this, pm.DataWithPreloading(InstanceID)) };
            CurrentElement = Elements[0];

            // OnUpdateTiles walks this control's listComponent; OnExit sets it back to null.
            m_control = new ComponentControl(this, LayerList);
            try
            {
                // A failure while loading the UI JSON is only logged, and Run continues with
                // registration.
                CurrentElement.UIJson = pm.Data(InstanceID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // The timer is created and bound here but not started; UpdateChildLock starts it.
            lockUpdateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(LockUpdateTime);
            lockUpdateTimer.SetHandler(this);

            RegisterEvent();

            base.Run(syncCount);
        }

        public override void OnShow()
        {
            try
            {
                FSLogger.DebugC("OnShow %s1", ID);
                base.OnShow();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public override void OnHide()
        {
            FSLogger.DebugC("OnHide %s1", ID);
            base.OnHide();
        }

        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC("OnExit : %s1", InstanceID);
            // UnregisterEvent stops the timer before the listeners are removed.
            UnregisterEvent();
            if (LayerList != null)
            {
                LayerList.Dispose();
            }

            // With m_control cleared, an update event still queued after exit returns early in
            // OnUpdateTiles.
            Elements = null;
            CurrentElement = null;
            m_control = null;
        }

        /// <summary>
        /// Any registered bool key reschedules the refresh, whatever key changed.
        /// </summary>
        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.DebugC("%s1: %s2", FSLogger.GetEnumName(key), changedValue ? "T" : "F");
            UpdateChildLock();
        }

        /// <summary>
        /// Any registered int rating key reschedules the refresh the same way.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("%s1: %d1", FSLogger.GetEnumName(key), changedValue);
            UpdateChildLock();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Only country code changes with a new value are handled. The old key set is removed
            // before countryCode is replaced; for example, "KR" to "US" drops the two KR bool
            // keys, adds the US keys, then schedules a refresh.
            if (key == FSConfigAdapter.StrKey.COUNTRY_CODE && changedValue != countryCode)
            {
                FSLogger.DebugC("%s1 -> %s2", countryCode, changedValue);
                UnregisterLockEvent();
                countryCode = changedValue;
                RegisterLockEvent();
                UpdateChildLock();
            }
        }

        /// <summary>
        /// Runs when the countdown ends and posts the tile update through the event manager instead
        /// of calling it directly.
        /// </summary>
        public bool OnTimer()
        {
            FSEventManager.Send(OnUpdateTiles, new FSEventManager.Object(null));

            return false;
        }

        private void RegisterEvent()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.COUNTRY_CODE, this);
            // Reads the current code after subscribing, so countryCode is set before
            // RegisterLockEvent picks a key set.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COUNTRY_CODE, out countryCode);

            // CHILDLOCK_ONOFF is watched for every country, including codes with no lock set.
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_ONOFF, this);

            RegisterLockEvent();
        }

        private void UnregisterEvent()
        {
            // The timer is stopped and dropped; UpdateChildLock creates a new one if a change
            // still arrives.
            lockUpdateTimer?.Stop(true);
            lockUpdateTimer = null;

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.COUNTRY_CODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_ONOFF, this);

            UnregisterLockEvent();
        }

        private void RegisterLockEvent()
        {
            // Codes not listed register no extra keys, so only CHILDLOCK_ONOFF and country changes
            // then trigger refreshes.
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
            }
        }

        private void UnregisterLockEvent()
        {
            // Mirrors RegisterLockEvent case by case, so the keys removed match the keys added for
            // the same code.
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
            }
        }

        private void RegisterLockEventForKR()
        {
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_LOCK_CLASSIFY_KR, this);
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_STATE_AUTO, this);
        }

        private void UnregisterLockEventForKR()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_LOCK_CLASSIFY_KR, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_STATE_AUTO, this);
        }

        private void RegisterLockEventForUS()
        {
            // The US set has one bool key and eight int rating keys, including the two Canada
            // ratings.
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_LOCK_CLASSIFY_US, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_TV, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_MPAA, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CHILD, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_TEEN, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_FAMILY, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CONTENT, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CANADA, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CANADAFR, this);
        }

        private void UnregisterLockEventForUS()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.CHILDLOCK_LOCK_CLASSIFY_US, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_TV, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_MPAA, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CHILD, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_TEEN, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_FAMILY, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CONTENT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CANADA, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_CANADAFR, this);
        }

        private void RegisterLockEventForDVB()
        {
            // The DVB countries share the single age rating key.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_AGE, this);
        }

        private void UnregisterLockEventForDVB()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LOCK_STATE_RATING_AGE, this);
        }

        private void UpdateChildLock()
        {
            try
            {
                // Covers the case where the timer was cleared by UnregisterEvent.
                if (lockUpdateTimer == null)
                {
                    lockUpdateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(LockUpdateTime);
                    lockUpdateTimer.SetHandler(this);
                }

                // Stopping before starting restarts the countdown; with three changes one second
                // apart, the refresh runs 3000 ms after the third.
                lockUpdateTimer.Stop(true);
                lockUpdateTimer.Start();
            }
            catch (Exception e)
            {
                // A timer failure is only logged, and no refresh is scheduled for that change.
                FSLogger.InfoC("Fail to start lockUpdateTimer %s1", e.Message);
            }
        }

        private void OnUpdateTiles(FSEventManager.Object obj)
        {
            if (m_control == null)
            {
                // Happens before Run or after OnExit; nothing is updated.
                FSLogger.DebugC("m_conitrol of %s1 is null", ID);
                return;
            }

            foreach (var com in m_control.listComponent)
            {
                FSLogger.DebugC("%s1 update lock state", com.ID);
                // Each child's element is updated before its item, so UpdateItem works from the
                // new lock state.
                com.CurrentElement.Update();
                com.UpdateItem();
            }
        }
    }
}
