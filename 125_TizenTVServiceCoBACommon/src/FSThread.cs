using System;
using Tizen.TV.Application;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This is class about FSThread.
    /// </summary>
    public class FSThread
    {
        /// <summary>
        /// sets name of thread
        /// </summary>
        public static void SetName(string name)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // Failure to set the name is only logged. The caller is not told, and its thread keeps
            // its current name.
            try
            {
                ThreadUtil.SetName(name);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to SetName %s1 : %s2", name, e.Message);
            }
        }

    }
}
