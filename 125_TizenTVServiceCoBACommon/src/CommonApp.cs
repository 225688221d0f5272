/*
 * Answers whether an application is in the foreground, running or installed, and each public
 * method runs the privilege check first. The foreground test keeps shared static state guarded in
 * part by autolock: a recent-applications list refreshed at most once per 100000 units of
 * FSLogger.CurrentTime, and the id last found in the foreground. A query refreshes the list when
 * it is stale and answers from the cached id when one is set. It rejects ids absent from the list,
 * and only then asks the running context for the app's state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class CommonApp{
        
        /// <summary>
        /// Holds the id last found in the foreground, and empty means no cached answer; it is
        /// cleared on each successful list refresh and whenever the cache is stale.
        /// </summary>
        private static string foregroundApp = "";
        private static long checkTime = 0;

        private static IEnumerable<RecentApplicationInfo> recentApplicationsInfo = null;
        private static object autolock = new Object();

        public static bool IsForeground(string appId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            bool ret = _IsForeground(appId);
            return ret;
        }

        private static bool _IsForeground(string appId)
        {
            // check timeout
            if((FSLogger.CurrentTime() - checkTime ) > 100000){
                using (new CheckTime("GetRecentApplication"))
                {
                    lock (autolock){
                        try{
                            recentApplicationsInfo = ApplicationManager.GetRecentApplications();
                            if( recentApplicationsInfo == null ){
                                FSLogger.DebugC("GetRecentApplications is null");
                                // checkTime stays unchanged on this path, so the next call tries
                                // the refresh again.
                                return false;
                            }
                            // Stamping the time at each refresh keeps the cached foreground answer and the
                            // recent-app list valid for 100000 units of FSLogger.CurrentTime from the last refresh.
                            checkTime = FSLogger.CurrentTime();
                            foregroundApp = "";
                            foreach(RecentApplicationInfo ai in recentApplicationsInfo ){
                                FSLogger.DebugC("   Check Foreground : %s1", ai.ApplicationId );
                            }
                        }catch(Exception e){
                            FSLogger.Error(e);
                        }
                    }
                }
            }

            // check cachedata
            if((FSLogger.CurrentTime() - checkTime ) < 100000){
                // The cache records only a positive answer, so while it holds one app every other
                // id gets false without a state query.
                if(!string.IsNullOrEmpty(foregroundApp)){
                    bool ret = foregroundApp == appId;
                    FSLogger.DebugC(" IsForeground App:%s1, currentApp:%s2, ret:%s3", foregroundApp, appId, ret ? "T" : "F");
                    return ret;
                }
            }else{
                // Reached when the refresh above threw before restamping checkTime, or when
                // exactly 100000 units have elapsed, since neither test then matches.
                foregroundApp = "";
            }

            lock(autolock){
                // Uses the list from the last successful refresh, which may be older if refreshing
                // threw; a null list yields null here and so false.
                RecentApplicationInfo info = recentApplicationsInfo?.FirstOrDefault(data => data.ApplicationId.Equals(appId) );

                if(info == null)
                {
                    FSLogger.DebugC(" App /%s1/ is not found in RecentApp", appId);
                    return false;
                }
            }

            try
            {
                using(new CheckTime("IsForeground", true)){
                    // Any exception from creating or reading the running context is logged as not
                    // running and gives false.
                    using (var info = new ApplicationRunningContext(appId)){
                        FSLogger.DebugC("##IsForeground : %s1 %s2", appId, FSLogger.GetEnumName( info.State) );
                        if (info.State == ApplicationRunningContext.AppState.Foreground){
                            // Only a foreground state is cached, and any other state leaves
                            // foregroundApp as it was.
                            foregroundApp = appId;
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("##IsForeground : %s1 is not running : %s2",appId, e.Message );
            }
            return false;
        }

        public static bool IsRunning(string appId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                using(new CheckDeadlock("IsRunning")){
                    FSLogger.DebugC("appId: %s1", appId);
                    if (Tizen.Applications.ApplicationManager.IsRunning(appId))
                    {
                        FSLogger.DebugC("[%s1] is already running!", appId);
                        return true;
                    }
                }
            }catch (ArgumentException ex){
                // ArgumentException is logged at debug level, while other exceptions go through
                // FSLogger.Exception; both give false.
                FSLogger.DebugC("ArgumentException: %s1", ex.Message);
            }catch (Exception e){
                FSLogger.Exception(e);
            }
            return false;
        }

        public static bool IsInstalled(string appId){

            FSPrivilegeUtil.PrivilegeChecker();
            bool ret = false;
            try
            {
                using(new CheckDeadlock("IsInstalled")){
                    // A non-null result counts as installed and is disposed at once; an exception
                    // from the lookup is logged and leaves the answer false.
                    ApplicationInfo info =  ApplicationManager.GetInstalledApplication(appId);
                    if(info != null){
                        ret = true;
                        info.Dispose();
                    }                
                }
            }catch(Exception e){
                FSLogger.Error(e);
            }
            FSLogger.InfoC("  [%s1] - Installed:%s2", appId, ret ? "T" : "F");

            return ret;
        }

    }
}
