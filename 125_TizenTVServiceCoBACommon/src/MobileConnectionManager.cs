/*
 * Singleton front end that chooses a connection control by MobileConnectionType and forwards
 * register, unregister and send calls to it. The map from type to control is a static readonly
 * dictionary built with one OCF and one MSF control. Every public method resolves the control
 * through GetConnectionControl. When the type has no entry the method returns false; otherwise it
 * returns the control's own result.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public class MobileConnectionManager : Singleton<MobileConnectionManager>
    {
        private MobileConnectionManager() { }

        ~MobileConnectionManager() { }

        /// <summary>
        /// Being static, the two controls are created once at type initialization, apart from the
        /// singleton instance, and the same objects serve every caller.
        /// </summary>
        private static readonly Dictionary<MobileConnectionType, MobileConnectionControlBase> dicConnectionControl = new Dictionary<MobileConnectionType, MobileConnectionControlBase>()
        {
            [MobileConnectionType.OCF] = new OCFConnectionControl(),
            [MobileConnectionType.MSF] = new MSFConnectionControl()
        };

        public bool RegisterMobileConnectionHandler(IMobileConnectionListner handler, MobileConnectionType type, string channelName, string eventName = null)
        {
            FSLogger.DebugC("RegisterMobileConnectionHandler");
            // channelName and eventName are passed through unchecked; the chosen control decides
            // how to handle them.
            if (GetConnectionControl(type, out var control))
            {
                return control.RegisterConnectionHandler(handler, channelName, eventName);
            }
            return false;
        }

        public bool UnregisterMobileConnectionHandler(IMobileConnectionListner handler, MobileConnectionType type, string channelName, string eventName = null)
        {
            FSLogger.DebugC("UnregisterMobileConnectionHandler");
            if (GetConnectionControl(type, out var control))
            {
                return control.UnregisterConnectionHandler(handler, channelName, eventName);
            }
            return false;
        }

        public bool Send(MobileConnectionType connectionType, string sendData, string channelName, string eventName = null)
        {
            FSLogger.InfoC("connectionType[%s1], channelName[%s2]", FSLogger.GetEnumName(connectionType), channelName);
            if (GetConnectionControl(connectionType, out var control))
            {
                return control.Send(sendData, channelName, eventName);
            }
            else
            {
                FSLogger.ErrorC("Failed to get control. %s1. Can't send data", FSLogger.GetEnumName(connectionType));
                return false;
            }
        }

        /// <summary>
        /// Returns true with control set only when type has an entry. Otherwise control stays null
        /// and the result is false, including when an exception is caught and logged.
        /// </summary>
        private bool GetConnectionControl(MobileConnectionType type, out MobileConnectionControlBase control)
        {
            control = null;
            try
            {
                // Any type value other than the two keys added above ends here.
                if (!dicConnectionControl.ContainsKey(type))
                {
                    FSLogger.ErrorC("Invalid MobileConnectionType [%s1]", FSLogger.GetEnumName(type));
                    return false;
                }

                if (!dicConnectionControl.TryGetValue(type, out var dicCtr))
                {
                    FSLogger.ErrorC("Failed to TryGetValue");
                    return false;
                }
                control = dicCtr;
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
    }
}
