/*
 * Server-side handle for a client's callback registration, which a service uses to push a bundle
 * back over the callback port.
 */
using System;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public sealed class IPCListener : CallbackBase
    {
        private Port port;
        private WeakReference service;
        private bool valid = true;

        internal IPCListener(Port port, WeakReference service) : base((int)MethodId.Callback, false)
        {
            this.port = port;
            this.service = service;
        }

        /// <summary>
        /// Throws if no port is held, if the owning service was garbage collected, or if a
        /// once-only listener has already fired; otherwise it sends the callback header followed by
        /// the bundle.
        /// </summary>
        public void Invoke(Tizen.Applications.Bundle e)
        {
            if (null == port)
            {
                throw new NotConnectedSocketException();
            }
            if (!service.IsAlive)
            {
                throw new InvalidProtocolException();
            }

            if (once && !valid)
            {
                throw new InvalidCallbackException();
            }

            using (Parcel parcel = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.Callback, parcel, this);
                parcel.WriteBundle(e);
                parcel.Send(port);
                valid = false;
            }
        }
    }
}
