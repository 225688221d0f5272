/*
 * Runs a process-wide state machine that decides how data queries, service requests and incoming
 * notifications are handled, depending on whether the service is usable. Init subscribes to static
 * notification events, builds one state object per States value and starts in Initial. Every
 * public query, clear and request call is then forwarded to whichever state object is current.
 * FsmEvent objects passed to ProcessEvent are dispatched by class name under lockObject, and some
 * of them move the machine through SetState, whose entry actions can feed further events back
 * through ProcessEvent on the same thread. All states share the one DataManager exposed here;
 * Deinit undoes Init, and Dispose only marks the instance so that the Instance getter builds a
 * fresh one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Tizen.TV.Log;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Finite State Machine class
    /// </summary>
    internal class Fsm : IDisposable
    {
        /// <summary>
        /// Gets Singleton Instance
        /// </summary>
        public static Fsm Instance
        {
            get
            {
                // Reading Value creates the first instance on demand. A disposed instance is
                // replaced by a fresh Lazy, whose Fsm has an empty state map and a null current
                // state until Init is called on it.
                if (instance.Value.disposed == true)
                {
                    Logger.Info("disposed state. try to create new instance");
                    instance = new Lazy<Fsm>(() => new Fsm());
                }

                return instance.Value;
            }
        }

        /// <summary>
        /// Service state changed Event
        /// </summary>
        public event EventHandler<ServiceStateArgs> ServiceStateChanged;

        /// <summary>
        /// Gets DataManager
        /// </summary>
        public DataManager DataManager { get => dataManager; }


        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Logger.Info("Dispose()");
            // This only sets the disposed flag. Subscriptions and states stay in place unless
            // Deinit is also called, and the next Instance access returns a new object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initialize Fsm
        /// </summary>
        public void Init()
        {
            // Init must run once before any query, request or event, because currentState stays
            // null until the end of this method. Each extra call would subscribe the handlers
            // again, since += adds another copy of the delegate.
            RegisterEventHandlers();

            dataManager.RegisterEventHandlers();
            // There is one object per States value. SetState looks states up in this map, so a
            // value missing from it makes the indexer throw KeyNotFoundException.
            states[States.Initial] = new InitialState(this);
            states[States.ServiceAvailable] = new ServiceAvailableState(this);
            states[States.ServiceUnavailable] = new ServiceUnavailableState(this);
            states[States.WaitingConnected] = new WaitingConnectedState(this);

            // The starting state's EntryAction is not run; the machine simply begins in Initial.
            currentState = states[States.Initial];
        }

        /// <summary>
        /// Finalize Fsm
        /// </summary>
        public void Deinit()
        {
            // The DataManager cache is cleared through the current state before the map is
            // emptied. Until Init runs again, SetState finds no entries in the map.
            currentState.ClearData();
            states.Clear();

            UnregisterEventHandlers();
            dataManager.UnregisterEventHandlers();
        }

        /// <summary>
        /// Gets a list of objects of the specified type
        /// </summary>
        /// <param name="locationId">locationId</param>
        /// <param name="roomId">roomId</param>
        /// <typeparam name="T">The type of object to retrieve</typeparam>
        /// <returns>The requested list of object</returns>
        public List<T> GetItems<T>(string locationId = "", string roomId = "")
        {
            // Every query is answered by the current state. None of the states shown overrides
            // StateBase's version, which reads straight from DataManager whatever the state.
            return currentState.GetItems<T>(locationId, roomId);
        }

        /// <summary>
        /// Gets a list of objects queried
        /// </summary>
        /// <typeparam name="T">The type of object to retrieve</typeparam>
        /// <returns>The requested list of object</returns>
        public List<T> GetItems<T>(DynamicData query)
        {
            return currentState.GetItems<T>(query);
        }

        /// <summary>
        /// Gets a requested object
        /// </summary>
        /// <param name="id">id</param>
        /// <typeparam name="T">The type of object to retrieve</typeparam>
        /// <returns>The requested object</returns>
        public T GetItem<T>(string id)
        {
            return currentState.GetItem<T>(id);
        }

        /// <summary>
        /// Check if requested object exists
        /// </summary>
        /// <param name="id">id</param>
        /// <typeparam name="T">T</typeparam>
        /// <returns>true if requested object exists</returns>
        public bool ContainsId<T>(string id)
        {
            return currentState.ContainsId<T>(id);
        }

        /// <summary>
        /// Request Service
        /// </summary>
        public async Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec)
        {
            // Only ServiceAvailableState passes the request on to the service. In every other
            // state, StateBase returns a list whose Result property is false, without contacting
            // the service.
            return await currentState.RequestAsync(propertyList, timeoutSec);
        }

        /// <summary>
        /// Process Event
        /// </summary>
        public void ProcessEvent(FsmEvent ev)
        {
            // The lock is reentrant for the same thread. Handlers that call SetState, and entry
            // actions that call ProcessEvent again, therefore nest inside it without deadlock.
            lock (lockObject)
            {
                GetEventAction(ev.Name)(ev);
            }
        }

        /// <summary>
        /// Clear Data
        /// </summary>
        public void ClearDataByType(DataType dataType)
        {
            currentState.ClearDataByType(dataType);
        }

        /// <summary>
        /// Clear Data
        /// </summary>
        public void ClearDataByQuery(DynamicData query)
        {
            currentState.ClearDataByQuery(query);
        }

        private Action<FsmEvent> GetEventAction(string eventName)
        {
            Logger.Info("[state:" + currentState.GetName() + "] -- [event:" + eventName + "]");
            // The switch matches on the event's class name, which FsmEvent.Name takes from the
            // runtime type. For example, a DataCachedEvent maps to OnDataCachedEvent, while a
            // DataClearedEvent, or any subclass with its own name, reaches the default and throws
            // NotSupportedException while the lock is held.
            switch (eventName)
            {
                case nameof(LocationRemovedEvent):
                    return OnLocationRemovedEvent;

                case nameof(LocationAddedEvent):
                    return OnLocationAddedEvent;

                case nameof(DataCachedEvent):
                    return OnDataCachedEvent;

                case nameof(PluginLoadFailedEvent):
                    return OnPluginLoadFailedEvent;

                case nameof(WaitingConnectedEvent):
                    return OnWaitingConnectedEvent;

                case nameof(ServiceAvailableEvent):
                    return OnServiceAvailableEvent;

                case nameof(ServiceUnavailableEvent):
                    return OnServiceUnavailableEvent;

                default:
                    throw new NotSupportedException("Not supported event");
            }
        }

        /// <summary>
        /// Sets state
        /// </summary>
        /// <para>toState</para>
        private void SetState(States toState)
        {
            lock (lockObject)
            {
                // The exit action runs before the names are compared, so a request for the current
                // state still runs ExitAction but skips EntryAction. Example: while in
                // ServiceUnavailable, a sign-out calls SetState(ServiceUnavailable); the names
                // match, so no second ServiceUnavailableEvent is raised and the data is not
                // cleared again.
                string fromStateName = currentState.GetName();
                currentState.ExitAction();
                // The indexer throws KeyNotFoundException if Init has not filled the map or Deinit
                // has emptied it.
                currentState = states[toState];
                string toStateName = currentState.GetName();
                if (fromStateName == toStateName)
                {
                    Logger.Info("State Not Changed. Current State: " + toStateName);
                    return;
                }

                Logger.Error("\n==========================================================\n" +
                             "  State Transition : [" + fromStateName + "] --> [" + toStateName + "]" +
                             "\n==========================================================");
                // EntryAction runs after currentState has been switched, so any event the new
                // state raises from its entry action is handled with the new state already
                // current.
                currentState.EntryAction();
            }
        }

        /// <summary>
        /// Registers event handler
        /// </summary>
        private void RegisterEventHandlers()
        {
            Logger.Info("RegisterEventHandlers");

            // The discovery events of both handler classes feed the same OnDiscovered method.
            DiscoveryResultHandler.StDiscovered += OnDiscovered;
            ServiceNotificationHandler.StDiscovered += OnDiscovered;
            ServiceNotificationHandler.FavoritesDisocovered += OnFavoritesDiscovered;
            ServiceNotificationHandler.LifesDisocovered += OnLifesDiscovered;
            ServiceNotificationHandler.DeviceStateUpdated += OnDeviceStateUpdated;
            ServiceNotificationHandler.SignInChanged += OnSignInChanged;
        }

        /// <summary>
        /// Unregisters event handler
        /// </summary>
        private void UnregisterEventHandlers()
        {
            Logger.Info("UnregisterEventHandlers");
            // This removes exactly the subscriptions made in RegisterEventHandlers; removing a
            // handler that is not attached has no effect.
            DiscoveryResultHandler.StDiscovered -= OnDiscovered;
            ServiceNotificationHandler.StDiscovered -= OnDiscovered;
            ServiceNotificationHandler.FavoritesDisocovered -= OnFavoritesDiscovered;
            ServiceNotificationHandler.LifesDisocovered -= OnLifesDiscovered;
            ServiceNotificationHandler.DeviceStateUpdated -= OnDeviceStateUpdated;
            ServiceNotificationHandler.SignInChanged -= OnSignInChanged;
        }

        private void OnDiscovered(object sender, DiscoveredArgs args)
        {
            Logger.Info("OnStDiscovered");
            // Discovery data reaches DataManager in every state, because no state overrides
            // StateBase.Update.
            currentState.Update(args.DataParam);
        }

        private void OnFavoritesDiscovered(object sender, FavoritesDiscoveredArgs args)
        {
            Logger.Info("OnFavoritesDiscovered");
            currentState.UpdateOnLocation<IFavorite>(args.LocationId, args.Favorites);
        }

        private void OnLifesDiscovered(object sender, LifesDiscoveredArgs args)
        {
            Logger.Info("OnLifesDiscovered");
            currentState.UpdateOnLocation<ILife>(args.LocationId, args.Lifes);
        }

        private void OnDeviceStateUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            Logger.Info("OnDeviceStateUpdated");
            // Device updates are stored only in the Initial and ServiceAvailable states; the other
            // states keep StateBase's version, which only logs.
            currentState.UpdateDevice(args.ServiceName, args.PropertyList);
        }

        private void OnSignInChanged(object sender, SignInChangedArgs args)
        {
            Logger.Info($"OnSignInChanged. IsSignIn: {args.IsSignIn}");
            // A sign-out forces ServiceUnavailable directly rather than through ProcessEvent,
            // although SetState takes the same lock. A sign-in causes no transition here.
            if (args.IsSignIn == false)
            {
                SetState(States.ServiceUnavailable);
            }
            else
            {
                Logger.Info("do nothing for [signout -> signin]");
            }
        }

        /// <summary>
        /// Invokes Service State Changed Event
        /// </summary>
        /// <param name="serviceState">Current Service State</param>
        private void InvokeServiceStateChanged(ServiceStates serviceState)
        {
            Logger.Info($"{serviceState}");
            // Subscribers run synchronously on this thread while lockObject is held, because this
            // method is reached from a state's entry action inside SetState.
            ServiceStateArgs args = new ServiceStateArgs(ServiceTypes.SmartThings, serviceState);
            ServiceStateChanged?.Invoke(this, args);
        }

        private void OnLocationRemovedEvent(FsmEvent ev)
        {
            // ev is the LocationRemovedEvent matched by name in GetEventAction; if the cast fails,
            // null is passed on to the state.
            currentState.OnLocationRemoved((ev as LocationRemovedEvent)?.RemovedArgs);
        }

        private void OnLocationAddedEvent(FsmEvent ev)
        {
            currentState.OnLocationAdded((ev as LocationAddedEvent)?.AddedArgs);
        }

        private void OnDataCachedEvent(FsmEvent ev)
        {
            // This transition raises ServiceAvailableEvent from the new state's entry action,
            // unless the machine is already in ServiceAvailable.
            SetState(States.ServiceAvailable);
        }

        private void OnPluginLoadFailedEvent(FsmEvent ev)
        {
            // ServiceUnavailable's entry action notifies subscribers and then clears the cache.
            SetState(States.ServiceUnavailable);
        }

        private void OnWaitingConnectedEvent(FsmEvent ev)
        {
            SetState(States.WaitingConnected);
        }

        private void OnServiceAvailableEvent(FsmEvent ev)
        {
            // Raised from ServiceAvailableState's entry action as a nested ProcessEvent call.
            InvokeServiceStateChanged(ServiceStates.ServiceAvailable);
        }

        private void OnServiceUnavailableEvent(FsmEvent ev)
        {
            InvokeServiceStateChanged(ServiceStates.ServiceUnavailable);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing flag</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                Logger.Info("Dispose!!()");
                // Nothing is released here; the flag is what the Instance getter checks when
                // deciding whether to build a new Fsm.
                disposed = true;
            }
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static Lazy<Fsm> instance = new Lazy<Fsm>(() => new Fsm());

        /// <summary>
        /// Stores dispose flag
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Data for lock
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// A dictionary of states
        /// </summary>
        private Dictionary<States, IState> states = new Dictionary<States, IState>();

        /// <summary>
        /// current state
        /// </summary>
        private IState currentState;

        /// <summary>
        /// dataManager
        /// </summary>
        private DataManager dataManager = new DataManager();
    }
}
