/*
 * Event data that maps each PPType to whether it was agreed; the constructor stores the given
 * dictionary and AgreeStates returns that same instance.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.Enum;

namespace MimeVex.STComponent.Popups.PNGuide
{
    class PNEventArgs : EventArgs
    {
        private Dictionary<PPType, bool> agreeStates;

        public Dictionary<PPType, bool> AgreeStates
        {
            get { return agreeStates; }
        }

        internal PNEventArgs(Dictionary<PPType, bool> agreeStates)
        {
            this.agreeStates = agreeStates;
        }
    }
}
