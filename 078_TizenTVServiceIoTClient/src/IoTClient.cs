/*
 * Wraps a native client service as an IClient that keeps a model of places, groups, devices and
 * modes for callers. Init starts the service and subscribes OnEvent. Place and device queries call
 * BuildNewPlaceMap when no model has been built yet: it fetches the client info JSON and builds an
 * InstanceManager. The first built model replaces the empty initial one, and later builds are
 * merged into it through ApplyChanges. Incoming JSON events go, by their top-level key, to
 * handlers that update model objects and notify them; client events also reach OnClientUpdate
 * subscribers. Sync guards initialization state, the model swap and the handler list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Globalization;

namespace Tizen.TV.Service.IoT.Client
{
    internal class IoTClient : IClient
    {
        /// <summary>
        /// Lock object shared by the SSOUid getter, Init, Deinit, ManageInstance, CheckInitialized
        /// and RemoveAllClientEventHandler; the event handlers themselves read Instance without
        /// taking it.
        /// </summary>
        private readonly object Sync;
        private string CodeVersion = "SES CLIENT";
        /// <summary>
        /// Starts as an empty InstanceManager so lookups work before the first build, is replaced
        /// once by the first successfully built model, and is set to null by Deinit.
        /// </summary>
        private InstanceManager Instance;
        /// <summary>
        /// The same delegate instance is passed to SubscribeClientEvent and UnsubscribeClientEvent,
        /// so unsubscribing targets exactly the callback that was registered.
        /// </summary>
        private SESClient.EventCallback EventCB;
        /// <summary>
        /// Becomes true after the first model is applied in ManageInstance; nothing in this class
        /// sets it back to false, Deinit included.
        /// </summary>
        private bool IsInitialized;

        internal IoTClient()
        {
            Log.Info(Constant.tag, "IoTClient >>>>  " + CodeVersion);
            Sync = new object();
            IsInitialized = false;
            Instance = new InstanceManager();
            EventCB = OnEvent;
        }

        /// <summary>
        /// Deinit nulls Instance, so the check skips a second Deinit when it was already called
        /// explicitly.
        /// </summary>
        ~IoTClient() {
            Log.Info(Constant.tag, "IoTClient >>>>  Destroy");
            if(Instance != null) {
                Deinit();
            }
        }

        public string SSOUid {
            get {
                lock (Sync) {
                    ClientService.GetConnectedSsoUid(out string ssoUid);
                    return ssoUid;
                }
            }
        }

        /// <summary>
        /// Must run before any events can arrive, because the callback is subscribed only after the
        /// client service is initialized.
        /// </summary>
        public void Init()
        {
            lock (Sync) {
                ClientService.InitClient();
                ClientService.SubscribeClientEvent(EventCB, global::System.IntPtr.Zero);
            }
        }
        public void Deinit()
        {
            lock (Sync)
            {
                // Reverses Init: the callback is removed first and the service deinitialized
                // after.
                ClientService.UnsubscribeClientEvent(EventCB);
                ClientService.DeinitClient();
                // Methods that read Instance (queries, Find*, event handlers) must not be used
                // after Deinit.
                Instance = null;
            }
            Log.Info(Constant.tag, "Deinit of Client objectsss!!!");
        }

        /// <summary>
        /// The first call triggers a build; if the server is not connected the build returns early
        /// and the places come from the empty initial model, and the next call tries again.
        /// </summary>
        public IEnumerable<IPlace> Places(OrderingOption option)
        {
            Log.Info(Constant.tag, "IoTClient >>>>  {Places}");
            if (!CheckInitialized())
            {
                BuildNewPlaceMap();
            }
            return Instance.GetPlaces(option);
        }

        //filterType can get Device.DeviceType constants
        public IEnumerable<IDevice> Devices(OrderingOption option, string filterType = "no filtering")
        {
            Log.Info(Constant.tag, "IoTClient >>> " + " {Devices}");
            if (!CheckInitialized())
            {
                BuildNewPlaceMap();
            }

            Log.Info(Constant.tag, $"Getdevices Instance hash is : $" + Instance.GetHashCode());

            // The manager's result is copied into a new list so RemoveAll below changes only the
            // returned copy.
            List<IDevice> retDevs = new List<IDevice>(Instance.GetDevices(option));
            if( filterType != "no filtering") {
                // Keeps only the devices for which DeviceType.Contains(filterType) is true; the
                // default sentinel string skips filtering entirely.
                retDevs.RemoveAll( x => !x.DeviceType.Contains(filterType));
            }
            Log.Info(Constant.tag, "IoTClient >>>  " + retDevs.Count + " End");
            return retDevs;
        }
        /// <summary>
        /// Unlike Places and Devices, this does not trigger a build, so before the first build it
        /// reads the empty initial model.
        /// </summary>
        public IEnumerable<IMode> Modes(OrderingOption option)
        {
            return Instance.GetModes(option);
        }
        public ClientStatus GetClientStatus()
        {
            // The stopwatch only measures how long the native status call takes, for the log.
            Stopwatch sw = Stopwatch.StartNew(); //creates and start the instance of Stopwatch

            ClientStatus status = ClientStatus.NetworkDisable;
            ClientService.GetClientStatus(out status);

            Log.Error(Constant.tag, $"clientStatus {status}");
            Log.Info(Constant.tag, "1. GetClientStatus() : " + sw.ElapsedMilliseconds);
            sw.Stop();

            return status;
        }
        public bool GetConnectionStatus()
        {
            bool isConnect = false;
            ClientService.GetConnectionStatus(out isConnect);
            return isConnect;
        }
        /// <summary>
        /// Each Find method asks the current model and turns an invalid result into a
        /// ClientException that carries the requested id.
        /// </summary>
        public IPlace FindPlace(String placeId)
        {
            Place place = Instance.FindPlace(placeId);

            if (!place.IsValidObject())
            {
                throw new ClientException("Place ID[" + placeId + "] is Invalid.");
            }
            return place;
        }
        public IGroup FindGroup(String groupId)
        {
            Group group = Instance.FindGroup(groupId);

            if (!group.IsValidObject())
            {
                throw new ClientException("Group ID[" + groupId + "] is Invalid.");
            }
            return group;
        }
        public IDevice FindDevice(String deviceId)
        {

            Device device = Instance.FindDevice(deviceId);

            if (!device.IsValidObject())
            {
                throw new ClientException("Device ID[" + deviceId + "] is Invalid.");
            }
            return device;
        }
        public IMode FindMode(String modeId)
        {
            Mode mode = Instance.FindMode(modeId);

            if (!mode.IsValidObject())
            {
                throw new ClientException("Mode ID[" + modeId + "] is Invalid.");
            }
            return mode;
        }
        /// <summary>
        /// Reads the current model directly, with no build beforehand.
        /// </summary>
        public IEnumerable<string> ConnectedDeviceTypes
        {
            get { return Instance.GetConnectedDeviceTypes(); }
        }

        public String GetUIMetadata(String mnmn, String vid)
        {
            Stopwatch sw = Stopwatch.StartNew(); //creates and start the instance of Stopwatch
            String result = String.Empty;

            ClientService.GetUiMeta(mnmn, vid, out result);
            Log.Info(Constant.tag, "1. GetUIMetadata() : " + sw.ElapsedMilliseconds);
            sw.Stop();
            return result;
        }

        public void RequestAccessoryList()
        {
            ClientService.RequestAccessoryList();
        }

        /// <summary>
        /// Fetches the client info JSON, builds a new model and applies it, logging how long each
        /// step takes. Any exception from these steps is caught here and is not passed to the
        /// caller.
        /// </summary>
        public void BuildNewPlaceMap()
        {
            try
            {
                // Without a server connection nothing is built and IsInitialized stays false, so
                // the next Places or Devices call retries.
                if( !SESClient.ClientIsConnect ) {
                    Log.Error(Constant.tag, "Client is not connect to server , please wait .... ");
                    return;
                }
                
                Stopwatch sw = Stopwatch.StartNew(); //creates and start the instance of Stopwatch               
                Log.Info(Constant.tag, "BuildNewPlaceMap!! >>>>>>>>>>>>>>>>>> ");

                InstanceManager newInstance = null;
                ClientService.GetClientInfo(out String result);
                // Collapses a doubled backslash before a quote into a single one before parsing;
                // for example the text a\\"b becomes a\"b.
                result = result.Replace(@"\\""", @"\""");

                Log.Info(Constant.tag, "1. GetClientInfo() : " + sw.ElapsedMilliseconds);

                long prevTimeStamp = sw.ElapsedMilliseconds;
                PlaceBuilder builder = new PlaceBuilder();
                Log.Info(Constant.tag, "2. new PlaceBuilder() : " + (sw.ElapsedMilliseconds - prevTimeStamp));

                prevTimeStamp = sw.ElapsedMilliseconds;
                newInstance = builder.Build(result);

                Log.Info(Constant.tag, "3. builder.Build() : " + (sw.ElapsedMilliseconds - prevTimeStamp));
                // A model whose build reported an error is dropped, so the current model stays as
                // it was.
                if (!newInstance.Error())
                {
                    Log.Info(Constant.tag, "BuildNewPlaceMap :: ManageInstance =============");
                    ManageInstance(newInstance);
                    
                }
                newInstance = null;
                builder = null;

                sw.Stop();    
                Log.Info(Constant.tag, "BuildNewPlaceMap=================END");
                Log.Info(Constant.tag, $"current instance hash is : $" + Instance.GetHashCode());
            }
            catch (Exception e)
            {
                Log.Error(Constant.tag, e.StackTrace);
                // On any exception an empty InstanceManager is merged into the current model
                // through ApplyChanges.
                InstanceManager newInstance = new InstanceManager();
                Instance.ApplyChanges(newInstance);
            }
        }
        /// <summary>
        /// On the first call the new model simply replaces the empty initial one; on later calls it
        /// is merged into the existing instance, so the Instance reference held by this class never
        /// changes after that.
        /// </summary>
        private void ManageInstance(InstanceManager newInstance)
        {
            try
            {
                lock(Sync)
                {             
                    if (this.IsInitialized)
                    {
                        Log.Info(Constant.tag, "ManageInstance :: ApplyChanges ================");
                        Instance.ApplyChanges(newInstance);                 
                    }
                    else
                    {
                        this.Instance = newInstance;
                    }
                    IsInitialized = true;
                }               
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
        }
        /// <summary>
        /// Native callback for all events. The payload is one JSON object whose top-level key names
        /// the event type, and the value under that key is passed to the matching handler.
        /// ClientException, JsonException and NullReferenceException are logged; other exceptions
        /// are not caught here.
        /// </summary>
        private void OnEvent(string eventDetails, IntPtr userData)
        {
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(eventDetails)))
                {
                    JObject jsonObject = (JObject)JToken.ReadFrom(reader);
                    EventType eventType = WhichType(jsonObject);

                    Log.Info(Constant.tag, "================== OnEvent ==============  type :" + eventType);
                    switch (eventType)
                    {
                        case EventType.ClientEvent:
                            // For example
                            // {"ClientEvent":{"Type":"DeviceListChanged","Description":"..."}}
                            // passes the inner object to OnClientEventHandler.
                            OnClientEventHandler(JObject.Parse(jsonObject[eventType.ToString()].ToString()));
                            break;
                        case EventType.DeviceStateEvent:
                            OnDeviceStatusEventHandler(JObject.Parse(jsonObject[eventType.ToString()].ToString()));
                            break;
                        case EventType.PropertyUpdateEvent:
                            OnPropertyUpdateEventHandler(JObject.Parse(jsonObject[eventType.ToString()].ToString()));
                            break;
                        case EventType.ModeExecutionResult:
                            OnModeExecutionResultHandler(JObject.Parse(jsonObject[eventType.ToString()].ToString()));
                            break;
                        case EventType.ProfileUpdateEvent:
                            OnProfileUpdateEventHandler(JObject.Parse(jsonObject[eventType.ToString()].ToString()));
                            break;
                        case EventType.ResourceUpdate:
                            OnResourceUpdateHandler(JObject.Parse(jsonObject[eventType.ToString()].ToString()));
                            break;
                        case EventType.Unknown:
                            Log.Error(Constant.tag, "Unknown Event Type");
                            break;
                    }
                }
                Log.Info(Constant.tag, "================== OnEvent ==============  END");
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException je)
            {
                Log.Error(Constant.tag, je.StackTrace);
            }
            catch (NullReferenceException ne)
            {
                Log.Error(Constant.tag, ne.StackTrace);
            }
        }
        /// <summary>
        /// Tries the EventType names in declaration order and returns the first one present as a
        /// non-null key. If a payload held both ClientEvent and DeviceStateEvent, ClientEvent would
        /// win; with no match the result is Unknown.
        /// </summary>
        private EventType WhichType(JObject jsonObject)
        {
            try
            {
                foreach (EventType type in Enum.GetValues(typeof(EventType)))
                {
                    if (type == EventType.Unknown)
                        continue;
                    else if (!JToken.IsNull(jsonObject[type.ToString()]))
                        return type;
                }
            }
            catch (JsonException jsone)
            {
                Log.Error(Constant.tag, jsone.StackTrace);
            }

            return EventType.Unknown;
        }
        private void SendClientEvent(ClientEventArgs args)
        {
            // Copying the delegate to a local means the null check and the invocation use the same
            // handler list, even if a handler is removed in between.
            EventHandler<ClientEventArgs> temp = ClientEvent;
            if (temp == null)
            {
                // This exception can be thrown from OnClientEventHandler's finally block, and
                // OnEvent then catches and logs it.
                throw new ClientException("There is no registered handler for client event");
            }

            Log.Info(Constant.tag, "Send Client Event....type : " + args.Type);

            temp(this, args);
        }
        /// <summary>
        /// Every parsed event type is forwarded to listeners, even if rebuilding the model failed.
        /// MaxEvent means the type could not be parsed, and then nothing is sent. A "Type" that is
        /// not a ClientEventType name is treated as MaxEvent.
        /// </summary>
        public void OnClientEventHandler(JObject eventDetails)
        {
            // MaxEvent doubles as the "nothing to send" sentinel; it stays in place if reading
            // Type throws before the assignment.
            ClientEventType type = ClientEventType.MaxEvent;

            try
            {        
                Log.Error(Constant.tag, "Event type : " + eventDetails["Type"].ToString());
                // Enum.TryParse matches member names case-sensitively and also accepts numeric
                // strings, so "DeviceListChanged" parses while "devicelistchanged" falls back to
                // MaxEvent.
                type = Enum.TryParse(eventDetails["Type"].ToString(), out ClientEventType parsedType) ? parsedType : ClientEventType.MaxEvent;
                Log.Info(Constant.tag, "Event type : " + type);

                if(type == ClientEventType.ModeListChanged ||
                    type == ClientEventType.DeviceListChanged ||
                    type == ClientEventType.PlaceListChanged)
                {
                    // A change to the mode, device or place list rebuilds the model, and so does a
                    // connection change. The rebuild catches its own exceptions, so the event is
                    // still forwarded afterwards.
                    BuildNewPlaceMap();

                }else if(ClientEventType.ConnectionStatusChanged == type)
                {
                    BuildNewPlaceMap();

                }else if(ClientEventType.AccessaryListResult == type)
                {

                }else if (ClientEventType.ConnectionFailEvent == type)
                {

                }
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            finally
            {
                if (type != ClientEventType.MaxEvent)
                {
                    // Description is read only here; if it is missing, the resulting
                    // NullReferenceException leaves the finally block and is logged by OnEvent.
                    SendClientEvent(new ClientEventArgs(type, eventDetails["Description"].ToString()));
                }
                else
                {
                    Log.Info(Constant.tag, "there is no register client event callback >>>>> ");
                }
            }
        }
        /// <summary>
        /// Updates a known device's status and notifies it only when the state actually changes. An
        /// unknown device id is ignored silently. A State string that does not name a DeviceStatus
        /// member makes Enum.Parse throw ArgumentException, which is logged.
        /// </summary>
        private void OnDeviceStatusEventHandler(JObject eventDetails)
        {
            try
            {
                Device device = Instance.FindDevice(eventDetails["DeviceId"].ToString());
                if (device.IsValidObject())
                {
                    DeviceStatus status = (DeviceStatus)Enum.Parse(typeof(DeviceStatus), eventDetails["State"].ToString());
                    if (device.Status != status)
                    {
                        device.Status = status;
                        // A false result from Notify is turned into a ClientException, which the
                        // catch below logs.
                        if (!device.Notify(status))
                        {
                            throw new ClientException("There is no device to notify");
                        }
                    }
                }
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (ArgumentException ae)
            {
                Log.Error(Constant.tag, ae.StackTrace);
            }
        }
        /// <summary>
        /// Finds the device and the resource whose URI the event names, rebuilds that resource's
        /// details from the event, then notifies the device with the URI.
        /// </summary>
        private void OnPropertyUpdateEventHandler(JObject eventDetails)
        {
            try
            {
                Device device = Instance.FindDevice(eventDetails["DeviceId"].ToString());
                JObject resourceObject = JObject.Parse(eventDetails["Resource"].ToString());

                string url = resourceObject["URI"].ToString();

                Log.Info(Constant.tag, "device $" + device.Nickname + " property change , url : $" + url);
                Log.Info(Constant.tag, "resourceObject is $" + resourceObject.ToString().Replace("\n", " "));
                Resource res = device.FindResource(url, false);
                res.BuildDetailInfo(resourceObject);
                device.Notify(url);
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException je)
            {
                Log.Error(Constant.tag, je.StackTrace);
            }
        }

        /// <summary>
        /// Maps the Type string ("Device", "Mode", "Place" or "Group") to the matching lookup. Any
        /// other type leaves baseObj null, and an unknown id gives an invalid object; both cases
        /// throw ClientException.
        /// </summary>
        private Base GetBaseObject(String type, String id)
        {
            Base baseObj = null;

            if (type == "Device")
            {
                baseObj = Instance.FindDevice(id);
            }
            else if (type == "Mode")
            {
                baseObj = Instance.FindMode(id);
            }
            else if (type == "Place")
            {
                baseObj = Instance.FindPlace(id);
            }
            else if (type == "Group")
            {
                baseObj = Instance.FindGroup(id);
            }

            if (baseObj == null || !baseObj.IsValidObject())
            {
                throw new ClientException("failed to find a proper object: " + type + " & " + id);
            }
            return baseObj;
        }

        /// <summary>
        /// Applies each property that is present in the event, in the order Name, Nickname, Icon,
        /// Color. propertyChanged keeps only the last one applied: an event with both Name and Icon
        /// reports "Icon", and an event with none reports an empty string.
        /// </summary>
        private void OnProfileUpdateEventHandler(JObject eventDetails)
        {
            try
            {
                string propertyChanged = string.Empty;
                Base baseObject = GetBaseObject(eventDetails["Type"].ToString(), eventDetails["Id"].ToString());
                JObject properities = JObject.Parse(eventDetails["Properties"].ToString());

                if (!JToken.IsNull(properities["Name"]))
                {
                    baseObject.Name = properities["Name"].ToString();
                    propertyChanged = "Name";
                }
                if (!JToken.IsNull(properities["Nickname"]))
                {
                    baseObject.Nickname = properities["Nickname"].ToString();
                    propertyChanged = "Nickname";
                }
                if (!JToken.IsNull(properities["Icon"]))
                {
                    baseObject.Icon = properities["Icon"].ToString();
                    propertyChanged = "Icon";
                }
                if (!JToken.IsNull(properities["Color"]))
                {
                    string color = properities["Color"].ToString();
                    Device dev = baseObject as Device;
                    if (dev != null)
                    {
                        // Color is parsed as an invariant-culture integer, so "16711680" gives
                        // 16711680 and an empty string gives 0. A non-numeric value throws
                        // FormatException, which is logged; ProfileNotify is then skipped, but the
                        // fields set above keep their new values.
                        dev.CardColor = !string.IsNullOrEmpty(color) ? int.Parse(color, CultureInfo.InvariantCulture) : 0;
                    }
                    propertyChanged = "Color";
                }
                // Color is stored only on devices, yet it is still reported as the changed
                // property for any other object type.
                baseObject.ProfileNotify(eventDetails["Type"].ToString(), propertyChanged);
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException je)
            {
                Log.Error(Constant.tag, je.StackTrace);
            }
            catch (FormatException fe)
            {
                Log.Info(Constant.tag, fe.Message);
            }
        }
        /// <summary>
        /// An empty "Result" counts as failure, and any other value besides true or false throws
        /// FormatException, which is logged and no result is sent. Failed-device ids are looked up within the
        /// mode, and ids that do not match are dropped.
        /// </summary>
        public void OnModeExecutionResultHandler(JObject eventDetails)
        {
            try
            {
                // The mode lookup result is used without a validity check; only the failed-device
                // lookups below are filtered.
                Mode mode = Instance.FindMode(eventDetails["ModeId"].ToString());
                String result = eventDetails["Result"].ToString();
                var boolResult = (!String.IsNullOrEmpty(result)) ? bool.Parse(result) : false;

                List<IDevice> failedDevices = new List<IDevice>();
                if (!JToken.IsNull(eventDetails["FailedDevices"]))
                {
                    JArray failedDeviceObjects = JArray.Parse(eventDetails["FailedDevices"].ToString());

                    foreach (JObject objectDevice in failedDeviceObjects)
                    {
                        if (!JToken.IsNull(objectDevice["Id"]))
                        {
                            Device dev = mode.FindDevice(objectDevice["Id"].ToString());
                            if (dev.IsValidObject())
                            {
                                failedDevices.Add(dev);
                            }
                        }
                    }
                }
                mode.Notify(boolResult, failedDevices);
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException je)
            {
                Log.Error(Constant.tag, je.StackTrace);
            }
            catch (FormatException fe)
            {
                Log.Error(Constant.tag, fe.StackTrace);
            }
        }
        /// <summary>
        /// Builds a temporary Device from the event's detail info and resources, merges it into the
        /// existing device through ApplyChanges, then notifies the device with the event's State
        /// string.
        /// </summary>
        private void OnResourceUpdateHandler(JObject eventDetails)
        {
            try {
                Device device = Instance.FindDevice(eventDetails["Id"].ToString());
                if( !device.IsValidObject()) {
                    // The id of an unknown device is masked for the log by starring its last
                    // dash-separated segment; for example "ab-cd-1234" becomes "ab-cd-****".
                    string[] strArray = eventDetails["Id"].ToString().Split('-');
                    string fakeId = string.Empty;
                    for (int i = 0; i < strArray.Length - 1; ++i)
                    {
                        fakeId += strArray[i] + "-";
                    }
                    fakeId += new String('*', strArray[strArray.Length - 1].Length);
                    throw new ClientException("Unkonwn device : " + fakeId);
                }

                Device newInstance = new Device();
                newInstance.BuildDetailInfo(eventDetails, false);

                JArray resources = JArray.Parse(eventDetails["Resources"].ToString());
                foreach (JObject objectVal in resources)
                {
                    Resource resource = new Resource();
                    resource.BuildDetailInfo(objectVal);
                    newInstance.AddResource(resource);
                }
                Log.Info(Constant.tag, newInstance.SecuredId + " will be updated by ResourceUpdate Event");

                device.ApplyChanges(newInstance);                
                device.Notify(eventDetails["State"].ToString());
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException je)
            {
                Log.Error(Constant.tag, je.StackTrace);
            }
        }

        /// <summary>
        /// This event is private and is exposed only through the explicit IClient.OnClientUpdate
        /// accessors below, which log each subscribe and unsubscribe.
        /// </summary>
        private event EventHandler<ClientEventArgs> ClientEvent;
        event EventHandler<ClientEventArgs> IClient.OnClientUpdate {
            add {
                Log.Info(Constant.tag, "+IClient.OnClientUpdate");
                ClientEvent += value; }
            remove {
                Log.Info(Constant.tag, "-IClient.OnClientUpdate");
                ClientEvent -= value;
            }
        }

        /// <summary>
        /// Removes every subscriber under the lock. With no subscribers ClientEvent is null, so
        /// GetInvocationList throws NullReferenceException, which is logged as there being no
        /// handler.
        /// </summary>
        public void RemoveAllClientEventHandler() {
            try {
                lock (Sync) {
                    // The invocation list is a snapshot, so removing handlers inside the loop does
                    // not disturb the iteration.
                    var invokedMethods = ClientEvent.GetInvocationList();
                    foreach ( EventHandler<ClientEventArgs> handler in invokedMethods) {
                        ClientEvent -= handler;
                    }
                }
            }
            catch( NullReferenceException e) {
                Log.Info(Constant.tag, "No handler in ClientEvent " + e.Message);
            }
        }

        private bool CheckInitialized()
        {
            lock(Sync)
            {
                return IsInitialized;
            }
        }

        /// <summary>
        /// The member names must match the top-level JSON keys exactly, because WhichType and
        /// OnEvent look keys up by ToString(). Declaration order sets WhichType's priority, and
        /// Unknown is its fallback.
        /// </summary>
        private enum EventType
        {
            ClientEvent,
            DeviceStateEvent,
            PropertyUpdateEvent,
            ModeExecutionResult,
            ProfileUpdateEvent,
            ResourceUpdate,
            Unknown
        }
    }
}
