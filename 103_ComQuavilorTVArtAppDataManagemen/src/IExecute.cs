/*
 * A unit of work: Execute runs it, and OriginalContext, Response and State hold a synchronization
 * context, a callback and its argument.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public interface IExecute
    {
        void Execute();

        SynchronizationContext OriginalContext { get; set; }
        SendOrPostCallback Response { get; set; }
        object State { get; set; }

        new String ToString();
    }
}
