/*
 * Carries an MBR state change: its event type and the new and previous source, each of which
 * defaults to an undefined value.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class MbrStateChangedEventArgs : EventArgs
    {
        public MbrStateEvent EventType = MbrStateEvent.UNDEFINED;
        public SourceType Source = SourceType.Undefined;
        public SourceType OldSource = SourceType.Undefined;
    }
}
