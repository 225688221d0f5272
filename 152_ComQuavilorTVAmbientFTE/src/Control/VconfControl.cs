/*
 * Reads accessibility settings from vconf and subscribes to their changes. Creating the VconfInfo
 * singleton builds a VconfControl, whose constructor registers one callback for the enlarge key
 * and the TTS key. TTS changes are forwarded to PageController unless the device reports the
 * ambient-screen-lite custom feature, and enlarge changes are only logged. The read helpers log a
 * non-zero error code and still return the value Vconf produced.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.AmbientFTE.Common;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;


namespace Com.Quavilor.TV.AmbientFTE.Control
{
    /// <summary>
    /// A utility class that provides methods of vconf.
    /// </summary>
    class VconfInfo
    {
        public static VconfInfo Instance
        {
            get
            {
                return instance;
            }
        }
        public VconfInfo()
        {
            FSLogger.Error(" Init Vconf Info");
            // Instantiate vconf change noti callback functions
            VconfControl _vconfControl = new VconfControl();
        }


        /// <summary>
        /// Only value 1 (Black on White) yields true, so 2 (White on Black) returns false.
        /// </summary>
        public bool IsHighContrast()
        {
            // 0 : none, 1: Black on White, 2: White on Black
            if (GetVconfInt(ElementAttributes.DBKeys.HighContrast) != 1) return false;

            return true;
        }

        /// <summary>
        /// Enlarge is on only when the key holds exactly 1; any other value, including 0 after a
        /// failed read, gives false.
        /// </summary>
        public bool IsEnlarge()
        {
            if (GetVconfInt(ElementAttributes.DBKeys.Enlarge) != 1) return false;

            return true;
        }

        public bool IsTTS()
        {
            return GetVconfBool(ElementAttributes.TTS.DB_KEY);
        }

        // return vconf value of input vconfkey
        private int GetVconfInt(string key)
        {
            int value = 0;
            int errType = Vconf.GetInt(key, out value);
            if (errType != 0)
            {
                // Log that vconf key doesn't exist
                FSLogger.Error(string.Format("Fail to get vconf key {0} , error type : {1}", key, errType));
            }
            return value;
        }

        private bool GetVconfBool(string key)
        {
            bool value = false;
            int errType = Vconf.GetBool(key, out value);
            if (errType != 0)
            {
                // Log that vconf key doesn't exist
                FSLogger.Error(string.Format("Fail to get vconf key {0} , error type : {1}", key, errType));
            }
            return value;
        }

        internal string GetVconfString(string key)
        {
            return Vconf.GetString(ElementAttributes.Keys.DB_KEY_MODELID);            
        }

        /// <summary>
        /// The static initializer builds the instance, so its constructor registers the change
        /// callbacks when the class is first initialized.
        /// </summary>
        private static readonly VconfInfo instance = new VconfInfo();
    }

    /// <summary>
    /// Class that has methods for notifying changed system setting values to related UI infos.
    /// </summary>
    class VconfControl
    {
        public VconfControl()
        {
            FSLogger.Error(" Init Vconf Control");
            // Focus zoom
            Vconf.NotifyKeyChanged(ElementAttributes.DBKeys.Enlarge, this.VconfChangedCallback, global::System.IntPtr.Zero);

            Vconf.NotifyKeyChanged(ElementAttributes.TTS.DB_KEY, this.VconfChangedCallback, global::System.IntPtr.Zero);
        }

        private void VconfChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string key = Vconf.KeynodeGetName(ref keyNode);
            // The value is read as an int for every key. For the TTS key that int is what reaches
            // PageController, while the bool reading is only logged.
            int value = Vconf.KeynodeGetInt(ref keyNode);
            FSLogger.Error(key + " is changed to " + value.ToString() );

            if (key == ElementAttributes.TTS.DB_KEY)
            {
                FSLogger.Info(" TTS Status " + Vconf.KeynodeGetBool(ref keyNode).ToString());
                // The feature flag is queried on every TTS change, not cached.
                if (!Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_lite_support"))
                {
                    PageController.Instance.NotifyVconfKeyChanged(ElementAttributes.TTS.DB_KEY, value);
                }
            }
            else
            {
                FSLogger.Info("default case");
            }
        }
    }
}
