/*
 * Builds KPI log payloads for panel entry, service clicks, DEX clicks and website launches, and
 * sends them through KPILoggerUtil. The panel-entry payload is sent asynchronously and the others
 * synchronously. Each payload is a braces-wrapped list of key=value pairs separated by semicolons.
 * The click device lives in a static field that the SetClickDevice overloads set and the EV002 and
 * EV920 payloads read, so set it before those calls. Instance lazily creates one shared manager,
 * but the public constructor still lets other instances be made.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class PconTvKPIManager
    {
        private static PconTvKPIManager instance;

        public PconTvKPIManager()
        {
        }

        public static bool isFirstCollectKPI = false;

        private static readonly object _lock = new object();

        private static SSOUtil ssoutil = new SSOUtil();

        /// <summary>
        /// Click device code, 0 until a SetClickDevice overload runs. It is static, so all
        /// instances share one value.
        /// </summary>
        private static int mClickDevice = 0;

        public static PconTvKPIManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new PconTvKPIManager();
                        }
                    }
                }
                return instance;
            }
        }

        public void CollectKPILogLfdEV001(string serviceName)
        {
        }

        public void CollectKPILogEV001(int bookmarkCnt, int remotePcCnt, int dexCnt, int easyConnectPcCnt)
        {
            string loginId = ssoutil.GetLoginID();
            // Login flag is "1" whenever SSO returns any ID, and "0" only when GetLoginID returns
            // null.
            string loginStatus = (loginId == null) ? "0" : "1";
            // For example, bookmarkCnt 2, remotePcCnt 1, dexCnt 0 and easyConnectPcCnt 3 while
            // logged in give {login=1;bc=2;rpc=1;dc=0;epc=3}.
            string str = "{login=" + loginStatus + ";bc=" + bookmarkCnt.ToString() + ";rpc=" + remotePcCnt.ToString() + ";dc=" + dexCnt.ToString() + ";epc=" + easyConnectPcCnt.ToString() + "}";
            KPILoggerUtil.SendKpiLogAsync("ENTERRWPANEL", "EV001", str);            
        }

        public void CollectKPILogEV002(string serviceName)
        {            
            // Records the device from the last SetClickDevice call. For example, serviceName abc
            // after a mouse click gives {sv=abc;dv=} followed by the mouse code.
            string str = "{sv=" + serviceName + ";dv=" + mClickDevice.ToString() + "}";
            KPILoggerUtil.SendKpiLogSync("CLICKSERVICE", "EV002", str);            
        }

        public void CollectKPILogEV300(string dexId, int result, string errMessage)
        {
            // For example, dexId d1, result 0 and errMessage ok give {dexid=d1;rt=0;em=ok}. The
            // values are inserted unchanged.
            string str = "{dexid=" + dexId + ";rt=" + result.ToString() + ";em=" + errMessage + "}";
            KPILoggerUtil.SendKpiLogSync("DEXCLICK", "EV300", str);
        }

        public void CollectKPILogEV920(string url)
        {
            // Add http scheme when missing
            if (url.Contains(Uri.SchemeDelimiter) == false)
            {
                // A bare host name gains the http scheme so that Uri can parse it and Host yields
                // just that name. A URL that already contains :// is kept as given.
                url = Uri.UriSchemeHttp + Uri.SchemeDelimiter + url;
            }

            // A null url would already throw at Contains. Text that still is not a valid absolute
            // URI makes this constructor throw UriFormatException.
            Uri fullUri = new Uri(url);

            string domain = fullUri.Host;

            FSLogger.Info("Domain : " + domain + " --yh2");
            /* launch website url */
            string str = "{url=" + domain + ";dv=" + mClickDevice.ToString() + "}";
            FSLogger.Debug("CollectKPILogEV920 : " + str + " --yh2");
            KPILoggerUtil.SendKpiLogSync("SITEFROMPANEL", "EV920", str);      
        }

        public void SetClickDevice(Key keyInstance)
        {
            // Starts from undefined, so any device class other than mouse or keyboard stays
            // undefined. A remote control reports the keyboard class with the Remocon subclass,
            // which is why that subclass is tested inside the keyboard branch.
            mClickDevice = (int)TU_CLICK_DEVICE.DEVICE_UNDEFINED;
            if (keyInstance.DeviceClass == DeviceClassType.Mouse)
            {
                mClickDevice = (int)TU_CLICK_DEVICE.DEVICE_MOUSE;
            }
            else if (keyInstance.DeviceClass == DeviceClassType.Keyboard)
            {
                if (keyInstance.DeviceSubClass == DeviceSubClassType.Remocon)
                {
                    mClickDevice = (int)TU_CLICK_DEVICE.DEVICE_REMOTECONTROLLER;
                }
                else
                {
                    mClickDevice = (int)TU_CLICK_DEVICE.DEVICE_KEYBOARD;
                }
            }
            FSLogger.Info(string.Format("mClickDevcie : {0}", mClickDevice));
        }

        /// <summary>The click devices under the names the PC-on-screen plug-in (210) uses (touch after TU_CLICK_DEVICE's).</summary>
        public enum PCON_KPI_CLICK_DEVICE_CODE
        {
            CLICK_REMOTE = TU_CLICK_DEVICE.DEVICE_REMOTECONTROLLER,
            CLICK_MOUSE = TU_CLICK_DEVICE.DEVICE_MOUSE,
            CLICK_KEYBOARD = TU_CLICK_DEVICE.DEVICE_KEYBOARD,
            CLICK_TOUCH,
        }

        public void SetClickDevice(PCON_KPI_CLICK_DEVICE_CODE device)
        {
            // Stores the enum's numeric value, so CLICK_REMOTE, CLICK_MOUSE and CLICK_KEYBOARD
            // record the same codes as the Key-based overload.
            SetClickDevice((int)device);
        }

        public void SetClickDevice(int deviceTypeNum)
        {
            // No range check is made, so any integer becomes the device code that later payloads
            // report.
            mClickDevice = deviceTypeNum;
            FSLogger.Info(string.Format("mClickDevice : {0}", mClickDevice));
        }
    }
}
