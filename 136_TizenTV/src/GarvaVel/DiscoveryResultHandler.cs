/*
 * Routes endpoint discovery callbacks by service name to one converter per service, and raises a
 * matching static event with the converted data. OnDiscovered looks up the service name in a fixed
 * table. Each routine then wraps the native endpoint-list handle in a typed data parameter,
 * converts it through DataConverter, and raises its event with a null sender. Because every event
 * is static, subscribers stay attached for the life of the process unless they detach.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class DiscoveryResultHandler
    {
        /// <summary>
        /// Maps a service name to its routine. A name that is not in this table throws
        /// KeyNotFoundException in OnDiscovered.
        /// </summary>
        private static Dictionary<string, Action<EndpointDiscoveryResult, IntPtr>> handlers = new()
        {
            [ServiceNames.SmartThings] = HandleSmartthingsDiscovered,
            [ServiceNames.Ir] = HandleIrDiscovered,
            [ServiceNames.Wifi] = HandleWifiDiscovered,
            [ServiceNames.Ble] = HandleBleDiscovered,
            [ServiceNames.Source] = HandleSourceDiscovered,
            [ServiceNames.BT] = HandleBtDiscovery,
        };

        public static event EventHandler<DiscoveredArgs> StDiscovered;
        public static event EventHandler<DevicesDiscoveredArgs<IIr>> IrDiscovered;
        public static event EventHandler<DevicesDiscoveredArgs<IWifi>> WifiDiscovered;
        public static event EventHandler<DeviceDiscoveredArgs<IBle>> BleDiscovered;
        public static event EventHandler<DeviceDiscoveredArgs<ISource>> SourceDiscovered;
        public static event EventHandler<DeviceDiscoveredArgs<IBT>> BtDiscovered;

        /// <summary>
        /// Exceptions from the lookup, the conversion or any subscriber are all caught here and
        /// logged at Info level, so a failure does not reach the native caller.
        /// </summary>
        public static void OnDiscovered(EndpointDiscoveryResult result, string serviceName, IntPtr epListHandle)
        {
            Logger.Info("serviceName:" + serviceName);

            try
            {
                handlers[serviceName](result, epListHandle);
            }
            catch (Exception e)
            {
                Logger.Info(e.Message ?? "");
            }
        }

        private static void HandleSmartthingsDiscovered(EndpointDiscoveryResult result, IntPtr epListHandle)
        {
            Logger.Info("HandleSmartthingsDiscovery(), result:" + result);
            // Only the SmartThings path checks the result. The other routines convert and raise
            // their events whatever the result value is.
            if (result != EndpointDiscoveryResult.Success)
            {
                return;
            }

            var data = new StDataParam();
            // All six conversions read from the same handle, each tagged with its own DataType,
            // and they are bundled into one event payload.
            data.Locations = DataConverter.ConvertLocations(new LocationDataParam(DataType.Location, epListHandle));
            data.Rooms = DataConverter.ConvertRooms(new RoomDataParam(DataType.Room, epListHandle));
            data.Devices = DataConverter.ConvertDevices(new DeviceDataParam(DataType.Device, epListHandle));
            data.Modes = DataConverter.ConvertModes(new ModeDataParam(DataType.Mode, epListHandle));
            data.Routines = DataConverter.ConvertRoutines(new RoutineDataParam(DataType.Routine, epListHandle));
            data.Favorites = DataConverter.ConvertFavorites(new FavoriteDataParam(DataType.Favorite, epListHandle));

            var args = new DiscoveredArgs();
            args.DataParam = data;
            // Subscribers get null as the sender because the class raises its events from static
            // code.
            StDiscovered?.Invoke(null, args);
        }

        private static void HandleIrDiscovered(EndpointDiscoveryResult result, IntPtr epListHandle)
        {
            Logger.Info("HandleIrDiscovery()");

            var data = DataConverter.ConvertIrs(new CommonDataParam(DataType.Ir, epListHandle));

            var args = new DevicesDiscoveredArgs<IIr>();
            args.Devices = data;

            IrDiscovered?.Invoke(null, args);
        }

        private static void HandleWifiDiscovered(EndpointDiscoveryResult result, IntPtr epListHandle)
        {
            Logger.Info("HandleWifiDiscovery()");

            var data = DataConverter.ConvertWifis(new CommonDataParam(DataType.Wifi, epListHandle));

            var args = new DevicesDiscoveredArgs<IWifi>();
            args.Devices = data;

            WifiDiscovered?.Invoke(null, args);
        }

        private static void HandleBleDiscovered(EndpointDiscoveryResult result, IntPtr epHandle)
        {
            Logger.Info("HandleBleDiscovered()");

            // The BLE, Source and BT routines each convert a single device and use
            // DeviceDiscoveredArgs, while IR and Wi-Fi convert a collection.
            var ble = DataConverter.ConvertBle(new CommonDataParam(DataType.Ble, epHandle));

            BleDiscovered?.Invoke(null, new DeviceDiscoveredArgs<IBle>(ble));
        }

        private static void HandleSourceDiscovered(EndpointDiscoveryResult result, IntPtr epHandle)
        {
            Logger.Info("HandleSourceDiscovered()");

            var Source = DataConverter.ConvertSource(new CommonDataParam(DataType.Source, epHandle));

            SourceDiscovered?.Invoke(null, new DeviceDiscoveredArgs<ISource>(Source));
        }

        private static void HandleBtDiscovery(EndpointDiscoveryResult result, IntPtr epHandle)
        {
            Logger.Info("HandleBtDiscovery()");

            var Bt = DataConverter.ConvertBt(new CommonDataParam(DataType.Bt, epHandle));

            BtDiscovered?.Invoke(null, new DeviceDiscoveredArgs<IBT>(Bt));
        }
    }
}
