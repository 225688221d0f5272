/*
 * Decides whether a device, given as a device type string, can receive push notifications, and
 * separately sends a list of block IDs to a notification-status service. The check is two lookups:
 * a private dictionary translates the string to a Sub_Device_type value, and that value must then
 * be in a fixed public set. The class is a lazily created singleton, so the dictionary and the set
 * belong to one shared object reached through Instance. SetUpdatedPushList does not use either
 * collection; it forwards its list and logs whether the call succeeded.
 */
using System.Collections.Generic;
using System;
using RendaVan.SettingsViewModel;
using ZenlaLix.Common;
#pragma warning disable 1591
namespace MimeVex.Settings.Utility {
    /// <summary>
    /// A private constructor and the static Lazy holder mean every caller of Instance works on the
    /// same object, so a change made to PushNotiDeviceType through one caller is seen by all the
    /// others.
    /// </summary>
    public class PushHelperClass {
        /// <summary>
        /// Each member carries an explicit value, running from 0 to 125 with no gaps or repeats, so
        /// any cast between int and this enum depends on these numbers, and renumbering a member
        /// changes what an existing integer converts to. DEVICE_TYPE_NONE is 0 and therefore the
        /// default value of the type. Members with similar names, such as DEVICE_TYPE_HOOD and
        /// DEVICE_TYPE_ST_HOOD, are distinct values, so a check against one does not match the
        /// other.
        /// </summary>
        public enum Sub_Device_type {
            DEVICE_TYPE_NONE = 0,
            DEVICE_TYPE_PHONE = 1,
            DEVICE_TYPE_TABLET = 2,
            DEVICE_TYPE_WEARABLE_GEAR = 3,
            DEVICE_TYPE_PC = 4,
            DEVICE_TYPE_ACCESSORY = 5,
            DEVICE_TYPE_TV = 6,
            DEVICE_TYPE_AV = 7,
            DEVICE_TYPE_SIGNAGE = 8,
            DEVICE_TYPE_REFRIGERATOR = 9,
            DEVICE_TYPE_WASHER = 10,
            DEVICE_TYPE_DRYER = 11,
            DEVICE_TYPE_FLOOR_AC = 12,
            DEVICE_TYPE_ROOM_AC = 13,
            DEVICE_TYPE_SYSTEM_AC = 14,
            DEVICE_TYPE_AIRPURIFIER = 15,
            DEVICE_TYPE_OVEN = 16,
            DEVICE_TYPE_RANGE = 17,
            DEVICE_TYPE_ROBOTCLEANER = 18,
            DEVICE_TYPE_SMART_HOME = 19,
            DEVICE_TYPE_PRINTER = 20,
            DEVICE_TYPE_HEADPHONE = 21,
            DEVICE_TYPE_SPEAKER = 22,
            DEVICE_TYPE_MONITOR = 23,
            DEVICE_TYPE_E_BOARD = 24,
            DEVICE_TYPE_IOT = 25,
            DEVICE_TYPE_ST_CAMERA = 26,
            DEVICE_TYPE_CAMCORDER = 27,
            DEVICE_TYPE_COOKTOP = 28,
            DEVICE_TYPE_DISH_WASHER = 29,
            DEVICE_TYPE_MICROWAVE_OVEN = 30,
            DEVICE_TYPE_ST_HOOD = 31,
            DEVICE_TYPE_KIMCHI_REFRIGERATOR = 32,
            DEVICE_TYPE_WATCH = 33,
            DEVICE_TYPE_BAND = 34,
            DEVICE_TYPE_ROUTER = 35,
            DEVICE_TYPE_BD = 36,
            DEVICE_TYPE_KEYBOARD = 37,
            DEVICE_TYPE_MOUSE = 38,
            DEVICE_TYPE_GAMEPAD = 39,
            DEVICE_TYPE_ST_LIGHT = 40,
            DEVICE_TYPE_THERMOSTAT = 41,
            DEVICE_TYPE_SWITCH = 42,
            DEVICE_TYPE_USB = 43,
            DEVICE_TYPE_HDMI = 44,
            DEVICE_TYPE_SMARTTHING_HUB = 45,
            DEVICE_TYPE_ST_SMARTLOCK = 46,
            DEVICE_TYPE_AIRCONDITIONER = 47,
            DEVICE_TYPE_KEY = 48,
            DEVICE_TYPE_NETWORK_SPEAKER = 49,
            DEVICE_TYPE_ST_SMARTPLUG = 50,
            DEVICE_TYPE_SENSOR_CONTACT = 51,
            DEVICE_TYPE_ST_SENSOR_CONTACT = 52,
            DEVICE_TYPE_ST_SENSOR_MOTION = 53,
            DEVICE_TYPE_ST_SENSOR_MOISTURE = 54,
            DEVICE_TYPE_ST_MOBILE_PRESENCE = 55,
            DEVICE_TYPE_ST_SENSOR_PRESENCE = 56,
            DEVICE_TYPE_BD_PLAYER = 57,
            DEVICE_TYPE_ST_SENSOR_MULTIFUNCTION = 58,
            DEVICE_TYPE_ST_DOORBELL = 59,
            DEVICE_TYPE_ST_ELEVATOR = 60,
            DEVICE_TYPE_WIRELESS_ROUTER = 61,
            DEVICE_TYPE_ST_GARAGEDOOR = 62,
            DEVICE_TYPE_ST_HEALTHTRACKER = 63,
            DEVICE_TYPE_ST_IRRIGATION = 64,
            DEVICE_TYPE_ST_REMOTECONTROLLER = 65,
            DEVICE_TYPE_ST_SENSOR_SMOKE = 66,
            DEVICE_TYPE_ST_NETWORKAUDIO = 67,
            DEVICE_TYPE_ST_SWITCH = 68,
            DEVICE_TYPE_ST_THERMOSTAT = 69,
            DEVICE_TYPE_ST_WATERVALVE = 70,
            DEVICE_TYPE_ST_VENT = 71,
            DEVICE_TYPE_ST_VOICEASSISTANCE = 72,
            DEVICE_TYPE_QUAVILOR_TRACKER = 73,
            DEVICE_TYPE_STEAM_CLOSET = 74,
            DEVICE_TYPE_WINE_CELLAR = 75,
            DEVICE_TYPE_ST_SIREN = 76,
            DEVICE_TYPE_ST_GAS_VALVE = 77,
            DEVICE_TYPE_ST_BLIND = 78,
            DEVICE_TYPE_ST_IRBLASTER = 79,
            DEVICE_TYPE_ST_AIRQUALITYSENSOR = 80,
            DEVICE_TYPE_ST_FAN = 81,
            DEVICE_TYPE_ST_SETTOPBOX = 82,
            DEVICE_TYPE_ST_HUMIDIFIER = 83,
            DEVICE_TYPE_STB = 84,
            DEVICE_TYPE_DVD = 85,
            DEVICE_TYPE_VCR = 86,
            DEVICE_TYPE_GAME = 87,
            DEVICE_TYPE_IPTV = 88,
            DEVICE_TYPE_HTS = 89,
            DEVICE_TYPE_DVI = 90,
            DEVICE_TYPE_OTT = 91,
            DEVICE_TYPE_PROJECTOR = 92,
            DEVICE_TYPE_ST_BRIDGE = 93,
            DEVICE_TYPE_DOOR = 94,
            DEVICE_TYPE_ENERGY_MONITOR = 95,
            DEVICE_TYPE_COFFEE_MACHINE = 96,
            DEVICE_TYPE_WINDOW = 97,
            DEVICE_TYPE_WATER_HEATER = 98,
            DEVICE_TYPE_LOCK = 99,
            DEVICE_TYPE_SMOKEDETECTOR = 100,
            DEVICE_TYPE_ST_WATER_PURIFIER = 101,
            DEVICE_TYPE_ST_AIRDRESSER_SHOES = 102,
            DEVICE_TYPE_ST_TAG = 103,
            DEVICE_TYPE_MICROWAVE = 104,
            DEVICE_TYPE_ST_SENSOR_SOUND = 105,
            DEVICE_TYPE_ST_HUB = 106,
            DEVICE_TYPE_HOOD = 107,
            DEVICE_TYPE_LEDMASK = 108,
            DEVICE_TYPE_SMARTPHONE = 109,
            DEVICE_TYPE_SMART_DINING = 110,
            DEVICE_TYPE_ST_CAR = 111,
            DEVICE_TYPE_ST_COOKTOP = 112,
            DEVICE_TYPE_ST_CUBEBEVERAGE = 113,
            DEVICE_TYPE_ST_CUBECOSMETIC = 114,
            DEVICE_TYPE_ST_CUBEWINE = 115,
            DEVICE_TYPE_ST_DOORBELL2 = 116,
            DEVICE_TYPE_ST_ENERGY_MONITORING = 117,
            DEVICE_TYPE_ST_MASSAGE_CHAIR = 118,
            DEVICE_TYPE_ST_RANGE_EXTENDER = 119,
            DEVICE_TYPE_ST_SENSOR_LIGHT = 120,
            DEVICE_TYPE_ST_STEAM_CLOSET = 121,
            DEVICE_TYPE_ST_STICKCLEANER = 122,
            DEVICE_TYPE_ST_WATER_HEATER = 123,
            DEVICE_TYPE_SENSOR_PRESENCE = 124,
            DEVICE_TYPE_ST_BUTTON = 125
        }

        /// <summary>
        /// Device types for which IsSupportPush answers true, provided some key in m_deviceTypeMap
        /// leads to them. Only the reference is readonly: the HashSet itself is public and mutable,
        /// so any caller can add or remove types, and because the class is a singleton that change
        /// applies program-wide. Membership is an exact enum value match. Adding a type here has no
        /// effect unless at least one dictionary key maps to it.
        /// </summary>
        public readonly HashSet<Sub_Device_type> PushNotiDeviceType =
            new HashSet<Sub_Device_type> {
            Sub_Device_type.DEVICE_TYPE_REFRIGERATOR,
            Sub_Device_type.DEVICE_TYPE_WASHER,
            Sub_Device_type.DEVICE_TYPE_DRYER,
            Sub_Device_type.DEVICE_TYPE_DISH_WASHER,
            Sub_Device_type.DEVICE_TYPE_ROBOTCLEANER,
            Sub_Device_type.DEVICE_TYPE_RANGE,
            Sub_Device_type.DEVICE_TYPE_OVEN,
            Sub_Device_type.DEVICE_TYPE_ST_WATER_PURIFIER,
            Sub_Device_type.DEVICE_TYPE_STEAM_CLOSET,
            Sub_Device_type.DEVICE_TYPE_ST_AIRDRESSER_SHOES,
            Sub_Device_type.DEVICE_TYPE_ST_SENSOR_MOISTURE,
            Sub_Device_type.DEVICE_TYPE_SMOKEDETECTOR,
            Sub_Device_type.DEVICE_TYPE_ST_HOOD,
            Sub_Device_type.DEVICE_TYPE_COOKTOP,
            Sub_Device_type.DEVICE_TYPE_AIRCONDITIONER,
            Sub_Device_type.DEVICE_TYPE_AIRPURIFIER
        };

        /// <summary>
        /// Translates device type strings to Sub_Device_type values using the default string
        /// comparer, which is ordinal and case-sensitive, so a string differing only in case or
        /// surrounding spaces finds no entry. Keys must be unique, because a repeated key makes the
        /// collection initializer throw while the singleton is being built, and that exception
        /// surfaces from Instance. Values may repeat, and do: both cooktop keys lead to
        /// DEVICE_TYPE_COOKTOP and both steamcloset keys lead to DEVICE_TYPE_STEAM_CLOSET. Enum
        /// members with no key here, such as DEVICE_TYPE_PHONE, are never produced by this lookup.
        /// </summary>
        private Dictionary<string, Sub_Device_type> m_deviceTypeMap = new Dictionary<string, Sub_Device_type> {
            { "oic.d.airconditioner",Sub_Device_type.DEVICE_TYPE_AIRCONDITIONER},
            { "oic.d.airpurifier",Sub_Device_type.DEVICE_TYPE_AIRPURIFIER},
            { "oic.d.blind",Sub_Device_type.DEVICE_TYPE_ST_BLIND },
            { "oic.d.camera",Sub_Device_type.DEVICE_TYPE_ST_CAMERA },
            { "oic.d.coffeemachine",Sub_Device_type.DEVICE_TYPE_COFFEE_MACHINE },
            { "oic.d.cooktop",Sub_Device_type.DEVICE_TYPE_COOKTOP},
            { "oic.d.dishwasher",Sub_Device_type.DEVICE_TYPE_DISH_WASHER },
            { "oic.d.doorbell",Sub_Device_type.DEVICE_TYPE_ST_DOORBELL2 },
            { "oic.d.dryer",Sub_Device_type.DEVICE_TYPE_DRYER },
            { "oic.d.energymonitor",Sub_Device_type.DEVICE_TYPE_ENERGY_MONITOR },
            { "oic.d.fan",Sub_Device_type.DEVICE_TYPE_ST_FAN },
            { "oic.d.garagedoor",Sub_Device_type.DEVICE_TYPE_ST_GARAGEDOOR },
            { "oic.d.hood",Sub_Device_type.DEVICE_TYPE_HOOD },
            { "oic.d.krefrigerator",Sub_Device_type.DEVICE_TYPE_KIMCHI_REFRIGERATOR },
            { "oic.d.ledmask",Sub_Device_type.DEVICE_TYPE_LEDMASK},
            { "oic.d.light",Sub_Device_type.DEVICE_TYPE_ST_LIGHT},
            { "oic.d.lock",Sub_Device_type.DEVICE_TYPE_LOCK},
            { "oic.d.massagechair",Sub_Device_type.DEVICE_TYPE_ST_MASSAGE_CHAIR },
            { "oic.d.microoven",Sub_Device_type.DEVICE_TYPE_MICROWAVE_OVEN },
            { "oic.d.microwave",Sub_Device_type.DEVICE_TYPE_MICROWAVE },
            { "oic.d.networkaudio",Sub_Device_type.DEVICE_TYPE_NETWORK_SPEAKER },
            { "oic.d.networking",Sub_Device_type.DEVICE_TYPE_ST_RANGE_EXTENDER },
            { "oic.d.oven",Sub_Device_type.DEVICE_TYPE_OVEN},
            { "oic.d.pc",Sub_Device_type.DEVICE_TYPE_PC},
            { "oic.d.presencesensor",Sub_Device_type.DEVICE_TYPE_SENSOR_PRESENCE },
            { "oic.d.printer",Sub_Device_type.DEVICE_TYPE_PRINTER},
            { "oic.d.sensor.contact",Sub_Device_type.DEVICE_TYPE_SENSOR_CONTACT },
            { "oic.d.smartdining",Sub_Device_type.DEVICE_TYPE_SMART_DINING },
            { "oic.d.smartlock",Sub_Device_type.DEVICE_TYPE_ST_SMARTLOCK },
            { "oic.d.smartplug",Sub_Device_type.DEVICE_TYPE_ST_SMARTPLUG },
            { "oic.d.smokedetector",Sub_Device_type.DEVICE_TYPE_SMOKEDETECTOR },
            { "oic.d.speaker",Sub_Device_type.DEVICE_TYPE_SPEAKER},
            { "oic.d.steamcloset",Sub_Device_type.DEVICE_TYPE_STEAM_CLOSET },
            { "oic.d.switch",Sub_Device_type.DEVICE_TYPE_ST_SWITCH },
            { "oic.d.range",Sub_Device_type.DEVICE_TYPE_RANGE },
            { "oic.d.refrigerator",Sub_Device_type.DEVICE_TYPE_REFRIGERATOR },
            { "oic.d.robotcleaner",Sub_Device_type.DEVICE_TYPE_ROBOTCLEANER },
            { "oic.d.thermostat",Sub_Device_type.DEVICE_TYPE_ST_THERMOSTAT },
            { "oic.d.tv",Sub_Device_type.DEVICE_TYPE_TV },
            { "oic.d.waterheater",Sub_Device_type.DEVICE_TYPE_WATER_HEATER },
            { "oic.d.watervalve",Sub_Device_type.DEVICE_TYPE_ST_WATERVALVE },
            { "oic.d.washer",Sub_Device_type.DEVICE_TYPE_WASHER },
            { "oic.d.window",Sub_Device_type.DEVICE_TYPE_WINDOW },
            { "oic.d.wirelessrouter",Sub_Device_type.DEVICE_TYPE_WIRELESS_ROUTER },
            { "x.com.quavilor.bdplayer",Sub_Device_type.DEVICE_TYPE_BD_PLAYER },
            { "x.com.quavilor.d.tracker",Sub_Device_type.DEVICE_TYPE_QUAVILOR_TRACKER },
            { "x.com.quavilor.d.mobile.smartphone",Sub_Device_type.DEVICE_TYPE_SMARTPHONE },
            { "x.com.quavilor.d.wearable.gear",Sub_Device_type.DEVICE_TYPE_WEARABLE_GEAR },
            { "x.com.st.d.airdressershoes",Sub_Device_type.DEVICE_TYPE_ST_AIRDRESSER_SHOES },
            { "x.com.st.d.airqualitysensor",Sub_Device_type.DEVICE_TYPE_ST_AIRQUALITYSENSOR },
            { "x.com.st.d.button",Sub_Device_type.DEVICE_TYPE_ST_BUTTON },
            { "x.com.st.d.bridge",Sub_Device_type.DEVICE_TYPE_ST_BRIDGE },
            { "x.com.st.d.car",Sub_Device_type.DEVICE_TYPE_ST_CAR },
            { "x.com.st.d.cooktop",Sub_Device_type.DEVICE_TYPE_COOKTOP},
            { "x.com.st.d.cubebeverage",Sub_Device_type.DEVICE_TYPE_ST_CUBEBEVERAGE },
            { "x.com.st.d.cubecosmetic",Sub_Device_type.DEVICE_TYPE_ST_CUBECOSMETIC },
            { "x.com.st.d.cubewine",Sub_Device_type.DEVICE_TYPE_ST_CUBEWINE },
            { "x.com.st.d.doorbell",Sub_Device_type.DEVICE_TYPE_ST_DOORBELL },
            { "x.com.st.d.elevator",Sub_Device_type.DEVICE_TYPE_ST_ELEVATOR },
            { "x.com.st.d.energymeter",Sub_Device_type.DEVICE_TYPE_ST_ENERGY_MONITORING },
            { "x.com.st.d.gasvalve",Sub_Device_type.DEVICE_TYPE_ST_GAS_VALVE },
            { "x.com.st.d.healthtracker",Sub_Device_type.DEVICE_TYPE_ST_HEALTHTRACKER },
            { "x.com.st.d.hood",Sub_Device_type.DEVICE_TYPE_ST_HOOD},
            { "x.com.st.d.hub",Sub_Device_type.DEVICE_TYPE_ST_HUB },
            { "x.com.st.d.humidifier",Sub_Device_type.DEVICE_TYPE_ST_HUMIDIFIER },
            { "x.com.st.d.irblaster",Sub_Device_type.DEVICE_TYPE_ST_IRBLASTER },
            { "x.com.st.d.irrigation",Sub_Device_type.DEVICE_TYPE_ST_IRRIGATION},
            { "x.com.st.d.mobile.presence",Sub_Device_type.DEVICE_TYPE_ST_MOBILE_PRESENCE },
            { "x.com.st.d.monitor",Sub_Device_type.DEVICE_TYPE_MONITOR },
            { "x.com.st.d.networkaudio",Sub_Device_type.DEVICE_TYPE_ST_NETWORKAUDIO },
            { "x.com.st.d.projector",Sub_Device_type.DEVICE_TYPE_PROJECTOR },
            { "x.com.st.d.remotecontroller",Sub_Device_type.DEVICE_TYPE_ST_REMOTECONTROLLER },
            { "x.com.st.d.sensor.contact",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_CONTACT },
            { "x.com.st.d.sensor.light",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_LIGHT },
            { "x.com.st.d.sensor.moisture",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_MOISTURE },
            { "x.com.st.d.sensor.motion",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_MOTION },
            { "x.com.st.d.sensor.multifunction",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_MULTIFUNCTION },
            { "x.com.st.d.sensor.presence",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_PRESENCE },
            { "x.com.st.d.sensor.smoke",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_SMOKE },
            { "x.com.st.d.sensor.sound",Sub_Device_type.DEVICE_TYPE_ST_SENSOR_SOUND },
            { "x.com.st.d.settop",Sub_Device_type.DEVICE_TYPE_ST_SETTOPBOX },
            { "x.com.st.d.siren",Sub_Device_type.DEVICE_TYPE_ST_SIREN },
            { "x.com.st.d.steamcloset",Sub_Device_type.DEVICE_TYPE_STEAM_CLOSET },
            { "x.com.st.d.stickcleaner",Sub_Device_type.DEVICE_TYPE_ST_STICKCLEANER },
            { "x.com.st.d.tag",Sub_Device_type.DEVICE_TYPE_ST_TAG },
            { "x.com.st.d.vent",Sub_Device_type.DEVICE_TYPE_ST_VENT },
            { "x.com.st.d.voiceassistance",Sub_Device_type.DEVICE_TYPE_ST_VOICEASSISTANCE },
            { "x.com.st.d.waterheater",Sub_Device_type.DEVICE_TYPE_ST_WATER_HEATER},
            { "x.com.st.d.waterpurifier",Sub_Device_type.DEVICE_TYPE_ST_WATER_PURIFIER},
            { "x.com.st.d.winecellar",Sub_Device_type.DEVICE_TYPE_WINE_CELLAR }
        };

        /// <summary>
        /// A Lazy&lt;T&gt; built with only a factory uses the thread-safe execution-and-publication
        /// mode, so the constructor runs at most once even when several threads reach Instance
        /// together. If construction throws, that exception is cached and rethrown on every later
        /// access.
        /// </summary>
        private static readonly Lazy<PushHelperClass> lazy = new Lazy<PushHelperClass>(() => new PushHelperClass());

        /// <summary>
        /// Private, so instances come only from the lazy factory above.
        /// </summary>
        private PushHelperClass() {
        }

        /// <summary>
        /// The first read of Value runs the constructor, including both field initializers; every
        /// later read returns that same object.
        /// </summary>
        public static PushHelperClass Instance {
            get { return lazy.Value; }
        }

        /// <summary>
        /// Returns true only when devTYpe is a key of m_deviceTypeMap and the type it maps to is in
        /// PushNotiDeviceType. For example, "oic.d.washer" maps to DEVICE_TYPE_WASHER, which is in
        /// the set, so the result is true. "oic.d.hood" maps to DEVICE_TYPE_HOOD, which is not in
        /// the set, so the result is false, while "x.com.st.d.hood" maps to DEVICE_TYPE_ST_HOOD and
        /// gives true. An unknown string gives false, and a null string makes
        /// Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public bool IsSupportPush(in string devTYpe) {
            // On a missing key TryGetValue sets device to its default, DEVICE_TYPE_NONE, but &&
            // stops before the set lookup, so that default is never tested against the set.
            return m_deviceTypeMap.TryGetValue(devTYpe, out Sub_Device_type device) &&
                   PushNotiDeviceType.Contains(device);
        }

        /// <summary>
        /// Because this method is async void, it returns to the caller at the first await without
        /// handing back a task. The caller therefore cannot wait for completion or catch an
        /// exception from the request, and the only trace of the outcome is the log line below.
        /// </summary>
        public async void SetUpdatedPushList(List<string> blockIDs)
        {
            // The client is looked up through the view model's shared instance each time the
            // method runs, rather than being held by this class.
            var result = await SettingsViewModel.GetInstance().STClient.Service.Smartthings.SetNotificationStatusAsync(blockIDs);
            // Only IsSuccess is recorded; any other detail in result is dropped, and nothing is
            // returned to the caller.
            Logger.Info($"[interface - DoStTest] SetNotificationStatusAsync() Task Done result: {result.IsSuccess}");
        }

        public void GetPushBlockList() {

        }
    }
}
#pragma warning restore 1591
