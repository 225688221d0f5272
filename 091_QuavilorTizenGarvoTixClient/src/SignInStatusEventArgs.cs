using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// SignInStatusEventArgs contains the sign-in status event arguments.
    /// </summary>
    public class SignInStatusEventArgs : EventArgs
    {
        /// <summary>
        /// SignInStatusEventArgs contructor.
        /// </summary>
        internal SignInStatusEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current signed-in status.
        /// </summary>
        public bool IsSignedIn { get; internal set; }
    }
}
