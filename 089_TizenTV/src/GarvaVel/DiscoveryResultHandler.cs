/*
 * Routes native endpoint discovery callbacks to typed static events, one per service. OnDiscovered
 * picks the handler for the service name from a fixed dictionary. Each handler converts the native
 * list or endpoint handle into model objects through DataConverter and raises its event with a
 * null sender. Because the events are static, subscribers stay attached for the life of the
 * process unless they detach.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class DiscoveryResultHandler
    {
        /// <summary>
        /// Raised only for a DISCOVERY_RESULT_DISCOVERED SmartThings result, carrying locations,
        /// rooms, devices, modes, routines and favorites together.
        /// </summary>
        public static event EventHandler<DiscoveredArgs> StDiscovered;
        /// <summary>
        /// The Ir and Wifi events carry a dictionary of devices, while the Ble, Source and Bt
        /// events below each carry a single converted device.
        /// </summary>
        public static event EventHandler<DevicesDiscoveredArgs<IIr>> IrDiscovered;
        public static event EventHandler<DevicesDiscoveredArgs<IWifi>> WifiDiscovered;
        public static event EventHandler<DeviceDiscoveredArgs<IBle>> BleDiscovered;
        public static event EventHandler<DeviceDiscoveredArgs<ISource>> SourceDiscovered;
        public static event EventHandler<DeviceDiscoveredArgs<IBT>> BtDiscovered;

        /// <summary>
        /// Keys are service names, and a name missing from this table makes the indexer in
        /// OnDiscovered throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Action<EndpointDiscoveryResult, IntPtr>> handlers = new Dictionary<string, Action<EndpointDiscoveryResult, IntPtr>>
        {
            {ServiceNames.SmartThings, HandleSmartthingsDiscovered},
            {ServiceNames.Ir, HandleIrDiscovered},
            {ServiceNames.Wifi, HandleWifiDiscovered},
            {ServiceNames.Ble, HandleBleDiscovered},
            {ServiceNames.Source, HandleSourceDiscovered},
            {ServiceNames.BT, HandleBtDiscovery}
        };

        public static void OnDiscovered(EndpointDiscoveryResult result, string serviceName, IntPtr epListHandle)
        {
            Logger.Info("serviceName:"+serviceName);
            // The catch also takes exceptions from converters and event subscribers and logs only
            // their message at Info level, so nothing propagates out of OnDiscovered.
            try
            {
                handlers[serviceName](result, epListHandle);
            }
            catch (Exception e)
            {
                Logger.Info(e.Message);
            }
        }

        private static void HandleSmartthingsDiscovered(EndpointDiscoveryResult result, IntPtr epListHandle)
        {
            Logger.Info($"HandleSmartthingsDiscovery(), result:{result}");

            // Any other result value ends the call without raising anything, and the remaining
            // handlers do not look at result at all.
            if (result != EndpointDiscoveryResult.DISCOVERY_RESULT_DISCOVERED)
                return;

            // All six conversions read from the same epListHandle, in this order, before the event
            // is raised once.
            StDataParam stData = new StDataParam();
            stData.Locations = DataConverter.ConvertLocations(new LocationDataParam(DataType.Location, epListHandle));
            stData.Rooms = DataConverter.ConvertRooms(new RoomDataParam(DataType.Room, epListHandle));
            stData.Devices = DataConverter.ConvertDevices(new DeviceDataParam(DataType.Device, epListHandle));
            stData.Modes = DataConverter.ConvertModes(new ModeDataParam(DataType.Mode, epListHandle));
            stData.Routines = DataConverter.ConvertRoutines(new RoutineDataParam(DataType.Routine, epListHandle));
            stData.Favorites = DataConverter.ConvertFavorites(new FavoriteDataParam(DataType.Favorite, epListHandle));

            DiscoveredArgs stDiscoveredArgs = new DiscoveredArgs();
            stDiscoveredArgs.DataParam = stData;

            // Nothing is raised when no subscriber is attached.
            StDiscovered?.Invoke(null, stDiscoveredArgs);
        }

        private static void HandleIrDiscovered(EndpointDiscoveryResult result, IntPtr epListHandle)
        {
            Logger.Info("HandleIrDiscovery()");
            Dictionary<string, IIr> irs = DataConverter.ConvertIrs(new CommonDataParam(DataType.Ir, epListHandle));

            DevicesDiscoveredArgs<IIr> irDiscoveredArgs = new DevicesDiscoveredArgs<IIr>();
            irDiscoveredArgs.Devices = irs;

            IrDiscovered?.Invoke(null, irDiscoveredArgs);
        }

        private static void HandleWifiDiscovered(EndpointDiscoveryResult result, IntPtr epListHandle)
        {
            Logger.Info("HandleWifiDiscovery()");
            Dictionary<string, IWifi> wifis = DataConverter.ConvertWifis(new CommonDataParam(DataType.Wifi, epListHandle));

            DevicesDiscoveredArgs<IWifi> wifiDiscoveredArgs = new DevicesDiscoveredArgs<IWifi>();
            wifiDiscoveredArgs.Devices = wifis;

            WifiDiscovered?.Invoke(null, wifiDiscoveredArgs);
        }

        /// <summary>
        /// Here the handle refers to one endpoint rather than a list, and the converted value goes
        /// straight into the args constructor.
        /// </summary>
        private static void HandleBleDiscovered(EndpointDiscoveryResult result, IntPtr epHandle)
        {
            Logger.Info("HandleBleDiscovered()");
            IBle ble = DataConverter.ConvertBle(new CommonDataParam(DataType.Ble, epHandle));
            BleDiscovered?.Invoke(null, new DeviceDiscoveredArgs<IBle>(ble));
        }

        private static void HandleSourceDiscovered(EndpointDiscoveryResult result, IntPtr epHandle)
        {
            Logger.Info("HandleSourceDiscovered()");
            ISource source = DataConverter.ConvertSource(new CommonDataParam(DataType.Source, epHandle));
            SourceDiscovered?.Invoke(null, new DeviceDiscoveredArgs<ISource>(source));
        }

        private static void HandleBtDiscovery(EndpointDiscoveryResult result, IntPtr epHandle)
        {
            Logger.Info("HandleBtDiscovery()");
            IBT bt = DataConverter.ConvertBt(new CommonDataParam(DataType.Bt, epHandle));
            BtDiscovered?.Invoke(null, new DeviceDiscoveredArgs<IBT>(bt));
        }
    }
}
