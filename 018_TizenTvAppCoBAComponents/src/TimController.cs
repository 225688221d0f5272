/*
 * Drives one TIMService held in static fields. TimCreateService replaces any existing service,
 * hooks the state, device-found and initiating-result events, and creates the "dex" service;
 * TimDestroyService unhooks them and releases it. Scan, advertise and initiating calls use that
 * service and log any exception. Found devices go to the callback and Component stored by
 * SetTimUtilDeviceFoundCb, which must be set before devices arrive, since OnDeviceFound calls it
 * without a null check. DisconnectHidDevices separately disconnects bonded Bluetooth devices that
 * IsHidDevice accepts.
 */
using System;
using System.Collections.Generic;
using Tizen.Network.Bluetooth;
using Tizen.TV.Connectivity.TIM;
using StateChangedEventArgs = Tizen.TV.Connectivity.TIM.StateChangedEventArgs;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    public class TIMController
    {
        /// <summary>
        /// Receives each found device together with the Component given to SetTimUtilDeviceFoundCb.
        /// </summary>
        public delegate void TimUtilDeviceFoundCb(DeviceInfo userData, Component list);
        private static TimUtilDeviceFoundCb timDeviceFoundCb;
        private static TIMService timService;
        private static Component listComponet;

        /// <summary>
        /// A service left from an earlier call is destroyed before the new one is built, and all
        /// three handlers are attached before CreateService runs.
        /// </summary>
        public void TimCreateService(EventHandler<RequestIntiatingResultEventArgs> RequestInitiatingResultEvent)
        {
            if (timService != null)
            {
                timService.DestroyService();
                timService = null;
            }

            try
            {
                timService = new TIMService();
                timService.StateChagnedEvent += new EventHandler<StateChangedEventArgs>(OnStateChanged);
                timService.DeviceFoundEvent += new EventHandler<DeviceFoundEventArgs>(OnDeviceFound);
                timService.RequestInitiatingResultEvent += RequestInitiatingResultEvent;

                timService.CreateService("dex");
            }
            catch (Exception e)
            {
                FSLogger.Error("TimCreateService error " + e.ToString());
            }
        }

        /// <summary>
        /// Pass the same handler given to TimCreateService, since removal matches delegates by
        /// equality; the two static handlers unsubscribe because delegates to the same static
        /// method compare equal.
        /// </summary>
        public void TimDestroyService(EventHandler<RequestIntiatingResultEventArgs> RequestInitiatingResultEvent)
        {
            try
            {
                if (timService != null)
                {
                    timService.StateChagnedEvent -= new EventHandler<StateChangedEventArgs>(OnStateChanged);
                    timService.DeviceFoundEvent -= new EventHandler<DeviceFoundEventArgs>(OnDeviceFound);
                    timService.RequestInitiatingResultEvent -= RequestInitiatingResultEvent;

                    timService.DestroyService();
                    timService = null;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("TimDestroyService error " + e.ToString());
            }
        }

        private static void OnStateChanged(object sender, StateChangedEventArgs args)
        {
            FSLogger.Info($"OnStateChanged {args.State}");
        }

        private static void OnDeviceFound(object sender, DeviceFoundEventArgs args)
        {
            timDeviceFoundCb(args.DeviceInfo, listComponet);
        }

        /// <summary>
        /// A null callback leaves both the previous callback and list unchanged.
        /// </summary>
        public void SetTimUtilDeviceFoundCb(TimUtilDeviceFoundCb cb, Component list)
        {
            if (cb != null)
            {
                timDeviceFoundCb = cb;
                listComponet = list;
            }
        }

        /// <summary>
        /// With no service created, the resulting NullReferenceException is caught and logged like
        /// any service error; the same holds for StopScan and the advertise methods.
        /// </summary>
        public void StartScan()
        {
            try
            {
                timService.StartScan();
            }
            catch (Exception e)
            {
                FSLogger.Error("StartScan error " + e.ToString());
            }
        }

        public void StopScan()
        {
            try
            {
                timService.StopScan();
            }
            catch (Exception e)
            {
                FSLogger.Error("StopScan error " + e.ToString());
            }
        }

        public void StartAdv()
        {
            FSLogger.Error($"StartAdevertise");
            try
            {
                timService.StartAdevertise(AdvInterval.Low);
            }
            catch (Exception e)
            {
                FSLogger.Error("" + e.ToString());
            }
        }

        public void StopAdv()
        {
            FSLogger.Error($"StopAdvertise");
            try
            {
                timService.StopAdvertise();
            }
            catch (Exception e)
            {
                FSLogger.Error("" + e.ToString());
            }
        }

        /// <summary>
        /// On failure it also logs KPI event EV300 with the value 40 and the exception text for the
        /// connecting dex ID; true only means the request call did not throw.
        /// </summary>
        public bool TimRequestInitiating(string address, string connectingDexID)
        {
            FSLogger.Error($"RequestInitiating start");
            try
            {
                timService.RequestInitiating(address);
            }
            catch (Exception e)
            {
                FSLogger.Error($"RequestInitiating error : {e.ToString()}");
                PConScreen.PconTvKPIManager.Instance.CollectKPILogEV300(connectingDexID, 40, e.ToString());
                return false;
            }

            return true;
        }

        public void DisconnectHidDevices()
        {
            // check device COD and Disconnect HID device
            try
            {
                IEnumerable<BluetoothDevice> hidDevices = BluetoothAdapter.GetBondedDevices();
                if (hidDevices != null)
                {
                    foreach (BluetoothDevice device in hidDevices)
                    {
                        // Only bonded devices that are connected and have an address are
                        // considered.
                        if (device != null && device.Address != null && device.IsConnected)
                        {
                            if (IsHidDevice(device.Class))
                            {
                                BluetoothHid hid = null;
                                hid = device.GetProfile<BluetoothHid>();
                                if (hid != null)
                                {
                                    hid.Disconnect();
                                }
                            }
                        }
                    }
                }
                else
                {
                    FSLogger.Error("DisconnectHidDevices error hidDevices is null");
                }
            }
            catch (Exception e)
            {
                // The catch sits outside the loop, so an exception stops it and devices after the
                // failing one are not processed.
                FSLogger.Error("DisconnectHidDevices error " + e.ToString());
            }
        }

        /// <summary>
        /// Bit tests on the enum values: the major value must contain bits 0 and 2, so 5 and 7 pass
        /// while 4 fails.
        /// </summary>
        internal bool IsHidDevice(BluetoothClass cod)
        {
            int MajorClass = (int)cod.MajorDeviceClassType;
            int MinorClass = (int)cod.MinorDeviceClassType;

            // peripheral major class
            if ((MajorClass & 5) != 5)
            {
                return false;
            }

            // Maseking for Minor class
            int outerMasking = (1 << 7) | (1 << 6) | (1 << 3) | (1 << 2);
            if (((MinorClass & outerMasking) != MinorClass) || ((MinorClass & 12) == 12))
            {
                return false;
            }

            return true;
        }
    }
}
