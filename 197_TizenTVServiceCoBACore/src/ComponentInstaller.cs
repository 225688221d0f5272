/*
 * Installs and uninstalls TPK packages through PackageManager. An install is skipped when the
 * package already exists, and an uninstall is skipped when it does not. Existence is judged by
 * whether PackageManager.GetPackage throws. The answer is cached for the last queried id, and a
 * successful install or uninstall request clears that cache.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// existsCache and existsPackage are static and shared. One cached answer serves the
    /// packageId it was taken for until the cache is cleared.
    /// </summary>
    internal class ComponentInstaller {
        internal static bool existsCache;
        internal static bool existsPackage;
        /// <summary>
        /// Holds the package id that the cached answer belongs to. A query for a different id
        /// bypasses the cache and overwrites it.
        /// </summary>
        private static string existsCacheId;

        public static Boolean ExistComponentByPackageId(string packageId) {
            FSLogger.DebugC("ExistComponentByPackageId");
            try {
                FSLogger.DebugC("existsCache:%s1", s1: existsCache ? "T" : "F");
                if (existsCache && existsCacheId == packageId) {
                    return existsPackage;
                }

                // The returned package is not used; only whether GetPackage throws decides the
                // answer.
                Package package = PackageManager.GetPackage(packageId);
                existsPackage = true;
            } catch (Exception e) {
                FSLogger.DebugC(e.Message);
                existsPackage = false;
            }

            // A negative answer is cached too, so repeated checks for the same missing id skip
            // PackageManager until the cache is cleared.
            existsCache = true;
            existsCacheId = packageId;

            return existsPackage;
        }

        public static Boolean InstallTpkComponent(string packageId, string path) {
            try {
                FSLogger.DebugC("InstallTpkComponent");
                // A null or empty packageId skips the existence check, and the install proceeds
                // with path alone.
                if (!string.IsNullOrEmpty(packageId)) {
                    Boolean exist = ExistComponentByPackageId(packageId);
                    FSLogger.DebugC("exist:%s1", s1: exist ? "T" : "F");
                    // An already installed package returns false, the same value as a failed
                    // install.
                    if (exist) {
                        return false;
                    }
                }

                Boolean state = PackageManager.Install(path, PackageType.Tpk, InstallationMode.Normal);
                FSLogger.DebugC("path:%s1 state:%s2", s1: path, s2: state ? "T" : "F");
                if (!state) {
                    return false;
                }

                // Clears the cache so the next existence check queries PackageManager again.
                existsCache = false;
                return true;
            } catch (Exception e) {
                FSLogger.ErrorC(e.Message);
                return false;
            }
        }

        public static void UninstallTpkComponent(string packageId) {
            try {
                FSLogger.DebugC("UninstallTpkComponent");
                Boolean exist = ExistComponentByPackageId(packageId);
                FSLogger.DebugC("exist:%s1", s1: exist ? "T" : "F");
                if (!exist) {
                    return;
                }

                // The cache is cleared as soon as the request is accepted, without waiting for the
                // callback to report completion.
                Boolean state = PackageManager.Uninstall(packageId, UninstallEventCallback);
                FSLogger.DebugC("packageId:%s1 state:%s2", s1: packageId, s2: state ? "T" : "F");
                if (!state) {
                    return;
                }

                existsCache = false;
            } catch (Exception e) {
                FSLogger.ErrorC(e.Message);
                return;
            }
        }

        private static void UninstallEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress) {
            // Only the Completed state is logged; progress and other states are ignored.
            if (eventState == PackageEventState.Completed) {
                FSLogger.DebugC("%s1 Delete Completed!!!!!!!!!!!!!!!!!!!!!", s1: packageId);
            }
        }
    }
}
