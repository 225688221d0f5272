/*
 * Tracks whether any mounted USB device carries the skip signature that lets DotnetPolicyChecker
 * answer PASS without validation. The status is computed once in the constructor and recomputed on
 * every UsbConnected event, by calling the native check_signature on each device's mount path. The
 * handler is kept in a field so the finalizer can detach the same delegate instance.
 */
namespace DotnetPolicyChecker
{
    using System;
    using System.Runtime.InteropServices;
    using Tizen;
    using Tizen.TV.System;
    using Tizen.TV.System.Manager;

    /// <summary>
    /// Class of <c>SignatureChecker</c> in DotnetPolicyChecker namespace which will check include Dll Validator Skip Signature
    /// </summary>
    internal class SignatureChecker
    {
        /// <summary>
        /// Delegate for dynamically registering and unregistering events that handle <c>UsbDevice.UsbConnected</c>.
        /// </summary>
        internal System.EventHandler<UsbDeviceActionEventArgs> UsbDeviceCB;

        /// <summary>
        /// The method declared in  the dll library to check a signature.
        /// </summary>
        /// <param name="mountPath">mountPath</param>
        [DllImport("libdotnet_plugin.so", EntryPoint = "check_signature")]
        internal static extern bool check_signature(string mountPath);

        /// <summary>
        /// CurrentSignatureStatus's property.
        /// </summary>
        internal SignatureStatus CurrentSignatureStatus { get; set; } = SignatureStatus.NotExist;

        /// <summary>
        /// The constructor. When UsbConnected, it oparates <c> UsbDevice_UsbConnected </c>
        /// </summary>
        internal SignatureChecker()
        {
            // The status is set before subscribing, so a device already mounted at startup is
            // found without waiting for a connect event.
            CurrentSignatureStatus = IsExistDllValidatorSkipSignature();
            UsbDeviceCB = new System.EventHandler<UsbDeviceActionEventArgs>(UsbDevice_UsbConnected);
            UsbDevice.UsbConnected += UsbDeviceCB;
        }

        /// <summary>
        /// The Destructor. It operates when the instance is removed.
        /// </summary>
        ~SignatureChecker()
        {
            UsbDevice.UsbConnected -= UsbDeviceCB;
        }

        /// <summary>
        /// The method is called in the event handler for handles UsbConnected event.
        /// </summary>
        /// <param name="sender">An event source</param>
        /// <param name="e">event information to send to registered event handlers</param>
        private void UsbDevice_UsbConnected(Object sender, UsbDeviceActionEventArgs e)
        {
            Log.Info(ComData.LogTag, "USB Connected - Check Dotnet Signatures again." + e.UsbDevice.GetDeviceName());
            // Only connect events trigger a rescan; nothing here reacts to a device being removed.
            CurrentSignatureStatus = IsExistDllValidatorSkipSignature();
        }

        /// <summary>
        /// The method is to check Dll Validator Skip Signature.
        /// </summary>
        private SignatureStatus IsExistDllValidatorSkipSignature()
        {
            System.Collections.Generic.List<UsbDeviceData> usbList = UsbDevice.GetDeviceList();

            // A missing or empty device list gives FailToGet rather than NotExist.
            // DotnetPolicyChecker tests only for Exist, so both values mean full validation.
            if (usbList == null || usbList.Count == 0)
            {
                Log.Error(ComData.LogTag, "There is no mounted usbDevice");
                return SignatureStatus.FailToGet;
            }

            // Devices are scanned in list order, and the first mount path for which
            // check_signature returns true ends the search. Devices with a blank mount path are
            // skipped.
            foreach (UsbDeviceData device in usbList)
            {
                string mountPath = device.GetMountPath();
                if (!String.IsNullOrWhiteSpace(mountPath))
                {
                    bool isExist = check_signature(mountPath);
                    if (isExist)
                    {
                        Log.Info(ComData.LogTag, "Find the Dll Validator Skip Signature.");
                        return SignatureStatus.Exist;
                    }
                }
            }

            Log.Info(ComData.LogTag, "Can't Find the  Dll Validator Skip Signature.");
            return SignatureStatus.NotExist;
        }
    }
}
