/*
 * Builds a hotel setting layer whose options come from the device's USB port configuration, and
 * moves the stored choice forward one step each time the user selects it. The constructor builds
 * the option list from config counts of USB hubs, USB-C, HDMI-to-USB-C and Thunderbolt ports. It
 * then points CurrentElement at the index held in the UsbSourceSetup config. Selecting advances
 * that index modulo the list length and writes it back. Between Run and OnExit the component also
 * listens on the same key and refreshes its display when the value changes.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using static Tizen.Tv.App.FirstScreen.Hotel.Common.Config.HotelConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompUSBPortChangingSetup : CompSettingAcceleratorBase, IHotelConfigIntListener
    {
        public static readonly string CLASS_ID = "s/hotel.setting.layer.usbportchangingsetup";

        /// <summary>
        /// Position of the selected option within Elements, mirrored from the UsbSourceSetup config
        /// value; it is used directly as an array index.
        /// </summary>
        private int iCurrentIndex;
        private List<ResourceUSBPortChangingSetup.UIType> USBPortChangingSetupList = new List<ResourceUSBPortChangingSetup.UIType>();
        /// <summary>
        /// Upper bound on the hub count CheckUsbHub can return; its loop starts at this value and
        /// counts down.
        /// </summary>
        private readonly int iMaxUSBPorts = 4; // AQUILA only supports 4 USB hub.
        /// <summary>
        /// Length of the option list; it holds 1 only until UpdateUsbPortChangingSetupList runs in
        /// the constructor, then becomes USB plus the detected entries plus BACK, so at least 2.
        /// </summary>
        private int iUSBPortChangingSetupMaxCount = 1;  // no resource exsited.

        public CompUSBPortChangingSetup(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // This one-element array is replaced by UpdateUsbPortChangingSetupList on the next
            // line; the list must exist before UpdateCurrentElement indexes into Elements.
            Elements = new Element[]
            {
                new USBPortChangingSetupElement(this, ResourceUSBPortChangingSetup.UIType.USB)
            };

            UpdateUsbPortChangingSetupList();

            UpdateCurrentElement();
        }

        public void UpdateCurrentElement()
        {
            // The stored config value indexes Elements with no bounds check, so it has to stay
            // below the list length.
            iCurrentIndex = GetCurrentUSBPortChangingSetup();
            CurrentElement = Elements[iCurrentIndex];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.InfoC("Alloc");
            return new CompUSBPortChangingSetup(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.InfoC("Run");

            base.Run(syncCount);
            // Pairs with UnregisterUpdateHandler in OnExit; both use the UsbSourceSetup key and
            // this instance as the listener.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            FSLogger.InfoC("OnExit");

            base.OnExit();
            UnregisterUpdateHandler();
        }

        private static int GetCurrentUSBPortChangingSetup()
        {
            FSLogger.InfoC("GetCurrentUSBPortChangingSetup");
            GetInstance().GetConfigInt(IntKey.UsbSourceSetup, out int iCurrentIndex);
            FSLogger.InfoC($"Current Index: %d1", iCurrentIndex);

            return iCurrentIndex;
        }

        private void RegisterUpdateHandler()
        {
            FSLogger.InfoC("RegisterUpdateHandler");
            GetInstance().RegisterConfigIntChanged(IntKey.UsbSourceSetup, this);
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.InfoC("UnregisterUpdateHandler");
            GetInstance().UnregisterConfigIntChanged(IntKey.UsbSourceSetup, this);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SMNT_CCDEC_USB_PORT_CHAING_SETUP";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.InfoC("OnSelected");

            base.OnSelected(element);
            ToggleUSBPortChangingSetup();
        }

        private void UpdateUSBPortChangingSetup()
        {
            FSLogger.InfoC("UpdateUSBPortChangingSetup");

            // BCM Event 전송
            GetInstance().SetConfigInt(IntKey.UsbSourceSetup, iCurrentIndex);
            // Re-reads the value just written instead of reusing iCurrentIndex, so CurrentElement
            // follows what the config store holds; the item is then redrawn and the selection
            // reported.
            UpdateCurrentElement();
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Reads the stored index fresh each call, so a stored 2 yields "CS_2".
            return "CS_" + GetCurrentUSBPortChangingSetup();
        }

        private void ToggleUSBPortChangingSetup()
        {
            FSLogger.InfoC("ToggleUSBPortChangingSetup");
            FSLogger.InfoC($"Previous Index: %d1", iCurrentIndex);

            // Wraps past the last option: with USB, USB_HUB1, USB_HUB2 and BACK the count is 4, so
            // index 3 becomes (3 + 1) % 4 = 0.
            iCurrentIndex = (iCurrentIndex + 1) % iUSBPortChangingSetupMaxCount;

            FSLogger.InfoC($"New Index:: %d1", iCurrentIndex);

            UpdateUSBPortChangingSetup();
        }

        public void OnChange(IntKey key, int changedValue)
        {
            FSLogger.InfoC($"key: %s1, changedValue : %d1", changedValue, s1: key.ToString());
            switch (key)
            {
                // Only UsbSourceSetup is registered for this listener, so any other key reaching
                // the switch throws.
                case IntKey.UsbSourceSetup:
                    UpdateCurrentElement();
                    UpdateItem();
                    break;
                default: throw new Exception($"Unknown key:{key}");
            }
        }

        private bool CheckUsbCSupport()
        {
            FSLogger.InfoC("CheckUsbCSupport");

            GetInstance().GetConfigInt(IntKey.UsbHubCount, out int iUsbHubCount);
            GetInstance().GetConfigInt(IntKey.NumOfUsbTypeC, out int iUsbCCount);
            GetInstance().GetConfigInt(IntKey.SmartMonitorHdmiPortForUsbC, out int iHdmiToUsbCCount);
            FSLogger.InfoC("USB hub count : %d1, USB C count : %d2, HDMI to USB C : %d3", iUsbHubCount, iUsbCCount, iHdmiToUsbCCount);

            // All three counts must be positive; a single zero, such as no HDMI port for USB-C,
            // reports no USB-C support.
            if (iUsbHubCount > 0 && iUsbCCount > 0 && iHdmiToUsbCCount > 0)
            {
                FSLogger.InfoC("USB C supported");
                return true;
            }

            return false;
        }

        private bool CheckThunderboltSupport()
        {
            FSLogger.InfoC("CheckThunderboltSupport");

            GetInstance().GetConfigInt(IntKey.ThunderboltPort, out int iThunderbolt);
            FSLogger.InfoC("Thunderbolt count : %d1", iThunderbolt);

            if (iThunderbolt > 0)
            {
                FSLogger.InfoC("Thunderbolt supported");
                return true;
            }

            return false;
        }

        private int CheckUsbHub()
        {
            FSLogger.InfoC("CheckUsbHub");
            GetInstance().GetConfigInt(IntKey.UsbHubCount, out int iUsbHubCount);

            int usbHubCount;
            // Counts down from iMaxUSBPorts and stops at the first value that the configured count
            // exceeds, or equals when there is no USB-C. A config of 5 stops at 4 and a config of
            // 3 stops at 3. A config of 0 or less never breaks and leaves 0. With USB-C reported,
            // an equal count falls through, so a config of 3 yields 2.
            for (usbHubCount = iMaxUSBPorts; usbHubCount > 0; --usbHubCount)
            {
                if (iUsbHubCount > usbHubCount)
                {
                    // 1 usb hub is not used.
                    break;
                }
                else if (iUsbHubCount == usbHubCount)
                {
                    // without usb c.
                    if (!CheckUsbCSupport())
                    {
                        break;
                    }
                }
            }

            FSLogger.InfoC("iUsbHubCount: %d1", iUsbHubCount);

            return usbHubCount;
        }
        private void AddUsbPortChangingSetupListElemets()
        {
            FSLogger.InfoC("AddUsbPortChangingSetupListElemets");
            // USB-C support takes priority over the hub path and adds exactly one entry, with or
            // without Thunderbolt.
            if (CheckUsbCSupport())
            {
                // usb c
                if (CheckThunderboltSupport())
                {
                    // usb c, thunderbolt
                    USBPortChangingSetupList.Add(ResourceUSBPortChangingSetup.UIType.USBC_THUNDERBOLT);
                }
                else
                {
                    // usb c
                    USBPortChangingSetupList.Add(ResourceUSBPortChangingSetup.UIType.USBC);
                }
            }
            else
            {
                // usb hub
                int usbHubCount = CheckUsbHub();
                // One hub gives a single combined entry; zero hubs skip the loop below and leave
                // only USB and BACK.
                if (usbHubCount == 1)
                {
                    // single port: USB 24+USB 25+ USB 26+USB 27 
                    USBPortChangingSetupList.Add(ResourceUSBPortChangingSetup.UIType.USB_SINGLE_HUB);
                }
                else
                {
                    // multi port: for number of USB hubs 
                    for (int i = 0; i < usbHubCount; ++i)
                    {
                        // Adds i to the enum's underlying value, so hub i picks the member whose
                        // value is i past USB_HUB1.
                        USBPortChangingSetupList.Add(ResourceUSBPortChangingSetup.UIType.USB_HUB1 + i);
                    }
                }
            }
        }

        private void UpdateUsbPortChangingSetupList()
        {
            FSLogger.InfoC("UpdateUsbPortChangingSetupList");
            // Clearing first keeps repeated calls from duplicating entries; USB always leads and
            // BACK always closes the list.
            USBPortChangingSetupList.Clear();
            USBPortChangingSetupList.Add(ResourceUSBPortChangingSetup.UIType.USB);
            AddUsbPortChangingSetupListElemets();
            USBPortChangingSetupList.Add(ResourceUSBPortChangingSetup.UIType.BACK);
            iUSBPortChangingSetupMaxCount = USBPortChangingSetupList.Count;

            // Elements is rebuilt with one element per list entry in the same order, so an index
            // means the same option in both.
            Elements = new Element[iUSBPortChangingSetupMaxCount];
            for (int i = 0; i < iUSBPortChangingSetupMaxCount; ++i)
            {
                Elements[i] = new USBPortChangingSetupElement(this, USBPortChangingSetupList[i]);
            }
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            base.UpdateByOnShow();
            // Re-syncs CurrentElement with the stored value each time the layer is shown.
            UpdateCurrentElement();
            UpdateItem();
        }
    }

    internal sealed class USBPortChangingSetupElement : SettingAcceleratorElementBase
    {
        private readonly ResourceUSBPortChangingSetup.UIType uiType;
        public USBPortChangingSetupElement(Entity parent, ResourceUSBPortChangingSetup.UIType type) : base(parent)
        {
            uiType = type;
        }

        public override void Update()
        {
            // The resources depend only on the UI type, which is fixed when the element is
            // constructed.
            UIJson = ResourceUSBPortChangingSetup.GetUIResources(uiType);
        }
    }
}
