/*
 * Decides whether an application's screen may be moved and scaled. At construction it queries
 * installed applications for one metadata key, putting ids whose value is "false" into an
 * exception list and ids whose value is "true" into a support list. IsSupport then combines these
 * lists with static block and suffix allow lists and with the application type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;

namespace VisualController
{

    class FlexMoveApps
    {
        private List<string> ExceptAppListByMeta = new List<string>();
        private List<string> SupportAppListByMeta = new List<string>();

        public FlexMoveApps()
        {
            CreateFlexMoveMetaAppList();
        }

        void CreateFlexMoveMetaAppList()
        {
            string key = DEFINE.META_KEY_SCALE_POSITION_SUPPORT;
            LOG.E($"Search apps for metadata({key})");
            foreach (var app in GetMetaDataAppList(key, "false"))
            {
                LOG.E($"{app.ApplicationId} (false)");
                ExceptAppListByMeta.Add(app.ApplicationId);
            }
            foreach (var app in GetMetaDataAppList(key, "true"))
            {
                LOG.E($"{app.ApplicationId} (true)");
                SupportAppListByMeta.Add(app.ApplicationId);
            }
        }

        private IEnumerable<ApplicationInfo> GetMetaDataAppList(string metaKey, string value)
        {
            var filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(metaKey, value);

            // Runs the async query on a pool thread and blocks on its result, so the constructor
            // waits for both queries; a failure surfaces from Result as an AggregateException.
            return Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins. An empty id is refused. With the
        /// unsupported-app flag off, every other id is accepted. Otherwise metadata "true" beats
        /// metadata "false", which beats the block list, which beats the suffix allow list. Web
        /// apps are refused, and anything left is accepted.
        /// </summary>
        public bool IsSupport(string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                LOG.E($"appID : {appId}");
                return false;
            }

            // The type is only logged before the flag check; it is used by the web app test at the
            // end.
            string appType = Utils.GetAppInfoByAppId(appId);
            LOG.E($"appId: {appId} , appType: {appType}");

            if (DEFINE.ENABLE_PROCESS_UNSUPPORTED_APPS == false)
                return true;

            if (SupportAppListByMeta.Contains(appId))
                return true;

            if (ExceptAppListByMeta.Contains(appId))
                return false;

            if (AppList.BlackListFlexMove.Contains(appId))
                return false;

            // Takes the suffix including the dot, for example ".foo" from "a.b.foo"; an id with no
            // dot has an empty suffix.
            int lastDot = appId.LastIndexOf('.');
            string lastText = lastDot >= 0 ? appId.Substring(lastDot) : string.Empty;
            if (AppList.WhiteListFlexMoveLastText.Contains(lastText))
            {
                LOG.E($"Contain WhiteListFlexMoveLastText: {lastText}");
                return true;
            }

            if (appType == DEFINE.APP_TYPE_WEBAPP)
            {
                LOG.E($"Not support webapp");
                return false;
            }
            return true;
        }
    }
}
