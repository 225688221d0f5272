/*
 * Writes string values to vconf by key for the multiview controllers. Both NotiType values
 * currently lead to the same vconf write, so the type only changes the log line. A failed write is
 * logged and never thrown to the caller.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Common
{
    class Notifier : Singleton<Notifier>
    {
        private Notifier() : base()
        {
            FSLogger.Error();
        }

        public enum NotiType
        {
            VCONF = 0,
            ALL = 1
        }

        private void _SendVconf(String key, String value)
        {
            FSLogger.Error("MSprofileMajor0 ==== Set VCONF START " + key + " " + value + "====");
            try
            {
                // The return code is only logged, and any exception is caught, so Send completes
                // even when the write fails.
                int ret = Tizen.TV.System.Vconf.SetString(key, value);
                FSLogger.Error(String.Format("==== set vconf ret = {0} // -1 means error", ret));
            }
            catch(Exception e)
            {
                FSLogger.Error("==== Set VCONF Error " + e.Message + " ====");
            }
            FSLogger.Error("MSprofileMajor0 ==== Set VCONF   END " + key + " ====");
        }

        public void Send(String key, String value, NotiType type = NotiType.ALL)
        {
            FSLogger.Info("Send Messages Type " + type.ToString() + ", " + key + " = " + value);

            switch (type)
            {
                case NotiType.VCONF:
                    _SendVconf(key, value);
                    break;
                case NotiType.ALL:
                default:
                    _SendVconf(key, value);
                    break;
            }
        }
    }
}
