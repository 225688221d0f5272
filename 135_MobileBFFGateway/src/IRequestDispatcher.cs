/*
 * Contract shared by the MSF and OCF dispatchers: initialize with readiness, publish status and
 * route raw request messages.
 */
using MobileBFF.Gateway.Model;
using System;

namespace MobileBFF.Gateway
{
    public interface IRequestDispatcher : IDisposable
    {
        void Init(int ready);
        void Dispose();
        void NotifyStatus(int status);
        void HandleRequest(string message, Action<Response> response);
    }
}
