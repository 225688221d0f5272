/*
 * Watches the platform package manager for install, uninstall and update progress of the shared
 * plugin package and ignores every other package id. When an install or update reaches Completed,
 * the parental-lock and tune wrappers re-initialise their plugin and server data is fetched again.
 * Uninstall events are only logged. Init subscribes the three handlers to the static
 * PackageManager events and DeInit removes them, so the two calls should be paired.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class CBPackageManager
    {
        /// <summary>
        /// A single shared instance, created when the type is first used; callers reach it through
        /// Instance.
        /// </summary>
        private static readonly CBPackageManager instance = new CBPackageManager();

        public CBPackageManager() { }

        public static CBPackageManager Instance
        {
            get { return instance; }
        }

        public void Init()
        {
            // Each Init call adds another subscription, so without a matching DeInit the handlers
            // would run once for every Init call.
            PackageManager.InstallProgressChanged += InstallEventHandler;
            PackageManager.UninstallProgressChanged += UninstallEventHandler;
            PackageManager.UpdateProgressChanged += UpdateEventHandler;
        }

        public void DeInit()
        {
            PackageManager.InstallProgressChanged -= InstallEventHandler;
            PackageManager.UninstallProgressChanged -= UninstallEventHandler;
            PackageManager.UpdateProgressChanged -= UpdateEventHandler;
        }

        private void InstallEventHandler(object sender, PackageManagerEventArgs args)
        {
            // Any exception is logged and swallowed here, so it does not propagate back into the
            // package event source.
            try
            {
                // A null or empty id, or any other package, ends the handler before anything is
                // logged.
                if (string.IsNullOrEmpty(args.PackageId) || !"com.quavilor.tv.SAFCommonPlugin".Equals(args.PackageId))
                {
                    return;
                }

                FSLogger.InfoC("[CBHome] pkgId: %s1, pkgType:%s2, progress:%d1, eventState:%s3", args.Progress, args.PackageId, FSLogger.GetEnumName(args.PackageType), FSLogger.GetEnumName(args.State));

                if (args.State == PackageEventState.Completed)
                {
                    FSLogger.InfoC("[CBHome] SAFCommonPlugin install completed. try FetchData.");
                    // The wrappers are re-initialised first and the data fetch starts afterwards;
                    // the same sequence runs after an update.
                    ParentLockWrapper.Instance.ReInitPlugIn();
                    TuneWrapper.Instance.ReInitPlugIn();
                    ServerRequestMgr.Instance.FetchDataSRM(false);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                FSLogger.ErrorC("[CBHome] Exception Occurred : %s1", e.Message);
            }
        }

        private void UninstallEventHandler(object sender, PackageManagerEventArgs args)
        {
            try
            {
                if (string.IsNullOrEmpty(args.PackageId) || !args.PackageId.Equals("com.quavilor.tv.SAFCommonPlugin"))
                {
                    return;
                }

                // Uninstall events for the plugin are only logged, and no state is changed.
                FSLogger.InfoC("[CBHome] pkgId: %s1, pkgType:%s2, progress:%d1, eventState:%s3", args.Progress, args.PackageId, FSLogger.GetEnumName(args.PackageType), FSLogger.GetEnumName(args.State));
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] Exception Occurred : %s1", e.Message);
            }
        }

        private void UpdateEventHandler(object sender, PackageManagerEventArgs args)
        {
            try
            {
                if (string.IsNullOrEmpty(args.PackageId) || !args.PackageId.Equals("com.quavilor.tv.SAFCommonPlugin"))
                {
                    return;
                }

                // Only the Completed state triggers the re-initialisation; earlier progress events
                // only reach the log below.
                if (args.State == PackageEventState.Completed)
                {
                    FSLogger.ErrorC("[CBHome] SAFCommonPlugin update completed. try FetchData.");
                    ParentLockWrapper.Instance.ReInitPlugIn();
                    TuneWrapper.Instance.ReInitPlugIn();
                    ServerRequestMgr.Instance.FetchDataSRM(false);
                }

                FSLogger.InfoC("[CBHome] pkgId: %s1, pkgType:%s2, progress:%d1, eventState:%s3", args.Progress, args.PackageId, FSLogger.GetEnumName(args.PackageType), FSLogger.GetEnumName(args.State));
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] Exception Occurred : %s1", e.Message);
            }
        }
    }
}
