using CSAccount.Common_Util;
using Tizen.TV.System;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Turns remote login advertising via the BLE manager on or off.
    /// </summary>
    public class SSOBLEAdvSet
    {
        /// <summary>
        /// The BLE app reads this memory key; 1 turns remote login advertising on and 0 turns it
        /// off.
        /// </summary>
        private static readonly string VCONF_ADV_SET_REMOTELOGIN = "memory/org.tizen.bleapp/remote_login_adv";
        public static void TurnOn()
        {
            SSOLogger.Start();
            SetValue(1);
        }
        public static void TurnOff()
        {
            SSOLogger.Start();
            SetValue(0);
        }

        /// <summary>
        /// Returns the Vconf.SetInt result when a write happens, and -1 when the stored value
        /// already matches and nothing is written.
        /// </summary>
        private static int SetValue(int enable)
        {
            Vconf.GetInt(VCONF_ADV_SET_REMOTELOGIN, out int value);
            // To avoid multiple set, check current value
            if (value != enable)
            {
                SSOLogger.Info($"Sent {nameof(VCONF_ADV_SET_REMOTELOGIN)} to {enable}");
                return Vconf.SetInt(VCONF_ADV_SET_REMOTELOGIN, enable);
            }
            else
            {
                return -1;
            }
        }

    }
}
