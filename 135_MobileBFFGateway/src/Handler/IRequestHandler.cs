/*
 * Contract for a disposable handler that answers a Request through a callback.
 */
using MobileBFF.Gateway.Model;
using System;

namespace MobileBFF.Gateway.Handler
{
    public interface IRequestHandler : IDisposable
    {
        void Handle(Request request, Action<Response> response);
    }
}
