/*
 * Event data for one launcher list change: the resulting list, the change type, the move flag and
 * the ids.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    public class LauncherListChangedEventArgs : EventArgs
    {
        public List<string> CurrentList;
        public ChangeType type;
        public bool move;
        public string id;
        public string newID;
    }
}
