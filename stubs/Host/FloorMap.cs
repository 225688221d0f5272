// Stand-in for the floor map builder (libst-floormap-core) and the app data channel
// (libapp-data-channel) of the IoT dashboard: the native functions of stubs/native/stub.c hand
// their arguments here (the IoT camera player's go on to IoTMedia.cs).
//
// The map builder keeps each location's map: its rooms, laid out as 600x400 rectangles three to a
// row (plane and walls are the rectangle's corners, the label at its centre), and its devices,
// placed in a grid inside their room (a device of no known room at the location's unassigned spot,
// right of the rooms). It reads and writes the JSON it exchanges with the phone:
//   phone -> TV: { "type": "load"|"save"|"create"|"rename"|"delete"|"exit"|"launch" (or the
//                  library's number: 12, 13, 9, 10, 11, 14, 8), "version": 2, "mobileDeviceId": "...",
//                  "locationId": "...", "roomId": "...", "roomName": "...", "targetRoomId": "...",
//                  "rooms": [ <room> ], "devices": [ <device> ] }
//   TV -> phone: { "type": <the library's number of the answer>, "version", "mobileDeviceId",
//                  "locationId", "locationName", "error", "msg", "roomId", "roomName",
//                  "locations": [ { "locationId", "locationName" } ], "rooms": [ <room> ], "devices": [ <device> ] }
//   <room>: { "roomId", "roomName", "centroid": [x, y], "plane": [[x, y], ...], "wall": [[x, y], ...] }
//   <device>: { "deviceId", "deviceName", "roomId", "type", "position": [x, y, z], "size": [x, y, z],
//               "placed": 1, "visible": 1 }
// The app data channel: datachannel_send prints `appdata: send <app> <json>`; the launcher command
// `event appdata.receive [app=<app>] data=<json>` (or file=<path of a JSON file>) hands a phone
// message to the app that registered for it (default: the first one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;

namespace StubHost
{
    /// <summary>
    /// Native calls reach Handle through the callback that Attach registers once. Handle copies the
    /// n argument pointers into an array and, under one lock it shares with OnHostEvent, sends
    /// iot_player_tv_ names to IoTMedia and every other name to Call; it logs any exception and
    /// returns Logic. Call keeps one Map per location id in maps, rebuilds or edits it, then runs
    /// Lay, which renumbers rooms and devices, fills zero style fields with defaults, and gives
    /// shapeless rooms and unplaced devices their grid spots. Results go back through out pointers:
    /// strings, device and room arrays, and polygon point and size arrays are copied into
    /// AllocHGlobal blocks whose addresses are written to the caller's pointers, and
    /// freeAllocatedData frees one such block. Registered data channels are kept by app id, and an
    /// appdata.receive host event calls the stored native function pointer with the app, the
    /// message and the stored user data.
    /// </summary>
    public static unsafe class FloorMap
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct Device
        {
            public int id, visible, placed, positionX, positionY, positionZ, sizeX, sizeY, sizeZ;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string deviceId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string deviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string roomId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string type;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string alterIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string attribute;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string locationId;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct Room
        {
            public int id, border, visible, wallHeight, wallThickness;
            public float planeAlpha, wallAlpha;
            public int centroidX, centroidY, labelSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string roomId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string roomName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string planeTexture;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string planeRGB;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string wallTexture;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string wallRGB;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string locationId;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct LocationData
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string locationId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string locationName;
        }

        class MapRoom
        {
            public Room Data;
            public List<(int X, int Y)> Plane = new List<(int, int)>();
            public List<(int X, int Y)> Wall = new List<(int, int)>();
        }

        class Map
        {
            public readonly List<MapRoom> Rooms = new List<MapRoom>();
            public readonly List<Device> Devices = new List<Device>();
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int Handler(IntPtr fn, IntPtr args, int n);

        [DllImport("libtizenstub.so")] static extern void stub_set_fm_handler(Handler handler);

        const int Success = 0, NotFoundRoom = 3, Logic = 4;
        const int RoomWidth = 600, RoomHeight = 400, Cell = 120, PerRow = 3;

        static Handler handler;
        static readonly object gate = new object();
        static readonly Dictionary<string, Map> maps = new Dictionary<string, Map>();
        static readonly Dictionary<string, (IntPtr Received, IntPtr UserData)> channels = new Dictionary<string, (IntPtr, IntPtr)>();
        static readonly Dictionary<string, int> requestTypes = new Dictionary<string, int>
        {
            ["launch"] = 8, ["create"] = 9, ["rename"] = 10, ["delete"] = 11, ["load"] = 12, ["save"] = 13, ["exit"] = 14,
        };

        /// <summary>Answers the native map builder and data channel from now on.</summary>
        public static void Attach()
        {
            if (handler != null)
            {
                return;
            }
            handler = Handle;
            stub_set_fm_handler(handler);
            Host.EventHandler -= OnHostEvent;
            Host.EventHandler += OnHostEvent;
        }

        static int Handle(IntPtr fnPtr, IntPtr argsPtr, int n)
        {
            string fn = Marshal.PtrToStringUTF8(fnPtr) ?? "";
            var a = new IntPtr[n];
            for (int i = 0; i < n; i++)
            {
                a[i] = Marshal.ReadIntPtr(argsPtr, i * IntPtr.Size);
            }
            try
            {
                lock (gate)
                {
                    return fn.StartsWith("iot_player_tv_") ? IoTMedia.Call(fn, a) : Call(fn, a);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("E/FLOORMAP: " + fn + ": " + e);
                return Logic;
            }
        }

        static string S(IntPtr p) => p == IntPtr.Zero ? "" : Marshal.PtrToStringUTF8(p) ?? "";
        static int I(IntPtr p) => (int)(long)p;
        static void SetInt(IntPtr p, int v)
        {
            if (p != IntPtr.Zero)
            {
                Marshal.WriteInt32(p, v);
            }
        }

        static Map MapOf(string loc)
        {
            if (!maps.TryGetValue(loc ?? "", out var map))
            {
                maps[loc ?? ""] = map = new Map();
            }
            return map;
        }

        static int Call(string fn, IntPtr[] a)
        {
            switch (fn)
            {
                case "initialize":
                case "parseJsonForLaunchReq":
                    return Success;
                case "finalize":
                    maps.Clear();
                    return Success;
                case "isInitialized":
                    return maps.ContainsKey(S(a[0])) ? 1 : 0;
                case "clearMapByLocationId":
                    maps.Remove(S(a[0]));
                    return Success;
                case "freeAllocatedData":
                    if (a[0] != IntPtr.Zero && Marshal.ReadIntPtr(a[0]) != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(Marshal.ReadIntPtr(a[0]));
                        Marshal.WriteIntPtr(a[0], IntPtr.Zero);
                    }
                    return Success;
                case "refreshMap":
                    {
                        var map = new Map();
                        map.Devices.AddRange(ReadArray<Device>(a[1], I(a[2])));
                        var rooms = ReadArray<Room>(a[3], I(a[4]));
                        var planes = ReadPolygons(a[5], a[6], rooms.Count);
                        var walls = ReadPolygons(a[8], a[9], rooms.Count);
                        for (int i = 0; i < rooms.Count; i++)
                        {
                            map.Rooms.Add(new MapRoom { Data = rooms[i], Plane = planes[i], Wall = walls[i] });
                        }
                        maps[S(a[0])] = map;
                        Lay(S(a[0]), map);
                        return Success;
                    }
                case "getUnassignedPosition":
                    {
                        var (x, y) = Unassigned(MapOf(S(a[0])));
                        SetInt(a[1], x);
                        SetInt(a[2], y);
                        return Success;
                    }
                case "getRoomCentroid":
                    {
                        var room = MapOf(S(a[0])).Rooms.FirstOrDefault(r => r.Data.roomId == S(a[1]));
                        if (room == null)
                        {
                            return NotFoundRoom;
                        }
                        SetInt(a[2], room.Data.centroidX);
                        SetInt(a[3], room.Data.centroidY);
                        SetInt(a[4], room.Data.labelSize);
                        return Success;
                    }
                case "createDefaultMap":
                    {
                        var map = MapOf(S(a[0]));
                        Lay(S(a[0]), map);
                        WriteDevices(a[1], a[2], map.Devices);
                        WriteRooms(map.Rooms, a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10]);
                        return Success;
                    }
                case "addNewDevice":
                    {
                        string loc = S(a[0]);
                        var map = MapOf(loc);
                        var size = a[5] == IntPtr.Zero ? (1, 1, 1) : (Marshal.ReadInt32(a[5]), Marshal.ReadInt32(a[5], 4), Marshal.ReadInt32(a[5], 8));
                        map.Devices.RemoveAll(d => d.deviceId == S(a[1]));
                        map.Devices.Add(new Device
                        {
                            id = map.Devices.Count, visible = 1, deviceId = S(a[1]), deviceName = S(a[2]), roomId = S(a[3]), type = S(a[4]),
                            sizeX = size.Item1, sizeY = size.Item2, sizeZ = size.Item3, locationId = loc, alterIcon = "", attribute = "",
                        });
                        Lay(loc, map);
                        WriteDevices(a[6], a[7], map.Devices.Where(d => d.deviceId == S(a[1])).ToList());
                        return Success;
                    }
                case "updateDeviceForMove":
                    {
                        string loc = S(a[0]);
                        foreach (var m in maps.Values)
                        {
                            m.Devices.RemoveAll(d => d.deviceId == S(a[1]));
                        }
                        var map = MapOf(loc);
                        var device = new Device
                        {
                            id = map.Devices.Count, visible = 1, deviceId = S(a[1]), deviceName = S(a[2]), roomId = S(a[3]), type = S(a[4]),
                            locationId = loc, alterIcon = "", attribute = "", sizeX = 1, sizeY = 1, sizeZ = 1,
                        };
                        if (a[6] != IntPtr.Zero)
                        {
                            device.positionX = Marshal.ReadInt32(a[6]);
                            device.positionY = Marshal.ReadInt32(a[6], 4);
                            device.placed = 1;
                        }
                        map.Devices.Add(device);
                        Lay(loc, map);
                        WriteDevices(a[7], a[8], map.Devices.Where(d => d.deviceId == S(a[1])).ToList());
                        return Success;
                    }
                case "removeDevice":
                    {
                        var changed = new List<Device>();
                        foreach (var m in maps.Values)
                        {
                            m.Devices.RemoveAll(d => d.deviceId == S(a[0]));
                        }
                        WriteDevices(a[1], a[2], changed);
                        return Success;
                    }
                case "addNewRoom":
                    {
                        string loc = S(a[0]);
                        var map = MapOf(loc);
                        var room = map.Rooms.FirstOrDefault(r => r.Data.roomId == S(a[1]));
                        if (room == null)
                        {
                            room = new MapRoom { Data = new Room { roomId = S(a[1]), locationId = loc } };
                            map.Rooms.Add(room);
                        }
                        room.Data.roomName = S(a[2]);
                        Lay(loc, map);
                        WriteRooms(new List<MapRoom> { room }, a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10]);
                        return Success;
                    }
                case "removeRoom":
                    {
                        var moved = new List<Device>();
                        foreach (var (loc, map) in maps.ToList())
                        {
                            if (map.Rooms.RemoveAll(r => r.Data.roomId == S(a[0])) == 0)
                            {
                                continue;
                            }
                            for (int i = 0; i < map.Devices.Count; i++)
                            {
                                if (map.Devices[i].roomId == S(a[0]))
                                {
                                    var d = map.Devices[i];
                                    d.roomId = S(a[1]);
                                    d.placed = 0;
                                    map.Devices[i] = d;
                                }
                            }
                            Lay(loc, map);
                            moved.AddRange(map.Devices.Where(d => d.roomId == S(a[1])));
                        }
                        WriteDevices(a[2], a[3], moved);
                        return Success;
                    }
                case "parseJsonForCommunicationType":
                    {
                        var json = Parse(S(a[0]));
                        if (json == null)
                        {
                            return Logic;
                        }
                        var type = json["type"];
                        int code = type is JsonValue v && v.TryGetValue(out int number) ? number
                            : requestTypes.TryGetValue(((string)type ?? "").ToLowerInvariant(), out int named) ? named : 0;
                        SetInt(a[1], code);
                        return Success;
                    }
                case "parseJsonForLoadMapReq":
                case "parseJsonForExitMapReq":
                    return ParseRequest(a, "mobileDeviceId", "locationId");
                case "parseJsonForCreateRoomReq":
                    return ParseRequest(a, "mobileDeviceId", "roomName", "locationId");
                case "parseJsonForRenameRoomReq":
                    return ParseRequest(a, "mobileDeviceId", "roomId", "roomName", "locationId");
                case "parseJsonForDeleteRoomReq":
                    return ParseRequest(a, "mobileDeviceId", "roomId", "targetRoomId", "locationId");
                case "parseJsonForSaveMapReq":
                    {
                        var json = Parse(S(a[0]));
                        if (json == null)
                        {
                            return Logic;
                        }
                        SetInt(a[1], (int?)json["version"] ?? 0);
                        WriteString(a[2], a[3], (string)json["mobileDeviceId"]);
                        string loc = (string)json["locationId"] ?? "";
                        WriteString(a[14], a[15], loc);
                        WriteDevices(a[4], a[5], DevicesOf(json["devices"] as JsonArray, loc));
                        WriteRooms(RoomsOf(json["rooms"] as JsonArray, loc), a[6], a[7], a[8], a[9], a[10], a[11], a[12], a[13]);
                        return Success;
                    }
                case "parseJsonForMapDataRes":
                    {
                        var json = Parse(S(a[0]));
                        if (json == null)
                        {
                            return Logic;
                        }
                        string loc = (string)json["locationId"] ?? "";
                        WriteDevices(a[1], a[2], DevicesOf(json["devices"] as JsonArray, loc));
                        WriteRooms(RoomsOf(json["rooms"] as JsonArray, loc), a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10]);
                        return Success;
                    }
                case "generateJsonForNotifyLocationListReq":
                    {
                        var locations = new JsonArray();
                        foreach (var l in ReadArray<LocationData>(a[1], I(a[2])))
                        {
                            locations.Add(new JsonObject { ["locationId"] = l.locationId, ["locationName"] = l.locationName });
                        }
                        return WriteJson(a[3], a[4], new JsonObject { ["type"] = 1, ["version"] = I(a[0]), ["locations"] = locations });
                    }
                case "generateJsonForCreateRoomRes":
                    return WriteJson(a[6], a[7], Answer(3, a, roomId: S(a[5])));
                case "generateJsonForRenameRoomRes":
                    {
                        var o = Answer(4, a, roomId: S(a[5]));
                        o["roomName"] = S(a[6]);
                        return WriteJson(a[7], a[8], o);
                    }
                case "generateJsonForDeleteRoomRes":
                    return WriteJson(a[6], a[7], Answer(5, a, roomId: S(a[5])));
                case "generateJsonForLoadMapRes":
                case "generateJsonForSaveMapRes":
                    {
                        var o = new JsonObject
                        {
                            ["type"] = fn == "generateJsonForLoadMapRes" ? 6 : 7, ["version"] = I(a[0]), ["mobileDeviceId"] = S(a[1]),
                            ["locationId"] = S(a[2]), ["locationName"] = S(a[3]), ["error"] = S(a[4]), ["msg"] = S(a[5]),
                        };
                        AddMap(o, a, 6);
                        return WriteJson(a[16], a[17], o);
                    }
                case "generateJsonForMapDataRes":
                    {
                        var o = new JsonObject { ["type"] = 7 };
                        AddMap(o, a, 0);
                        return WriteJson(a[10], a[11], o);
                    }
                case "datachannel_register_app":
                    channels[S(a[0])] = (a[1], a[3]);
                    Host.Print("appdata", "register " + S(a[0]));
                    return Success;
                case "datachannel_unregister_app":
                    channels.Remove(S(a[0]));
                    return Success;
                case "datachannel_get_cloud_connection":
                    if (a[0] != IntPtr.Zero)
                    {
                        Marshal.WriteByte(a[0], 1);
                    }
                    return Success;
                case "datachannel_send":
                    Host.Print("appdata", "send " + S(a[0]) + " " + S(a[1]));
                    return Success;
                default:
                    return Logic;
            }
        }

        static JsonObject Answer(int type, IntPtr[] a, string roomId)
            => new JsonObject
            {
                ["type"] = type, ["version"] = I(a[0]), ["mobileDeviceId"] = S(a[1]), ["locationId"] = S(a[2]),
                ["error"] = S(a[3]), ["msg"] = S(a[4]), ["roomId"] = roomId,
            };

        /// <summary>Rooms and devices given as arrays (devices, count, rooms, count, planes, sizes, total, walls, sizes, total) from a[at].</summary>
        static void AddMap(JsonObject o, IntPtr[] a, int at)
        {
            var devices = ReadArray<Device>(a[at], I(a[at + 1]));
            var rooms = ReadArray<Room>(a[at + 2], I(a[at + 3]));
            var planes = ReadPolygons(a[at + 4], a[at + 5], rooms.Count);
            var walls = ReadPolygons(a[at + 7], a[at + 8], rooms.Count);
            var roomArray = new JsonArray();
            for (int i = 0; i < rooms.Count; i++)
            {
                roomArray.Add(RoomJson(new MapRoom { Data = rooms[i], Plane = planes[i], Wall = walls[i] }));
            }
            var deviceArray = new JsonArray();
            foreach (var d in devices)
            {
                deviceArray.Add(new JsonObject
                {
                    ["deviceId"] = d.deviceId, ["deviceName"] = d.deviceName, ["roomId"] = d.roomId, ["type"] = d.type,
                    ["position"] = new JsonArray(d.positionX, d.positionY, d.positionZ), ["size"] = new JsonArray(d.sizeX, d.sizeY, d.sizeZ),
                    ["placed"] = d.placed, ["visible"] = d.visible,
                });
            }
            o["rooms"] = roomArray;
            o["devices"] = deviceArray;
        }

        static JsonObject RoomJson(MapRoom r)
        {
            JsonArray Points(List<(int X, int Y)> points) => new JsonArray(points.Select(p => (JsonNode)new JsonArray(p.X, p.Y)).ToArray());
            return new JsonObject
            {
                ["roomId"] = r.Data.roomId, ["roomName"] = r.Data.roomName, ["centroid"] = new JsonArray(r.Data.centroidX, r.Data.centroidY),
                ["plane"] = Points(r.Plane), ["wall"] = Points(r.Wall),
            };
        }

        static JsonObject Parse(string text)
        {
            try
            {
                return JsonNode.Parse(text) as JsonObject;
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        /// <summary>A request: its version, then the named texts into the (pointer, length) pairs that follow.</summary>
        static int ParseRequest(IntPtr[] a, params string[] names)
        {
            var json = Parse(S(a[0]));
            if (json == null)
            {
                return Logic;
            }
            SetInt(a[1], (int?)json["version"] ?? 0);
            for (int i = 0; i < names.Length; i++)
            {
                WriteString(a[2 + 2 * i], a[3 + 2 * i], (string)json[names[i]] ?? "");
            }
            return Success;
        }

        static void WriteString(IntPtr outPtr, IntPtr lenPtr, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            IntPtr mem = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, mem, bytes.Length);
            Marshal.WriteByte(mem, bytes.Length, 0);
            if (outPtr != IntPtr.Zero)
            {
                Marshal.WriteIntPtr(outPtr, mem);
            }
            SetInt(lenPtr, bytes.Length);
        }

        static int WriteJson(IntPtr outPtr, IntPtr lenPtr, JsonObject json)
        {
            WriteString(outPtr, lenPtr, json.ToJsonString());
            return Success;
        }

        static List<T> ReadArray<T>(IntPtr p, int n) where T : struct
        {
            var list = new List<T>();
            int size = Marshal.SizeOf<T>();
            for (int i = 0; p != IntPtr.Zero && i < n; i++)
            {
                list.Add(Marshal.PtrToStructure<T>(p + i * size));
            }
            return list;
        }

        /// <summary>Per room, its points: the flat point array split by the per-room counts.</summary>
        static List<List<(int, int)>> ReadPolygons(IntPtr points, IntPtr sizes, int rooms)
        {
            var result = new List<List<(int, int)>>();
            int at = 0;
            for (int i = 0; i < rooms; i++)
            {
                int count = sizes == IntPtr.Zero ? 0 : Marshal.ReadInt32(sizes, i * 4);
                var polygon = new List<(int, int)>();
                for (int k = 0; points != IntPtr.Zero && k < count; k++, at++)
                {
                    polygon.Add((Marshal.ReadInt32(points, at * 8), Marshal.ReadInt32(points, at * 8 + 4)));
                }
                result.Add(polygon);
            }
            return result;
        }

        static void WriteDevices(IntPtr outPtr, IntPtr countPtr, List<Device> devices)
        {
            SetInt(countPtr, devices.Count);
            if (outPtr == IntPtr.Zero)
            {
                return;
            }
            int size = Marshal.SizeOf<Device>();
            IntPtr mem = Marshal.AllocHGlobal(Math.Max(1, devices.Count) * size);
            for (int i = 0; i < devices.Count; i++)
            {
                Marshal.StructureToPtr(devices[i], mem + i * size, false);
            }
            Marshal.WriteIntPtr(outPtr, mem);
        }

        static void WriteRooms(List<MapRoom> rooms, IntPtr roomsPtr, IntPtr countPtr, IntPtr planePtr, IntPtr planeSizesPtr, IntPtr planeTotalPtr,
                               IntPtr wallPtr, IntPtr wallSizesPtr, IntPtr wallTotalPtr)
        {
            SetInt(countPtr, rooms.Count);
            if (roomsPtr != IntPtr.Zero)
            {
                int size = Marshal.SizeOf<Room>();
                IntPtr mem = Marshal.AllocHGlobal(Math.Max(1, rooms.Count) * size);
                for (int i = 0; i < rooms.Count; i++)
                {
                    Marshal.StructureToPtr(rooms[i].Data, mem + i * size, false);
                }
                Marshal.WriteIntPtr(roomsPtr, mem);
            }
            WritePolygons(rooms.Select(r => r.Plane).ToList(), planePtr, planeSizesPtr, planeTotalPtr);
            WritePolygons(rooms.Select(r => r.Wall).ToList(), wallPtr, wallSizesPtr, wallTotalPtr);
        }

        static void WritePolygons(List<List<(int X, int Y)>> polygons, IntPtr pointsPtr, IntPtr sizesPtr, IntPtr totalPtr)
        {
            int total = polygons.Sum(p => p.Count);
            SetInt(totalPtr, total);
            IntPtr points = Marshal.AllocHGlobal(Math.Max(1, total) * 8);
            IntPtr sizes = Marshal.AllocHGlobal(Math.Max(1, polygons.Count) * 4);
            int at = 0;
            for (int i = 0; i < polygons.Count; i++)
            {
                Marshal.WriteInt32(sizes, i * 4, polygons[i].Count);
                foreach (var (x, y) in polygons[i])
                {
                    Marshal.WriteInt32(points, at * 8, x);
                    Marshal.WriteInt32(points, at * 8 + 4, y);
                    at++;
                }
            }
            if (pointsPtr != IntPtr.Zero)
            {
                Marshal.WriteIntPtr(pointsPtr, points);
            }
            if (sizesPtr != IntPtr.Zero)
            {
                Marshal.WriteIntPtr(sizesPtr, sizes);
            }
        }

        static List<Device> DevicesOf(JsonArray array, string loc)
        {
            var list = new List<Device>();
            foreach (var d in array ?? new JsonArray())
            {
                var position = d?["position"] as JsonArray;
                var size = d?["size"] as JsonArray;
                list.Add(new Device
                {
                    id = list.Count, deviceId = (string)d?["deviceId"] ?? "", deviceName = (string)d?["deviceName"] ?? "", roomId = (string)d?["roomId"] ?? "",
                    type = (string)d?["type"] ?? "", locationId = loc, alterIcon = "", attribute = "",
                    positionX = (int?)position?[0] ?? 0, positionY = (int?)position?[1] ?? 0, positionZ = (int?)position?[2] ?? 0,
                    sizeX = (int?)size?[0] ?? 1, sizeY = (int?)size?[1] ?? 1, sizeZ = (int?)size?[2] ?? 1,
                    placed = (int?)d?["placed"] ?? 1, visible = (int?)d?["visible"] ?? 1,
                });
            }
            return list;
        }

        static List<MapRoom> RoomsOf(JsonArray array, string loc)
        {
            var list = new List<MapRoom>();
            foreach (var r in array ?? new JsonArray())
            {
                List<(int, int)> Points(JsonNode node) => (node as JsonArray ?? new JsonArray()).Select(p => ((int?)p?[0] ?? 0, (int?)p?[1] ?? 0)).ToList();
                var centroid = r?["centroid"] as JsonArray;
                list.Add(new MapRoom
                {
                    Data = new Room
                    {
                        id = list.Count, visible = 1, roomId = (string)r?["roomId"] ?? "", roomName = (string)r?["roomName"] ?? "", locationId = loc,
                        centroidX = (int?)centroid?[0] ?? 0, centroidY = (int?)centroid?[1] ?? 0, labelSize = 40,
                        planeTexture = "", planeRGB = "", wallTexture = "", wallRGB = "",
                    },
                    Plane = Points(r?["plane"]),
                    Wall = Points(r?["wall"]),
                });
            }
            return list;
        }

        static (int, int) Unassigned(Map map)
        {
            int columns = Math.Min(PerRow, Math.Max(1, map.Rooms.Count));
            return (columns * RoomWidth + Cell, Cell);
        }

        /// <summary>Rooms without a shape get their rectangle; devices not placed get a spot in their room.</summary>
        static void Lay(string loc, Map map)
        {
            for (int i = 0; i < map.Rooms.Count; i++)
            {
                var room = map.Rooms[i];
                int x0 = (i % PerRow) * RoomWidth, y0 = (i / PerRow) * RoomHeight;
                room.Data.id = i;
                room.Data.visible = 1;
                room.Data.locationId = loc;
                room.Data.wallHeight = room.Data.wallHeight == 0 ? 100 : room.Data.wallHeight;
                room.Data.wallThickness = room.Data.wallThickness == 0 ? 10 : room.Data.wallThickness;
                room.Data.planeAlpha = room.Data.planeAlpha == 0 ? 1 : room.Data.planeAlpha;
                room.Data.wallAlpha = room.Data.wallAlpha == 0 ? 1 : room.Data.wallAlpha;
                room.Data.labelSize = room.Data.labelSize == 0 ? 40 : room.Data.labelSize;
                room.Data.planeTexture ??= "";
                room.Data.planeRGB ??= "";
                room.Data.wallTexture ??= "";
                room.Data.wallRGB ??= "";
                if (room.Plane.Count == 0)
                {
                    room.Plane = new List<(int, int)> { (x0, y0), (x0 + RoomWidth, y0), (x0 + RoomWidth, y0 + RoomHeight), (x0, y0 + RoomHeight) };
                    room.Wall = new List<(int, int)>(room.Plane);
                    room.Data.centroidX = x0 + RoomWidth / 2;
                    room.Data.centroidY = y0 + RoomHeight / 2;
                }
            }
            var counts = new Dictionary<string, int>();
            for (int i = 0; i < map.Devices.Count; i++)
            {
                var d = map.Devices[i];
                d.id = i;
                d.locationId = loc;
                var room = map.Rooms.FirstOrDefault(r => r.Data.roomId == d.roomId);
                if (d.placed == 0)
                {
                    counts.TryGetValue(d.roomId ?? "", out int k);
                    counts[d.roomId ?? ""] = k + 1;
                    if (room != null)
                    {
                        var (x0, y0) = room.Plane.Count > 0 ? room.Plane[0] : (0, 0);
                        d.positionX = x0 + Cell / 2 + (k % 4) * Cell;
                        d.positionY = y0 + Cell / 2 + (k / 4) * Cell;
                    }
                    else
                    {
                        var (ux, uy) = Unassigned(map);
                        d.positionX = ux;
                        d.positionY = uy + k * Cell;
                    }
                    d.placed = 1;
                }
                map.Devices[i] = d;
            }
        }

        static void OnHostEvent(string name, List<KeyValuePair<string, string>> pairs)
        {
            if (name != "appdata.receive")
            {
                return;
            }
            string app = pairs.FirstOrDefault(p => p.Key == "app").Value;
            string data = pairs.FirstOrDefault(p => p.Key == "data").Value;
            string file = pairs.FirstOrDefault(p => p.Key == "file").Value;
            if (data == null && file != null)
            {
                data = File.ReadAllText(file);
            }
            (IntPtr Received, IntPtr UserData) channel;
            lock (gate)
            {
                app ??= channels.Keys.FirstOrDefault();
                if (app == null || !channels.TryGetValue(app, out channel) || channel.Received == IntPtr.Zero)
                {
                    Console.Error.WriteLine("appdata: no app registered for " + (app ?? "the phone's message"));
                    return;
                }
            }
            Host.Print("appdata", "receive " + app + " " + data);
            IntPtr appPtr = Marshal.StringToCoTaskMemUTF8(app);
            IntPtr dataPtr = Marshal.StringToCoTaskMemUTF8(data ?? "");
            try
            {
                ((delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, int>)channel.Received)(appPtr, dataPtr, channel.UserData);
            }
            finally
            {
                Marshal.FreeCoTaskMem(appPtr);
                Marshal.FreeCoTaskMem(dataPtr);
            }
        }
    }
}
