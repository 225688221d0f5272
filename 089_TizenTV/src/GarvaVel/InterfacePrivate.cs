using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Class providing interface that supports functionalities for Smartthings client library.
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// How long a scan of the device services (BT, BLE) runs, in seconds
        /// </summary>
        uint ScanDurationSec { get; }

        /// <summary>
        /// Management of services
        /// </summary>
        IServiceMgr Service { get; }

        /// <summary>
        /// Management of locations
        /// </summary>
        ILocationMgr Location { get; }

        /// <summary>
        /// Invoked when service state changed
        /// </summary>
        event EventHandler<ServiceStateArgs> ServiceStateChanged;

        /// <summary>
        /// Invoked when device added
        /// </summary>
        event EventHandler<DeviceAddedArgs> DeviceAdded;

        /// <summary>
        /// Invoked when device removed
        /// </summary>
        event EventHandler<DeviceRemovedArgs> DeviceRemoved;

        /// <summary>
        /// Invoked when device updated
        /// </summary>
        event EventHandler<DeviceUpdatedArgs> DeviceUpdated;

        /// <summary>
        /// Invoked when mode added
        /// </summary>
        event EventHandler<ModeAddedArgs> ModeAdded;

        /// <summary>
        /// Invoked when mode removed
        /// </summary>
        event EventHandler<ModeRemovedArgs> ModeRemoved;

        /// <summary>
        /// Invoked when mode updated
        /// </summary>
        event EventHandler<ModeUpdatedArgs> ModeUpdated;

        /// <summary>
        /// Invoked when routine added
        /// </summary>
        event EventHandler<RoutineAddedArgs> RoutineAdded;

        /// <summary>
        /// Invoked when routine removed
        /// </summary>
        event EventHandler<RoutineRemovedArgs> RoutineRemoved;

        /// <summary>
        /// Invoked when routine updated
        /// </summary>
        event EventHandler<RoutineUpdatedArgs> RoutineUpdated;

        /// <summary>
        /// Invoked when favorite added
        /// </summary>
        event EventHandler<FavoriteAddedArgs> FavoriteAdded;

        /// <summary>
        /// Invoked when favorite removed
        /// </summary>
        event EventHandler<FavoriteRemovedArgs> FavoriteRemoved;

        /// <summary>
        /// Invoked when favorite updated
        /// </summary>
        event EventHandler<FavoriteUpdatedArgs> FavoriteUpdated;

        /// <summary>
        /// Invoked when location added
        /// </summary>
        event EventHandler<LocationAddedArgs> LocationAdded;

        /// <summary>
        /// Invoked when location removed
        /// </summary>
        event EventHandler<LocationRemovedArgs> LocationRemoved;

        /// <summary>
        /// Invoked when location updated
        /// </summary>
        event EventHandler<LocationUpdatedArgs> LocationUpdated;

        /// <summary>
        /// Invoked when room added
        /// </summary>
        event EventHandler<RoomAddedArgs> RoomAdded;

        /// <summary>
        /// Invoked when room removed
        /// </summary>
        event EventHandler<RoomRemovedArgs> RoomRemoved;

        /// <summary>
        /// Invoked when room updated
        /// </summary>
        event EventHandler<RoomUpdatedArgs> RoomUpdated;

        /// <summary>
        /// Invoked when life added
        /// </summary>
        event EventHandler<LifeAddedArgs> LifeAdded;

        /// <summary>
        /// Invoked when life removed
        /// </summary>
        event EventHandler<LifeRemovedArgs> LifeRemoved;

        /// <summary>
        /// Invoked when life updated
        /// </summary>
        event EventHandler<LifeUpdatedArgs> LifeUpdated;

        /// <summary>
        /// Invoked when hub updated
        /// </summary>
        event EventHandler<HubUpdatedArgs> HubUpdated;

        /// <summary>
        /// Invoked when data ready
        /// </summary>
        event EventHandler<DataReadyArgs> DataReady;

        /// <summary>
        /// Invoked when notification updated
        /// </summary>
        event EventHandler<NotificationUpdatedArgs> NotificationUpdated;

        /// <summary>
        /// Invoked when Ble device found
        /// </summary>
        event EventHandler<BleDeviceFoundArgs> BleDeviceFound;

        /// <summary>
        /// Invoked when BTdevice updated
        /// </summary>
        event EventHandler<BTDeviceUpdatedArgs> BTDeviceUpdated;

        /// <summary>
        /// Invoked when BTdevice found
        /// </summary>
        event EventHandler<BTDeviceFoundArgs> BTDeviceFound;

        /// <summary>
        /// Invoked when source found
        /// </summary>
        event EventHandler<SourceFoundArgs> SourceFound;

        /// <summary>
        /// Invoked when source removed
        /// </summary>
        event EventHandler<SourceRemovedArgs> SourceRemoved;

        /// <summary>
        /// Invoked when source updated
        /// </summary>
        event EventHandler<SourceUpdatedArgs> SourceUpdated;

        /// <summary>
        /// Invoked when IrDevice Added
        /// </summary>
        event EventHandler<IrDeviceAddedArgs> IrDeviceAdded;

        /// <summary>
        /// Invoked when IrDevice Removed
        /// </summary>
        event EventHandler<IrDeviceRemovedArgs> IrDeviceRemoved;

        /// <summary>
        /// Invoked when IrDevice Updated
        /// </summary>
        event EventHandler<IrDeviceUpdatedArgs> IrDeviceUpdated;

        /// <summary>
        /// Get AccessTokenUid. With this id, plugins can discriminate between different SA cloud accounts.<br/>
        /// </summary>
        /// <param name="serviceType">the one of device service: e.g, Smartthings, IR, BT, BLE, Wifi, Source</param>
        Task<GetAccessTokenUidResult> GetAccessTokenUidAsync(ServiceTypes serviceType);
    }

    /// <summary>
    /// Handling general device data and notification in order to manage shared data
    /// </summary>
    internal interface IData<T>
    {
        /// <summary>
        /// Read-only from outside; changes go through the Update, Add, Delete and Clear members
        /// below.
        /// </summary>
        public DataDict<T> Data { get; }
        /// <summary>
        /// Settable flag kept with the data; implementers decide what it gates.
        /// </summary>
        bool Invokable { get; set; }
        /// <summary>
        /// The dictionary is passed by readonly reference, which blocks reassigning the parameter
        /// but still lets its entries be changed, so callers should not rely on it being untouched.
        /// An empty locationId is the default and means no location was given.
        /// </summary>
        void Update(in Dictionary<string, T> newData, string locationId = "");
        /// <summary>
        /// Second update path that takes a property list tagged with the service it came from, in
        /// place of a ready-made dictionary.
        /// </summary>
        void Update(string serviceName, PropertyList propertyList);
        /// <summary>
        /// The item is passed by readonly reference; for a class type this only blocks reassigning
        /// the parameter.
        /// </summary>
        void Add(in T newData);
        /// <summary>
        /// Removes one item by its Id.
        /// </summary>
        void Delete(string Id);
        /// <summary>
        /// A guard to call before acting on an Id; the name says it throws when the Id is not held.
        /// </summary>
        void ThrowIfNotExist(string Id);
        /// <summary>
        /// Removes every item, whereas ClearByQuery removes only the items matching the query.
        /// </summary>
        void Clear();
        /// <summary>
        /// Removes only the items that match the query's field and value.
        /// </summary>
        void ClearByQuery(DynamicData query);
        /// <summary>
        /// Diagnostic dump of all held items.
        /// </summary>
        void PrintAll();
    }

    /// <summary>
    /// Handling SubDevice list which should be updated after Device update
    /// </summary>
    internal interface IPropertyListHandler
    {
        /// <summary>
        /// Returns the handler rather than running it, so a caller can hold on to it and apply it
        /// to later property lists, each call giving a PropertyHandlerResult.
        /// </summary>
        Func<PropertyList, PropertyHandlerResult> Handler();
    }

    /// <summary>
    /// Management for all states
    /// </summary>
    internal interface IState
    {
        /// <summary>
        /// Get a state name
        /// </summary>
        string GetName();

        /// <summary>
        /// Execute its state actions
        /// </summary>
        void EntryAction();

        /// <summary>
        /// Exit its state actions
        /// </summary>
        void ExitAction();

        /// <summary>
        /// Get data item list optionally with a locationid
        /// </summary>
        /// <typeparam name="T">datatype</typeparam>
        /// <param name="locationId">if not specified, the all list will be returned</param>
        /// <param name="roomId">if not specified(or null), the all room list of the given locationId will be returned</param>
        /// <returns></returns>
        List<T> GetItems<T>(string locationId = "", string roomId = "");

        /// <summary>
        /// Gets data item list optionally with a locationid
        /// </summary>
        /// <typeparam name="T">datatype</typeparam>
        /// <param name="query">field and data to get data</param>
        /// <returns></returns> 
        List<T> GetItems<T>(DynamicData query);

        /// <summary>
        /// Get a specific data item
        /// </summary>
        T GetItem<T>(string id);

        /// <summary>
        /// Check if that type of data item exists
        /// </summary>
        bool ContainsId<T>(string id);

        /// <summary>
        /// Request a command to main thread and gets a response async
        /// </summary>
        /// <param name="propertyList">that contains command details (type, payload)</param>
        /// <param name="timeoutSec">timeout second</param>
        Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec);

        /// <summary>
        /// Update data
        /// </summary>
        void Update(StDataParam dataParam);

        /// <summary>
        /// Update data by location
        /// </summary>
        void UpdateOnLocation<T>(string locationId, in Dictionary<string, T> dict);

        /// <summary>
        /// Update device
        /// </summary>
        void UpdateDevice(string serviceName, in PropertyList propertyList);

        /// <summary>
        /// Clear all data
        /// </summary>
        void ClearData();

        /// <summary>
        /// Clear data by type
        /// </summary>
        void ClearDataByType(DataType dataType);

        /// <summary>
        /// Clear data by query
        /// </summary>
        void ClearDataByQuery(DynamicData query);

        /// <summary>
        /// Handle location added
        /// </summary>
        void OnLocationAdded(AddedArgs<ILocation> args);

        /// <summary>
        /// Handle location removed
        /// </summary>
        void OnLocationRemoved(RemovedArgs args);
    }

}
