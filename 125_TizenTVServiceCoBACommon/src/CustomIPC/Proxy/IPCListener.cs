/*
 * Client-side callback listener that raises Received with each bundle delivered for its
 * registration. Exceptions thrown by subscribers are logged and never reach the dispatcher. The
 * once flag is passed to the base class unchanged.
 */
using System;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    public sealed class IPCListener : CallbackBase
    {
        public delegate void Callback(Tizen.Applications.Bundle e);
        public event Callback Received;

        public IPCListener(bool once = false) : base((int)MethodId.Callback, once)
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }
        internal override void OnReceivedEvent(Tizen.Applications.Bundle bundle)
        {
            try
            {
                if (Received != null)
                {
                    Received(bundle);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
