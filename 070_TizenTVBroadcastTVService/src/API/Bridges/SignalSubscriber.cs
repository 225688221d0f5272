using System;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal partial class SignalSubscriber
    {
        /// <summary>
        /// Receives each signal from the connection and hands it, with the user data stored for
        /// its subscription, to the callback object; a signal nobody subscribed to is dropped.
        /// </summary>
        private static void OnSignalCallback(int signalId, int profileId, int subId, IntPtr data, int length)
        {
            var key = new SignalKey((SignalType)signalId, (Profile)profileId, (ushort)subId);
            object userData;
            lock (looker)
            {
                if (!UserDataMap.TryGetValue(key, out userData))
                {
                    Logger.Debug("no subscription for signal " + signalId);
                    return;
                }
            }
            byte[] bytes = new byte[Math.Max(0, length)];
            if (data != IntPtr.Zero && length > 0)
            {
                Marshal.Copy(data, bytes, 0, length);
            }
            m_callbackobj?.OnSignal((SignalType)signalId, (Profile)profileId, (ushort)subId, bytes, userData);
        }
    }
}
