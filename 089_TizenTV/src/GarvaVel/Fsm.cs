/*
 * Runs a state machine that decides how the SmartThings data layer behaves as the service comes
 * and goes. Notifications from DiscoveryResultHandler and ServiceNotificationHandler are handed to
 * whichever IState is current, which either forwards them to the shared DataManager or drops them;
 * queries and requests take the same route. Events posted through ProcessEvent are matched by
 * class name to a handler that either switches state or raises ServiceStateChanged. Init must run
 * before any other member, since it fills the state table and sets the current state, and Deinit
 * or Dispose detach the static event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ST_SERVICE = Tizen.TV.GarvaVel.ServiceNames;
using PRO = Tizen.TV.GarvaVel.PropertyKey;

namespace Tizen.TV.GarvaVel
{
    internal class Fsm : IDisposable
    {
        public Fsm() { }

        /// <summary>
        /// Shared instance; Instance swaps in a fresh Lazy once the current one is disposed, which
        /// is why this field is reassigned and not readonly.
        /// </summary>
        static Lazy<Fsm> instance = new Lazy<Fsm>(() => new Fsm());
        /// <summary>
        /// Guards ProcessEvent and SetState. The lock is reentrant on one thread, which lets a
        /// state's EntryAction call ProcessEvent while SetState still holds it.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// Filled by Init and emptied by Deinit; SetState looks targets up here, so a transition
        /// after Deinit throws KeyNotFoundException.
        /// </summary>
        private Dictionary<States, IState> states = new Dictionary<States, IState>();
        private DataManager dataManager = new DataManager();
        /// <summary>
        /// Null until Init runs, so every forwarding method below throws NullReferenceException if
        /// called before it.
        /// </summary>
        private IState currentState;
        private bool disposed = false;

        // public members
        public event EventHandler<ServiceStateArgs> ServiceStateChanged;
        public event EventHandler<HubUpdatedArgs> HubUpdated;
        public DataManager DataManager => dataManager;

        // public static methods
        public static Fsm Instance
        {
            // The replacement built here is a bare instance with no states and no event
            // subscriptions until Init is called on it.
            get
            {
                // if disposed state, try to recover it with creating new instance
                if (instance.Value.disposed)
                {
                    Logger.Info("disposed state. try to create new instance");
                    instance = new Lazy<Fsm>(() => new Fsm());
                }
                return instance.Value;
            }
        }

        // public member methods
        public void Dispose()
        {
            Logger.Info("Dispose()");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches the event handlers and sets the flag. The next Instance read sees it and builds a replacement.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing; disposed stays true, which is the flag Instance checks.
            if (!disposed)
            {
                Logger.Info("Dispose!!()");

                // These objects don't need to be dispose, just set null. Only the static event handlers are detached here
                if (disposing)
                {
                    UnregisterEventHandlers();
                    dataManager.UnregisterEventHandlers();
                }

                disposed = true;
            }
        }

        public void Init()
        {
            RegisterEventHandlers();
            dataManager.RegisterEventHandlers();

            // Each state gets this Fsm as its context and reaches DataManager and ProcessEvent
            // through it; the machine always starts in Initial.
            states[States.Initial] = new InitialState(this);
            states[States.ServiceAvailable] = new ServiceAvailableState(this);
            states[States.ServiceUnavailable] = new ServiceUnavailableState(this);
            states[States.WaitingConnected] = new WaitingConnectedState(this);
            currentState = states[States.Initial];
        }

        public void Deinit()
        {
            // Data is cleared through the current state before the table is emptied; currentState
            // keeps pointing at that state object afterwards.
            currentState.ClearData();
            states.Clear();
            // Removing a handler that is not attached is a no-op, so a later Dispose detaching the
            // same handlers again is harmless.
            UnregisterEventHandlers();
            dataManager.UnregisterEventHandlers();
        }

        /// <summary>
        /// Reads go through the current state, but no state shown overrides them, so they always
        /// reach DataManager through the StateBase versions.
        /// </summary>
        public List<T> GetItems<T>(string locationId = "", string roomId = "")
        {
            return currentState.GetItems<T>(locationId, roomId);
        }
        
        public List<T> GetItems<T>(DynamicData query)
        {
            return currentState.GetItems<T>(query);
        }

        public T GetItem<T>(string id)
        {
            return currentState.GetItem<T>(id);
        }

        public bool ContainsId<T>(string id)
        {
            return currentState.ContainsId<T>(id);
        }

        /// <summary>
        /// Only ServiceAvailableState sends the request; in any other state the result is a
        /// PropertyList whose Result property is false.
        /// </summary>
        public async Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec)
        {
            return await currentState.RequestAsync(propertyList, timeoutSec);
        }

        public void ProcessEvent(FsmEvent ev)
        {
            // Serialises event handling with SetState. Example: DataCachedEvent leads to
            // SetState(ServiceAvailable), whose EntryAction posts ServiceAvailableEvent, which
            // raises ServiceStateChanged(ServiceAvailable), all on this thread within the one
            // lock.
            lock (lockObject)
            {
                GetEventAction(ev.Name).Invoke(ev);
            }
        }

        public void ClearDataByType(DataType dataType)
        {
            currentState.ClearDataByType(dataType);
        }

        public void ClearDataByQuery(DynamicData query)
        {
            currentState.ClearDataByQuery(query);
        }


        // private methods
        private Action<FsmEvent> GetEventAction(string eventName)
        {
            Logger.Info($"[state:{currentState.GetName()}] -- [event:{eventName}]");
            // Matching is by runtime class name, since FsmEvent.Name returns GetType().Name, so a
            // subclass of a listed event carries its own name and falls to the default.
            switch (eventName)
            {
                case nameof(LocationRemovedEvent): return OnLocationRemovedEvent;
                case nameof(LocationAddedEvent): return OnLocationAddedEvent;
                case nameof(DataCachedEvent): return OnDataCachedEvent;

                case nameof(PluginLoadFailedEvent): return OnPluginLoadFailedEvent;
                case nameof(WaitingConnectedEvent): return OnWaitingConnectedEvent;
                case nameof(ServiceAvailableEvent): return OnServiceAvailableEvent;
                case nameof(ServiceUnavailableEvent): return OnServiceUnavailableEvent;
                // Any other name throws, including DataClearedEvent, which has no case here.
                default: throw new NotSupportedException("Not supported event");
            }
        }

        private void SetState(States toState)
        {
            lock (lockObject)
            {
                var prevState = currentState.GetName();
                // ExitAction runs even when the target is the current state, but EntryAction then
                // does not, so re-entering ServiceUnavailable neither repeats its notice nor
                // clears data again.
                currentState.ExitAction();
                currentState = states[toState];
                var nextState = currentState.GetName();

                if (prevState == nextState)
                {
                    Logger.Info("State Not Changed. Current State: " + nextState);
                    return;
                }

                Logger.Error("\n==========================================================\n" +
                    $"  State Transition : [{prevState}] --> [{nextState}]" +
                    "\n==========================================================");
                
                // Runs after currentState is switched, so anything the entry action triggers, such
                // as ProcessEvent, already sees the new state.
                currentState.EntryAction();
            }
        }

        private void RegisterEventHandlers()
        {
            Logger.Info("RegisterEventHandlers");
            DiscoveryResultHandler.StDiscovered += OnDiscovered;
            ServiceNotificationHandler.StDiscovered += OnDiscovered;
            ServiceNotificationHandler.FavoritesDisocovered += OnFavoritesDiscovered;
            ServiceNotificationHandler.LifesDisocovered += OnLifesDiscovered;
            ServiceNotificationHandler.DeviceStateUpdated += OnDeviceStateUpdated;
            ServiceNotificationHandler.SignInChanged += OnSignInChanged;
            ServiceNotificationHandler.HubUpdated += OnHubUpdated;
        }

        private void UnregisterEventHandlers()
        {
            Logger.Info("UnregisterEventHandlers");
            DiscoveryResultHandler.StDiscovered -= OnDiscovered;
            ServiceNotificationHandler.StDiscovered -= OnDiscovered;
            ServiceNotificationHandler.FavoritesDisocovered -= OnFavoritesDiscovered;
            ServiceNotificationHandler.LifesDisocovered -= OnLifesDiscovered;
            ServiceNotificationHandler.DeviceStateUpdated -= OnDeviceStateUpdated;
            ServiceNotificationHandler.SignInChanged -= OnSignInChanged;
            ServiceNotificationHandler.HubUpdated -= OnHubUpdated;
        }

        /// <summary>
        /// Both discovery sources share this handler; no state shown overrides Update, so the data
        /// always reaches DataManager.Update.
        /// </summary>
        private void OnDiscovered(object sender, DiscoveredArgs args)
        {
            Logger.Info("OnStDiscovered");
            currentState.Update(args.DataParam);
        }

        private void OnFavoritesDiscovered(object sender, FavoritesDiscoveredArgs args)
        {
            Logger.Info("OnFavoritesDiscovered");
            currentState.UpdateOnLocation(args.LocationId, args.Favorites);
        }

        private void OnLifesDiscovered(object sender, LifesDiscoveredArgs args)
        {
            Logger.Info("OnLifesDiscovered");
            currentState.UpdateOnLocation(args.LocationId, args.Lifes);
        }

        /// <summary>
        /// Device updates reach DataManager only in Initial and ServiceAvailable; the other states
        /// inherit the StateBase version, which drops them.
        /// </summary>
        private void OnDeviceStateUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            Logger.Info("OnDeviceStateUpdated");
            currentState.UpdateDevice(args.ServiceName, args.PropertyList);
        }

        private void OnSignInChanged(object sender, SignInChangedArgs args)
        {
            Logger.Info($"OnSignInChanged. IsSignIn: {args.IsSignIn}");
            // Sign-out forces ServiceUnavailable, which notifies listeners and clears cached data;
            // sign-in changes nothing here, and the machine returns to ServiceAvailable only
            // through a later DataCachedEvent.
            if (!args.IsSignIn)
            {
                SetState(States.ServiceUnavailable);
                return;
            }

            Logger.Info("do nothing for [signout -> signin]");
        }

        private void OnHubUpdated(object sender, HubUpdatedArgs args)
        {
            Logger.Info("OnHubUpdated");
            // Re-raised with a null sender, unlike ServiceStateChanged, which passes this Fsm.
            HubUpdated?.Invoke(null, args);
        }

        private void InvokeServiceStateChanged(ServiceStates serviceState)
        {
            Logger.Info($"{serviceState}");
            var args = new ServiceStateArgs(ServiceTypes.SmartThings, serviceState);
            ServiceStateChanged?.Invoke(this, args);
        }

        private void OnLocationRemovedEvent(FsmEvent ev)
        {
            // The as cast gives null if ev is not a LocationRemovedEvent, and that null is passed
            // on unchanged.
            currentState.OnLocationRemoved((ev as LocationRemovedEvent)?.RemovedArgs);
        }

        private void OnLocationAddedEvent(FsmEvent ev)
        {
            currentState.OnLocationAdded((ev as LocationAddedEvent)?.AddedArgs);
        }

        private void OnDataCachedEvent(FsmEvent ev)
        {
            SetState(States.ServiceAvailable);
        }

        private void OnPluginLoadFailedEvent(FsmEvent ev)
        {
            SetState(States.ServiceUnavailable);
        }

        private void OnWaitingConnectedEvent(FsmEvent ev)
        {
            SetState(States.WaitingConnected);
        }

        private void OnServiceAvailableEvent(FsmEvent ev)
        {
            // Posted from ServiceAvailableState.EntryAction, so listeners hear this once per real
            // transition into that state.
            InvokeServiceStateChanged(ServiceStates.ServiceAvailable);
        }

        private void OnServiceUnavailableEvent(FsmEvent ev)
        {
            InvokeServiceStateChanged(ServiceStates.ServiceUnavailable);
        }
    }

    internal class FsmEvent
    {
        /// <summary>
        /// Derived from the type rather than stored, so renaming an event class stays consistent
        /// with the nameof cases in GetEventAction.
        /// </summary>
        public string Name => GetType().Name;
    }

    internal class LocationAddedEvent : FsmEvent
    {
        public AddedArgs<ILocation> AddedArgs { get; set; }
    }

    internal class LocationRemovedEvent : FsmEvent
    {
        public RemovedArgs RemovedArgs { get; set; }
    }

    internal class DataCachedEvent : FsmEvent { };
    internal class DataClearedEvent : FsmEvent { };

    internal class PluginLoadFailedEvent : FsmEvent { };
    internal class WaitingConnectedEvent : FsmEvent { };
    internal class ServiceAvailableEvent : FsmEvent { };
    internal class ServiceUnavailableEvent : FsmEvent { };
}
