using System;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Facts about the running CoBA program that logs name: the version of its package.
    /// </summary>
    public static class FSSystemUtil
    {
        /// <summary>The version of the running app's package; "" where the platform does not know it.</summary>
        public static string AppVersion
        {
            get
            {
                try
                {
                    return PackageManager.GetPackage(Tizen.Applications.Application.Current.ApplicationInfo.PackageId)?.Version ?? "";
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
    }
}
