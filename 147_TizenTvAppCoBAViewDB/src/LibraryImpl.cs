/*
 * Supplies the BPI library's timer factory, creating a CSTimerImpl for the given milliseconds, and
 * holds the remote type that ImplDB.RemoteType reports.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;
using SQLite;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Library = Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class LibraryImpl : Library.LibraryBase
    {
        public override Library.CSTimer GetTimer(uint ms) => new CSTimerImpl(ms);
    }

    static class RemoteUtil
    {
        internal static RemoteType remoteType { get; set; }
    }
}
