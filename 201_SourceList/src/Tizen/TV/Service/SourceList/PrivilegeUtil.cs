/*
 * Checks through Cynara whether the current process holds the internal platform privilege. The
 * constructor starts Cynara, then reads the process SMACK label and the uid, and passes them with
 * an empty client session to each check. The finalizer ends the Cynara session. SourceList keeps
 * one static instance and calls PrivilegeChecker before each native call.
 */
using System;
using static Interop.SourceAPI;
using System.IO;
using Tizen.TV.Security.Privilege;


///<summary>
/// Provides how to use the Tizen TV Service source list APIs.
///</summary>
namespace Tizen.TV.Service.SourceList
{
    /// <summary>
    /// The privilege class to check source list privilege
    /// </summary>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    internal class PrivilegeUtil
    {
        /// <summary>
        /// The Privilege constructor
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        internal PrivilegeUtil()
        {
            // A nonzero result aborts construction; since SourceList builds this in a static field
            // initializer, the failure surfaces as a TypeInitializationException on first use.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info(logTag, "Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
        }

        /// <inheritdoc/>
        ~PrivilegeUtil()
        {
            Cynara.CynaraFinish();
        }

        /// <summary>
        /// The PrivilegeChecker function
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        internal void PrivilegeChecker()
        {
            try
            {
                Log.Info(logTag, "PrivilegeChecker");
                // Only a return value of 2 counts as granted; any other value throws
                // MethodAccessException, which SourceList methods rewrap as "Access Denied".
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, "http://tizen.org/privilege/internal/default/platform") == 2)
                {
                    Log.Info(logTag, "Cynara check success");
                } else {
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            } catch (ObjectDisposedException e) {
                // A disposed-object failure is reported as an initialization failure, with the
                // original exception kept as the inner one.
                throw new Exception("Cynara Initialization Fail", e);
            }
        }
        private string clientSession = "";
        private string smackLabel;
        private string uid;
        private const string logTag = "dotnet-sourcelist";
    }
}
