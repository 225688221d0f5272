/*
 * Carries one arbitrary object with an event; NumberPadView raises it with null when its pad
 * closes.
 */
using System;

namespace CSAccount.Common_Util.Widget
{
    public class InputBackEventArgs : EventArgs
    {
        public object UserData { get; set; }

        public InputBackEventArgs(object userData)
        {
            UserData = userData;
        }
    }
}
