using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// Provide used for interaction with system environment.
        /// </summary>
        internal static class SystemConfigUtil
        {
            /// <summary>
            /// Setenv API.
            /// </summary>
            /// <param name="name">The name of the variable.</param>
            /// <param name="val">NULL-terminated string to be set to the variable.</param>
            /// <param name="overwrite">A non-zero value changes the value of the variable.
            /// If a zero value and the variable exists nothing occurs on the variable and a 0 is returned. If the variable doesnt exist nothing occurs and a -1 is returned.</param>
            /// <returns>0 on success, -1 on error with errno.</returns>
            [DllImport("libc", EntryPoint = "setenv")]
            internal static extern int SetEnv(string name, string val, int overwrite);

            /// <summary>
            /// Getenv API.
            /// </summary>
            /// <param name="name">The name of the variable.</param>
            /// <returns>The value of an environment variable or NULL if there is no environment variable found for the name.</returns>
            [DllImport("libc", EntryPoint = "getenv")]
            internal static extern IntPtr GetEnv(string name);
        }
    }
}
