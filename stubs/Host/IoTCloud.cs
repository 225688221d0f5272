// Stand-in for the IoT cloud and the TV's device services behind the digital-butler library (the
// native dbf_* functions of stubs/native/stub.c that the GarvaVel client of part 089 calls): a
// server that commands other machines. What it reports comes from the JSON file that the run's
// setting iotcloud.data names:
//   { "services": { "<service>": { "endpoints": [ <endpoint>, ... ] }, ... },
//     "replies":  { "<request name>": { "props": { ... }, "notify": [ { "name": "...", "props": { ... } } ] } } }
// <service> is a plugin name of the client (smartthings, legacyir, bt, ble, wifi, sourcelist): a
// listed service's plugin loads, any other fails to. An endpoint is
//   { "type": "<device type>", "id": "...", "name": "...", "subtype": "...", "service": "...",
//     "extra": { "<key>": <string|int|bool>, ... }, "main_action": [ { <extra values> }, ... ] }
// (the client's keys: locations are type smartthings-dummy with their rooms as room_info, devices
// smartthings-device, scenes smartthings-scene, routines smartthings-routine, IR devices ir-device
// ...). A search of a service reports its endpoints (smartthings, legacyir and wifi as one list,
// the others one by one, half a second later). Every request prints (`iot: request <service> <name>
// k=v ...`) and is answered a moment later from another thread, as the library does:
// st_do_main_action moves the device to the next state of its "main_action" list and notifies
// st_device_state_updated with the device's new state; st_create_room, st_change_room_name and
// st_remove_room also change the location's room_info (printing `iot: room created|renamed|removed
// <id> <name>`) and report the service's endpoints again; any other request gets its "replies"
// entry ("$(key)" in a value stands for the request's property) with result=true unless the entry
// sets it, then the entry's notifications. Values: bool, int (int64 when large), double, string;
// objects and arrays go as JSON strings.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace StubHost
{
    public static class IoTCloud
    {
        [StructLayout(LayoutKind.Sequential)]
        struct DbfString
        {
            [MarshalAs(UnmanagedType.LPUTF8Str)] public string Str;
            public uint Size;
            public DbfString(string s) { Str = s ?? ""; Size = (uint)Encoding.UTF8.GetByteCount(Str); }
        }

        [StructLayout(LayoutKind.Sequential)]
        struct DbfCString { public IntPtr Ptr; public uint Size; }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int CallHandler(IntPtr call, IntPtr service, IntPtr arg, IntPtr transaction);

        const string Lib = "libtizenstub.so";
        [DllImport(Lib)] static extern void stub_set_dbf_handler(CallHandler handler);
        [DllImport(Lib)] static extern void stub_dbf_plugin_loaded(string name, int result);
        [DllImport(Lib)] static extern void stub_dbf_discovered(string service, int result, IntPtr endpointOrList);
        [DllImport(Lib)] static extern void stub_dbf_notify(string service, IntPtr propertyList, IntPtr transaction);
        [DllImport(Lib)] static extern void stub_dbf_reply(IntPtr transaction, IntPtr propertyList, int error);
        [DllImport(Lib)] static extern IntPtr dbf_endpoint_create();
        [DllImport(Lib)] static extern void dbf_endpoint_set_device_name(IntPtr e, DbfString v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_device_type(IntPtr e, DbfString v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_sub_device_type(IntPtr e, DbfString v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_device_id(IntPtr e, DbfString v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_service_name(IntPtr e, DbfString v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_extra_data(IntPtr e, DbfString k, DbfString v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_extra_data_int(IntPtr e, DbfString k, int v);
        [DllImport(Lib)] static extern void dbf_endpoint_set_extra_data_bool(IntPtr e, DbfString k, int v);
        [DllImport(Lib)] static extern int dbf_endpoint_destroy(IntPtr e);
        [DllImport(Lib)] static extern IntPtr dbf_endpoint_list_create();
        [DllImport(Lib)] static extern int dbf_endpoint_list_push_endpoint(IntPtr l, IntPtr e, int error);
        [DllImport(Lib)] static extern void dbf_endpoint_list_destroy(IntPtr l);
        [DllImport(Lib)] static extern IntPtr dbf_property_list_create();
        [DllImport(Lib)] static extern int dbf_property_list_set_name(IntPtr l, DbfString name);
        [DllImport(Lib)] static extern IntPtr dbf_property_list_get_name(IntPtr l);
        [DllImport(Lib)] static extern int dbf_property_list_push_property(IntPtr l, IntPtr p, int error);
        [DllImport(Lib)] static extern IntPtr dbf_property_list_get_first(IntPtr l);
        [DllImport(Lib)] static extern IntPtr dbf_property_list_get_next(IntPtr l, IntPtr p);
        [DllImport(Lib)] static extern void dbf_property_list_destroy(IntPtr l);
        [DllImport(Lib)] static extern IntPtr dbf_property_create_bool(DbfString name, int v);
        [DllImport(Lib)] static extern IntPtr dbf_property_create_int(DbfString name, int v);
        [DllImport(Lib)] static extern IntPtr dbf_property_create_int64(DbfString name, long v);
        [DllImport(Lib)] static extern IntPtr dbf_property_create_double(DbfString name, double v);
        [DllImport(Lib)] static extern IntPtr dbf_property_create_string(DbfString name, DbfString v);
        [DllImport(Lib)] static extern IntPtr dbf_property_get_name(IntPtr p);
        [DllImport(Lib)] static extern int dbf_property_get_type(IntPtr p);
        [DllImport(Lib)] static extern int dbf_property_get_bool(IntPtr p, out int v);
        [DllImport(Lib)] static extern int dbf_property_get_int64(IntPtr p, out long v);
        [DllImport(Lib)] static extern int dbf_property_get_double(IntPtr p, out double v);
        [DllImport(Lib)] static extern DbfCString dbf_property_get_string(IntPtr p);

        const int Loaded = 0, LoadingFailed = 1, Discovered = 0, NotDiscovered = 1;
        static readonly string[] ListServices = { "smartthings", "legacyir", "wifi" };

        static CallHandler handler;
        static JsonObject data;
        static readonly object dataLock = new object();
        static readonly BlockingCollection<(DateTime due, Action action)> queue = new BlockingCollection<(DateTime, Action)>();

        /// <summary>Answers the native library's service calls from now on.</summary>
        public static void Attach()
        {
            if (handler != null)
            {
                return;
            }
            handler = Handle;
            stub_set_dbf_handler(handler);
            var worker = new Thread(() =>
            {
                foreach (var (due, action) in queue.GetConsumingEnumerable())
                {
                    var wait = due - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero)
                    {
                        Thread.Sleep(wait);
                    }
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("E/IOTCLOUD: " + e);
                    }
                }
            }) { IsBackground = true, Name = "iotcloud" };
            worker.Start();
        }

        static JsonObject Data
        {
            get
            {
                lock (dataLock)
                {
                    if (data == null)
                    {
                        string file = Host.Setting("iotcloud.data");
                        data = file != null && File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject : null;
                        data ??= new JsonObject();
                    }
                    return data;
                }
            }
        }

        static JsonArray Endpoints(string service) => Data["services"]?[service]?["endpoints"] as JsonArray ?? new JsonArray();

        static void Later(Action action) => queue.Add((DateTime.UtcNow.AddMilliseconds(50), action));

        /// <summary>Runs the action on the worker after a delay, without holding up the answers queued meanwhile.</summary>
        static void After(int ms, Action action) => System.Threading.Tasks.Task.Delay(ms).ContinueWith(_ => queue.Add((DateTime.UtcNow, action)));

        static readonly List<Action> afterReport = new List<Action>();
        static bool smartThingsReported;

        /// <summary>Runs the action a second after the SmartThings service has reported its endpoints (or 3 s on).</summary>
        static void AfterSmartThingsReport(Action action)
        {
            lock (afterReport)
            {
                if (!smartThingsReported)
                {
                    afterReport.Add(action);
                    After(3000, RunAfterReport);
                    return;
                }
            }
            Later(action);
        }

        static void RunAfterReport()
        {
            List<Action> actions;
            lock (afterReport)
            {
                smartThingsReported = true;
                actions = new List<Action>(afterReport);
                afterReport.Clear();
            }
            // A second on: the client has taken the SmartThings data in by then.
            foreach (var action in actions)
            {
                After(1000, action);
            }
        }

        static int Handle(IntPtr callPtr, IntPtr servicePtr, IntPtr arg, IntPtr transaction)
        {
            string call = Marshal.PtrToStringUTF8(callPtr) ?? "";
            string service = Marshal.PtrToStringUTF8(servicePtr) ?? "";
            try
            {
                switch (call)
                {
                    case "plugin_load":
                        bool known = Data["services"]?[service] != null;
                        Action loaded = () => stub_dbf_plugin_loaded(service, known ? Loaded : LoadingFailed);
                        // The source list service comes up after the SmartThings service has
                        // reported its devices (the apps start reading their data then).
                        if (service == "sourcelist" && Data["services"]?["smartthings"] != null)
                        {
                            AfterSmartThingsReport(loaded);
                            return 0;
                        }
                        Later(loaded);
                        return 0;
                    case "active_search_all":
                    case "active_search":
                    case "passive_search":
                        Host.Print("iot", "search " + service);
                        // Devices found one by one (Bluetooth, BLE) come after the listed ones.
                        if (ListServices.Contains(service))
                        {
                            Later(() => Report(service));
                        }
                        else
                        {
                            After(500, () => Report(service));
                        }
                        return 0;
                    case "add_device":
                        Host.Print("iot", "add device " + service);
                        return 0;
                    case "request":
                        var (name, props) = Read(arg);
                        Host.Print("iot", "request " + service + " " + name + Text(props));
                        Later(() => Answer(service, name, props, transaction));
                        return 0;
                    default:
                        return 0;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("E/IOTCLOUD: " + e);
                return -1;
            }
        }

        static string Text(Dictionary<string, JsonNode> props)
        {
            var sb = new StringBuilder();
            foreach (var p in props)
            {
                sb.Append(' ').Append(p.Key).Append('=').Append(p.Value is JsonValue v && v.TryGetValue(out string s) ? s : p.Value?.ToJsonString());
            }
            return sb.ToString();
        }

        /// <summary>Reports a service's endpoints to its search callback.</summary>
        static void Report(string service)
        {
            JsonArray endpoints;
            lock (dataLock)
            {
                endpoints = JsonNode.Parse(Endpoints(service).ToJsonString()) as JsonArray;
            }
            if (ListServices.Contains(service))
            {
                IntPtr list = dbf_endpoint_list_create();
                foreach (var e in endpoints)
                {
                    dbf_endpoint_list_push_endpoint(list, MakeEndpoint(e as JsonObject, service), 0);
                }
                stub_dbf_discovered(service, endpoints.Count > 0 ? Discovered : NotDiscovered, list);
                dbf_endpoint_list_destroy(list);
                if (service == "smartthings")
                {
                    RunAfterReport();
                }
                return;
            }
            foreach (var e in endpoints)
            {
                IntPtr endpoint = MakeEndpoint(e as JsonObject, service);
                stub_dbf_discovered(service, Discovered, endpoint);
                dbf_endpoint_destroy(endpoint);
            }
        }

        static IntPtr MakeEndpoint(JsonObject e, string service)
        {
            IntPtr ep = dbf_endpoint_create();
            dbf_endpoint_set_device_type(ep, new DbfString((string)e?["type"]));
            dbf_endpoint_set_device_id(ep, new DbfString((string)e?["id"]));
            dbf_endpoint_set_device_name(ep, new DbfString((string)e?["name"]));
            dbf_endpoint_set_sub_device_type(ep, new DbfString((string)e?["subtype"]));
            dbf_endpoint_set_service_name(ep, new DbfString((string)e?["service"] ?? service));
            if (e?["extra"] is JsonObject extra)
            {
                foreach (var x in extra)
                {
                    var key = new DbfString(x.Key);
                    if (x.Value is JsonValue v && v.TryGetValue(out bool b))
                    {
                        dbf_endpoint_set_extra_data_bool(ep, key, b ? 1 : 0);
                    }
                    else if (x.Value is JsonValue n && n.TryGetValue(out int i))
                    {
                        dbf_endpoint_set_extra_data_int(ep, key, i);
                    }
                    else
                    {
                        dbf_endpoint_set_extra_data(ep, key, new DbfString(StringOf(x.Value)));
                    }
                }
            }
            return ep;
        }

        static string StringOf(JsonNode node) => node is JsonValue v && v.TryGetValue(out string s) ? s : node?.ToJsonString() ?? "";

        /// <summary>A request's name and properties.</summary>
        static (string, Dictionary<string, JsonNode>) Read(IntPtr list)
        {
            string name = Marshal.PtrToStringUTF8(dbf_property_list_get_name(list)) ?? "";
            var props = new Dictionary<string, JsonNode>();
            for (IntPtr p = dbf_property_list_get_first(list); p != IntPtr.Zero; p = dbf_property_list_get_next(list, p))
            {
                string key = Marshal.PtrToStringUTF8(dbf_property_get_name(p)) ?? "";
                switch (dbf_property_get_type(p))
                {
                    case 0:
                        dbf_property_get_bool(p, out int b);
                        props[key] = JsonValue.Create(b != 0);
                        break;
                    case 1:
                    case 2:
                        dbf_property_get_int64(p, out long l);
                        props[key] = JsonValue.Create(l);
                        break;
                    case 6:
                        dbf_property_get_double(p, out double d);
                        props[key] = JsonValue.Create(d);
                        break;
                    default:
                        props[key] = JsonValue.Create(Marshal.PtrToStringUTF8(dbf_property_get_string(p).Ptr) ?? "");
                        break;
                }
            }
            return (name, props);
        }

        static IntPtr MakeList(string name, IEnumerable<KeyValuePair<string, JsonNode>> props, Dictionary<string, JsonNode> request)
        {
            IntPtr list = dbf_property_list_create();
            dbf_property_list_set_name(list, new DbfString(name));
            foreach (var p in props)
            {
                var key = new DbfString(p.Key);
                IntPtr prop;
                if (p.Value is JsonValue v && v.TryGetValue(out bool b))
                {
                    prop = dbf_property_create_bool(key, b ? 1 : 0);
                }
                else if (p.Value is JsonValue i && i.TryGetValue(out int n))
                {
                    prop = dbf_property_create_int(key, n);
                }
                else if (p.Value is JsonValue l && l.TryGetValue(out long big))
                {
                    prop = dbf_property_create_int64(key, big);
                }
                else if (p.Value is JsonValue f && f.TryGetValue(out double d))
                {
                    prop = dbf_property_create_double(key, d);
                }
                else
                {
                    prop = dbf_property_create_string(key, new DbfString(Fill(StringOf(p.Value), request)));
                }
                dbf_property_list_push_property(list, prop, 0);
            }
            return list;
        }

        /// <summary>"$(key)" stands for the request's property of that key.</summary>
        static string Fill(string text, Dictionary<string, JsonNode> request)
        {
            foreach (var r in request)
            {
                text = text.Replace("$(" + r.Key + ")", StringOf(r.Value));
            }
            return text;
        }

        static void Answer(string service, string name, Dictionary<string, JsonNode> request, IntPtr transaction)
        {
            var reply = new List<KeyValuePair<string, JsonNode>>();
            var notifications = new List<(string, List<KeyValuePair<string, JsonNode>>)>();
            bool roomsEdited = false;
            lock (dataLock)
            {
                if (name == "st_create_room" || name == "st_change_room_name" || name == "st_remove_room")
                {
                    roomsEdited = EditRoom(service, name, request);
                }
                if (name == "st_do_main_action")
                {
                    MainAction(service, request, notifications);
                }
                else if (Data["replies"]?[name] is JsonObject entry)
                {
                    if (entry["props"] is JsonObject props)
                    {
                        reply.AddRange(props.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value?.DeepClone())));
                    }
                    foreach (var n in entry["notify"] as JsonArray ?? new JsonArray())
                    {
                        var np = (n?["props"] as JsonObject)?.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value?.DeepClone())).ToList();
                        notifications.Add(((string)n?["name"] ?? "", np ?? new List<KeyValuePair<string, JsonNode>>()));
                    }
                }
            }
            if (!reply.Any(p => p.Key == "result"))
            {
                reply.Insert(0, new KeyValuePair<string, JsonNode>("result", JsonValue.Create(true)));
            }
            IntPtr list = MakeList(name, reply, request);
            stub_dbf_reply(transaction, list, 0);
            dbf_property_list_destroy(list);
            foreach (var (nname, nprops) in notifications)
            {
                IntPtr n = MakeList(nname, nprops, request);
                stub_dbf_notify(service, n, IntPtr.Zero);
                dbf_property_list_destroy(n);
            }
            if (roomsEdited)
            {
                Later(() => Report(service));
            }
        }

        static int createdRooms;

        /// <summary>A room created, renamed or removed changes its location's room_info; the service then reports its endpoints again.</summary>
        static bool EditRoom(string service, string name, Dictionary<string, JsonNode> request)
        {
            string Arg(string key) => request.TryGetValue(key, out var v) ? StringOf(v) : "";
            var location = Endpoints(service).OfType<JsonObject>().FirstOrDefault(e => (string)e["type"] == "smartthings-dummy" && (string)e["id"] == Arg("location_id"));
            if (location?["extra"] is not JsonObject extra)
            {
                return false;
            }
            var rooms = extra["room_info"] as JsonArray ?? new JsonArray();
            extra["room_info"] = rooms;
            var room = rooms.OfType<JsonObject>().FirstOrDefault(r => (string)r["room_id"] == Arg("room_id"));
            if (name == "st_create_room")
            {
                room = new JsonObject { ["room_id"] = "room-created-" + ++createdRooms, ["room_name"] = Arg("room_name") };
                rooms.Add(room);
            }
            else if (room == null)
            {
                return false;
            }
            else if (name == "st_change_room_name")
            {
                room["room_name"] = Arg("room_name");
            }
            else
            {
                rooms.Remove(room);
            }
            extra["room_count"] = rooms.Count;
            Host.Print("iot", "room " + (name == "st_create_room" ? "created" : name == "st_remove_room" ? "removed" : "renamed") + " " + (string)room["room_id"] + " " + (string)room["room_name"]);
            return true;
        }

        /// <summary>The device moves to the next state of its main_action list; its new state is notified.</summary>
        static void MainAction(string service, Dictionary<string, JsonNode> request, List<(string, List<KeyValuePair<string, JsonNode>>)> notifications)
        {
            string id = request.TryGetValue("device_id", out var d) ? StringOf(d) : "";
            var device = Endpoints(service).OfType<JsonObject>().FirstOrDefault(e => (string)e["id"] == id);
            if (device == null || device["main_action"] is not JsonArray states || states.Count == 0)
            {
                return;
            }
            var extra = device["extra"] as JsonObject ?? new JsonObject();
            device["extra"] = extra;
            int next = ((int?)device["main_action_index"] ?? 0) + 1;
            device["main_action_index"] = next;
            foreach (var s in states[next % states.Count] as JsonObject ?? new JsonObject())
            {
                extra[s.Key] = s.Value?.DeepClone();
            }
            Host.Print("iot", "device " + id + " " + StringOf(extra["state_text"]));
            var props = new List<KeyValuePair<string, JsonNode>> { new KeyValuePair<string, JsonNode>("device_id", JsonValue.Create(id)) };
            if (device["subtype"] != null)
            {
                props.Add(new KeyValuePair<string, JsonNode>("subdevice_type", device["subtype"].DeepClone()));
            }
            props.AddRange(extra.Select(x => new KeyValuePair<string, JsonNode>(x.Key, x.Value?.DeepClone())));
            notifications.Add(("st_device_state_updated", props));
        }
    }
}
