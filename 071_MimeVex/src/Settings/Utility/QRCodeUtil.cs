/*
 * Builds a setup URL from a setup ID, a fresh eight-digit pin and either the Bluetooth address or
 * the screen name, renders it as a PNG QR code in the application's data directory, and returns
 * that file's path. GetQRCodeImage is the public entry point; it passes the size to a wrapper that
 * runs string building and then image generation inside a try/catch. Creating the pin also stores
 * it through VconfTool, so each call leaves a new pin behind.
 */
using System;
using System.IO;
using System.Text;
using Tizen.Applications;
using RendaVan.Common;
using ZenlaLix.Common;
using Tizen.Multimedia.Vision;
using Barcode = Tizen.Multimedia.Vision.BarcodeGenerator;
using Tizen.Network.Bluetooth;
using System.Security.Cryptography;
using Tizen.TV.System;

#pragma warning disable 1591
namespace MimeVex.Settings.Utility
{
    public static class QRCodeUtil
    {
        /// <summary>
        /// Callers can get three kinds of result: a file path on success, null when the image was
        /// not written or its generation threw, or an empty string when an exception escaped string
        /// building.
        /// </summary>
        public static string GetQRCodeImage(int width, int height)
        {
            return GetSmartThingsQRCodePath(width, height);
        }

        /// <summary>
        /// Returns smartThings QR code image path
        /// </summary>
        /// <returns> Returns smartThings QR code image path</returns>
        private static string GetSmartThingsQRCodePath(int width, int height)
        {
            Logger.Start();
            try
            {
                string qrString = GetSmartThingsQRCodeString();
                return CreateQRCodeImage(qrString, width, height);
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }

            return string.Empty;
        }

        private static string GetSmartThingsQRCodeString()
        {
           Logger.Start();
            string smartThingsGroup = "https://qr.devicesetup.example/?m=0AJK";
            string paramSetupId = "&s=";
            string paramPin = "&pn=";
            // The pin is generated and stored before the setup ID is checked, so a missing setup
            // ID still leaves a newly stored pin.
            string pin= GetRandomPin();
            string setupId = CommonUtility.GetSetupId();
            StringBuilder qrCodeParam = new StringBuilder();

            if (Extensions.IsNullOrEmpty(pin) || Extensions.IsNullOrEmpty(setupId))
            {
                Logger.Error("Cannot generate qrcode, invalid parameters");
                return null;
            }

            // BLE support decides which single value goes into the URL, the Bluetooth address or
            // the screen name. An empty value is logged but still appended.
            if (CommonUtility.IsBLESupport())
            {
                string paramTvBluetooth = "&b=";
                var btMAC = BluetoothAdapter.Address;
                Logger.Info("bt mac : " + btMAC);

                if (Extensions.IsNullOrEmpty(btMAC))
                {
                    Logger.Error("Cannot generate qrcode, invalid btMAC");
                }

                qrCodeParam.Append(paramTvBluetooth).Append(btMAC);
            }
            else
            {
                string paramTvName = "&d=";
                var tvName = VconfTool.GetScreenName();
                Logger.Info("tvName : " + tvName);
                if (Extensions.IsNullOrEmpty(tvName))
                {
                    Logger.Error("Cannot generate qrcode, invalid tvName");
                }

                qrCodeParam.Append(paramTvName).Append(tvName);
            }

            StringBuilder qrCodeData = new StringBuilder()
                    .Append(smartThingsGroup).Append(paramSetupId).Append(setupId)
                    .Append(qrCodeParam).Append(paramPin).Append(pin);

            // The logged text stops before the pin parameter, so the pin is not written to the
            // log.
            Logger.Info(string.Format("qrCodeData : {0}{1}{2}{3}", smartThingsGroup, paramSetupId, setupId, qrCodeParam));

            return qrCodeData.ToString();
        }

        private static string CreateQRCodeImage(string url, int width, int height)
        {
            Logger.Start();
            try
            {
                var qrCodePath = Application.Current.DirectoryInfo.Data + "/smartThings_QR.png";
                var configuration = new QrConfiguration(QrMode.Byte, ErrorCorrectionLevel.Low, 7);
                var imageConfiguration = new BarcodeImageConfiguration(width, height, qrCodePath, BarcodeImageFormat.Png);
                BarcodeGenerator.GenerateImage(url, configuration, imageConfiguration);
                if (File.Exists(qrCodePath))
                {
                    Logger.Info("qr image path : " + qrCodePath);
                    return qrCodePath;
                }
                else
                {
                    Logger.Error("qr image create failed.");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }
            return null;
        }

        private static string GetRandomPin()
        {
            Logger.Start();
            VconfErrorType ret;
            try
            {
                // GetInt32(90000000) yields 0 to 89999999, so adding 10000000 gives 10000000 to
                // 99999999: always eight digits with no leading zero.
                int randomPin = RandomNumberGenerator.GetInt32(90000000) + 10000000;
                Logger.Error("randomPin generated");
                // If storing the pin fails, the failure is logged, but the pin is still returned
                // and used in the URL.
                ret = VconfTool.SetQRCodeString(randomPin);
                if (ret != VconfErrorType.None)
                {
                    Logger.Error("Failed to set qr code string.");
                }
                return randomPin.ToString();
            }
            catch (Exception e)
            {
                Logger.Error("Exception message : " + e.Message);
            }
            return null;
        }
    }
}
#pragma warning restore 1591
