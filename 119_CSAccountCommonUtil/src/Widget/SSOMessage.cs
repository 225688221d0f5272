/*
 * Defines two EventArgs types: one carries only an opaque UserData object, and the other carries
 * an InputString together with an optional UserData.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace CSAccount.Common_Util.Widget
{
    public class SelectCancelAndPressReturnKeyEventArgs : EventArgs
    {
        public object UserData
        {
            get;
            set;
        }

        public SelectCancelAndPressReturnKeyEventArgs(object userData)
        {
            UserData = userData;
        }
    }

    public class SelectDoneBtnEventArgs : EventArgs
    {
        public string InputString
        {
            get;
            set;
        }

        public object UserData
        {
            get;
            set;
        }

        /// <summary>
        /// userData defaults to null when only the string is supplied.
        /// </summary>
        public SelectDoneBtnEventArgs(string inputString, object userData = null)
        {
            InputString = inputString;
            UserData = userData;
        }
    }
}
