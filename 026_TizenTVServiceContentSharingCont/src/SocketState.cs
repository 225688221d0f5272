/*
 * Supplies the socket version as the installed package's version, read from the package manager
 * and cached once a non-empty value is found.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class SocketState
    {
        static string socketVersion = "";
        public static string SocketVersion
        {
            get
            {
                if (string.IsNullOrEmpty(socketVersion))
                {
                    Package m_package = PackageManager.GetPackage(Define.PACKAGE_ID);
                    string version = m_package?.Version;
                    // When the package or its version is missing, the empty value is returned
                    // uncached, so the next read retries the lookup.
                    if (string.IsNullOrEmpty(version))
                    {
                        FSLogger.Info("Package version is null or empty!");
                        return socketVersion;
                    }
                    else
                    {
                        FSLogger.Info("Set the version :" + version);
                        socketVersion = version;
                    }
                }
                return socketVersion;
            }
        }
    }
}
