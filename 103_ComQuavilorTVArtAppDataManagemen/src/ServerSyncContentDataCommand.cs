/*
 * Pulls home-screen, ambient, artwork, dynamic-thumbnail and account data through server request
 * objects, compares their versions with what DBControl and the Data* singletons hold, and queues
 * DataManager commands to write the differences. Execute blocks on SyncServerDataAsync, which runs
 * its steps in a fixed order: terms, auto free-trial message, mediator info, member type, home
 * screen, dynamic thumbnail, preinstalled and purchased content. SyncHomeAsync fans out per row
 * and per section to the section handlers, which share GetContentsInfoAsync and GetDetailsAsync.
 * The pageDictionary field prevents repeat detail requests within one run, and
 * latestDynamicThumbVersion carries the home response's thumbnail version into the thumbnail step.
 * Failures are marked by appending "_fail" to version strings so later equality checks miss, and a
 * final result command is queued from a finally block.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// Holds the sync parameters given at construction plus three pieces of run state:
    /// pageDictionary, which maps page IDs to versions already fetched or confirmed during the
    /// current run; latestDynamicThumbVersion; and the result object that collects change flags.
    /// Execute passes the stored fields to SyncServerDataAsync. FeaturedSectionAsync is the one
    /// helper that reads the isSupportArtStore field directly instead of taking it as a parameter.
    /// </summary>
    internal class ServerSyncContentDataCommand : CommandBase
    {
        /// <summary>
        /// The trigger that Execute hands to SyncServerDataAsync. Several skip checks further down
        /// only take effect while the type is None: the stored home version, the dynamic-thumbnail
        /// version, personal content sections and personal art-store categories.
        /// </summary>
        private readonly ServerSyncType mode;
        private readonly string currentLanguage;
        private readonly string subscriptionID;
        private bool isSupportArtStore;

        // <pageID, pageVersion>    request 필요한 page 목록 for details
        // home item get details 할때 같은 pageID가 여러개 있을 때, 1번만 api 요청하도록 변경
        private Dictionary<string, string> pageDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Dynamic-thumbnail version taken from the latest home-screen response in SyncHomeAsync.
        /// SyncDynamicThumbnailAsync compares it with the stored DB version and sends it to the
        /// server. It keeps its previous value, which is empty on a new instance, when the home
        /// request fails before the assignment.
        /// </summary>
        private string latestDynamicThumbVersion = string.Empty;
        /// <summary>
        /// Change flags, sync type and member type gathered during a run. SyncServerDataAsync hands
        /// the object to DataSyncResultContentCommand in its finally block, so consumers see
        /// whatever flags were set before a failure.
        /// </summary>
        private FrameContentDataSyncResult result = new FrameContentDataSyncResult();

        /// <summary>
        /// Only stores the parameters. No server or database work happens until Execute runs.
        /// </summary>
        internal ServerSyncContentDataCommand(ServerSyncType mode, string subscriptionID, string language, bool isSupportArtStore)
        {
            this.mode = mode;
            this.currentLanguage = language;
            this.subscriptionID = subscriptionID;
            this.isSupportArtStore = isSupportArtStore;
        }

        public override void Execute()
        {
            ArtLog.E("Execute+");
            try
            {
                // Runs the whole async sync on a thread-pool task and blocks the calling thread
                // until it finishes. Execute therefore returns only after the result command has
                // been queued. The Boolean returned by SyncServerDataAsync is discarded here, so
                // callers see the outcome only through the DataSyncResultContentCommand it queues.
                Task.Run(async () =>
                {
                    ArtLog.E("++");
                    await this.SyncServerDataAsync(this.mode, this.subscriptionID, this.currentLanguage, this.isSupportArtStore);
                    ArtLog.E("--");
                }).Wait();
            }
            catch (Exception e)
            {
                // Wait rethrows a faulted task as an AggregateException, so the logged text is the
                // wrapper's message rather than the inner exception's. SyncServerDataAsync catches
                // the exceptions raised inside its own try block.
                ArtLog.E(e.Message);
            }

            ArtLog.E("Execute-");
        }

        /// <summary>
        /// Derives the member type from the sync type when the trigger already implies it. Both
        /// cancel-state and subscription-state changes map to Member, and the nonmember cancel
        /// state maps to Nonmember. Every other type returns an empty string, which
        /// SyncServerDataAsync takes as the cue to ask the server through SyncSubscribeStatusAsync.
        /// Example: ChangedSubscriptionState gives Member with no server call, while None gives
        /// empty and triggers the call.
        /// </summary>
        private string GetMemberType(ServerSyncType syncType)
        {
            string memberType = string.Empty;

            switch (syncType)
            {
                case ServerSyncType.ChangedCancelState:
                case ServerSyncType.ChangedSubscriptionState:
                    memberType = ServerDefine.MemberType.Member;
                    break;
                case ServerSyncType.ChangedCancelStateNonmember:
                    memberType = ServerDefine.MemberType.Nonmember;
                    break;
                default:
                    ArtLog.I("default case");
                    break;
            }

            ArtLog.I($"{syncType}, {memberType}");
            return memberType;
        }

        /// <summary>
        /// Runs one full sync and returns whether the home-screen step succeeded. The other steps
        /// only set flags in result or queue commands, and they do not change the return value. An
        /// exception thrown inside the try block sets errorType to SyncServer and the return to
        /// false. The finally block queues DataSyncResultContentCommand in every case, so consumers
        /// receive one result per call.
        /// </summary>
        internal async Task<bool> SyncServerDataAsync(ServerSyncType syncType, string subscriptionID, string language, bool isSupportArtStore)
        {
            ArtLog.E($"[SyncArt] ++++++++++++++++++++ SyncAllContentDataAsync+ syncType [ {syncType} ], subscriptionID({subscriptionID}), language({language}), isSupportArtStore({isSupportArtStore}) ++++++++++++++++++++ ");

            bool ret = false;
            var errorType = ErrorDefine.ErrorType.None;

            try
            {
                // The sync type is recorded first, so it reaches the result even if a later step
                // throws.
                this.result.SyncType = syncType;
                ServerManager.Instance.SetServerSyncState(ServerSyncState.Start, syncType);
                // Page versions remembered by GetDetailsAsync only suppress repeat requests within
                // one run. Clearing them here makes every run re-check each page against the
                // database.
                this.pageDictionary.Clear();

                bool languageChanged = false;
                // A language change is only detected when a language is supplied and the stored
                // "Language" value can be read; otherwise languageChanged stays false. Example:
                // stored "en" with "ko" passed in gives true. That value forces mediator info, the
                // free-trial message, the home config, section categories and page details to be
                // re-fetched instead of skipped on equal versions.
                if (!string.IsNullOrEmpty(language))
                {
                    if (DBControl.Instance.GetBasicInfoValue(out string dbLanguage, "Language"))
                    {
                        this.result.ChangedLanguage = languageChanged = language != dbLanguage;
                        ArtLog.I($"[SyncArt][languageChanged] {languageChanged}");
                    }
                }

                bool isSSOLoginStatus = SSOControl.Instance.IsSSOLoginStatus();
                if (isSSOLoginStatus)
                {
                    if (DataUtil.IsNeedToPutTerms(out string terms, out string vconfFramePrivacyTerm))
                    {
                        if (!string.IsNullOrEmpty(terms))
                        {
                            ArtLog.I($"[SyncArt][PutTerms][{syncType}] if syncType is None, change to ChangedFramePrivacyDisclaimerAgree. send terms ");
                            // When the user is signed in and DataUtil reports terms to send, a
                            // plain refresh (None) is promoted to
                            // ChangedFramePrivacyDisclaimerAgree, and the start state is announced
                            // again with the new type. The promotion matters downstream.
                            // GetMemberType still returns empty for it, but SyncHomeAsync sends
                            // "null" as the home version, and SyncDynamicThumbnailAsync no longer
                            // takes its same-version skip.
                            if (syncType == ServerSyncType.None)
                            {
                                syncType = ServerSyncType.ChangedFramePrivacyDisclaimerAgree;
                                ServerManager.Instance.SetServerSyncState(ServerSyncState.Start, syncType);
                                this.result.SyncType = syncType;
                            }

                            // The stored FramePrivacyTerm basic-info value is updated only after
                            // the server accepts the terms. A failed request leaves the local
                            // value as it was.
                            var putTermsServer = new ServerPutTerms(terms);
                            if (await putTermsServer.RequestSyncServerDataAsync(false))
                            {
                                DataManager.Instance.RequestCommand(new DataUpdateBasicInfoCommand("FramePrivacyTerm", vconfFramePrivacyTerm));
                            }
                        }
                    }
                }

                // The free-trial message and mediator info are synced before the home step. Their
                // failures are only logged and do not affect the return value.
                await this.SyncAutoFreetrialMessage(languageChanged);
                await this.SyncMediatorInfo(languageChanged);

                // The member type comes from the sync type when possible. Only when that yields an
                // empty string does the server subscription status decide it, and only that
                // server-derived value is written into result.MemberType.
                var memberType = this.GetMemberType(syncType);
                if (string.IsNullOrEmpty(memberType))
                {
                    this.result.MemberType = memberType = await ServerManager.Instance.SyncSubscribeStatusAsync(isSSOLoginStatus, subscriptionID, languageChanged);
                }

                // On SSO logout, deletion of the user info is queued before the home sync, which
                // then runs with the member type just resolved.
                if (syncType == ServerSyncType.ChangeSSOStateLogout)
                {
                    ArtLog.I("[SyncArt] 0-1. ArtDataDeleteUserInfoCommand");
                    DataManager.Instance.RequestCommand(new DataDeleteUserInfoCommand());
                }

                // The home step must run before the thumbnail step, because SyncHomeAsync sets
                // latestDynamicThumbVersion, which SyncDynamicThumbnailAsync compares against the
                // DB and sends to the server. Only this call decides ret.
                ret = await this.SyncHomeAsync(syncType, language, languageChanged, isSSOLoginStatus, memberType, isSupportArtStore);

                // Dynamic thumbnail, preinstalled content and, when signed in, purchased content
                // follow. Exceptions from the thumbnail step never reach the catch below, because
                // SyncDynamicThumbnailAsync catches and logs its own.
                await this.SyncDynamicThumbnailAsync(syncType, languageChanged, memberType, isSupportArtStore);
                await ServerManager.Instance.CheckPreinstalledContentAsync();

                if (isSSOLoginStatus)
                {
                    await ServerManager.Instance.PurchasedContentAsync();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                errorType = ErrorDefine.ErrorType.SyncServer;
                ret = false;
            }
            finally
            {
                ArtLog.E($"[SyncArt] ---------------------------------- SyncAllContentDataAsync- ret: {ret} , langCode [ {language} ], result:{result.ToString()}---------------------------------------");
                // Queued from finally, so a result goes out for success, failure and exceptions
                // alike. A ret of false with ErrorType.None means the home step reported failure
                // without throwing.
                DataManager.Instance.RequestCommand(new DataSyncResultContentCommand(ret, errorType, result));
            }

            return ret;
        }

        /// <summary>
        /// Fetches mediator info with the stored version and queues a save only when something
        /// differs: the language changed, there is no stored version, or the stored version is
        /// unlike the server's. Example: DB "3" and server "4" set ChangedMediatorInfo and queue
        /// DataCompleteSyncMediatorInfoCommand, while DB "4" and server "4" with no language change
        /// do nothing. A failed request or an empty response returns early without touching result.
        /// </summary>
        private async Task SyncMediatorInfo(bool languageChanged)
        {
            // The read's success flag is ignored. A null or empty out value falls into the update
            // branch below, in the same way as a version mismatch.
            DBControl.Instance.GetBasicInfoValue(out string dbVersion, "MediatorInfo");

            var mediatorInfo = new ServerGetMediatorInfo(dbVersion);
            if (!await mediatorInfo.RequestSyncServerDataAsync(false))
            {
                ArtLog.E("[SyncArt][AutoFreetrialMessage] ServerSyncMediatorInfoCommand return false!");
                return;
            }

            if (string.IsNullOrEmpty(mediatorInfo.Response))
            {
                ArtLog.E("[SyncArt][AutoFreetrialMessage] Response is null!");
                return;
            }

            ArtLog.I("[SyncArt][MediatorInfo] DB Version(" + dbVersion + "), Server Version(" + mediatorInfo.Info.Version + ")");

            if (languageChanged || string.IsNullOrEmpty(dbVersion) || dbVersion != mediatorInfo.Info.Version)
            {
                this.result.ChangedMediatorInfo = true;
                DataManager.Instance.RequestCommand(new DataCompleteSyncMediatorInfoCommand(mediatorInfo));
            }
        }

        /// <summary>
        /// Same pattern as SyncMediatorInfo for the auto free-trial message, with forcedUpdate
        /// carrying languageChanged. The versions are logged before the success check, and a failed
        /// request returns without setting ChangedAutoFreetrialMessage. Example: DB empty and
        /// server "2" queue DataCompleteSyncAutoFreeTrialMessageCommand even without a language
        /// change.
        /// </summary>
        private async Task SyncAutoFreetrialMessage(bool forcedUpdate)
        {
            DBControl.Instance.GetBasicInfoValue(out string dbVersion, "AutoFreetrialMessageVersion");

            var serverAutoFreetrialMessage = new ServerGetAutoFreeTrialMessage(dbVersion);
            var isSuccess = await serverAutoFreetrialMessage.RequestSyncServerDataAsync(false);

            ArtLog.I($"[SyncArt][AutoFreetrialMessage]({isSuccess}), DB Version({dbVersion}), Server Version({serverAutoFreetrialMessage.Version})");
            if (!isSuccess)
            {
                ArtLog.E("ServerGetAutoFreetrialMessage return false!");
                return;
            }

            if (forcedUpdate || string.IsNullOrEmpty(dbVersion) || dbVersion != serverAutoFreetrialMessage.Version)
            {
                this.result.ChangedAutoFreetrialMessage = true;
                DataManager.Instance.RequestCommand(new DataCompleteSyncAutoFreeTrialMessageCommand(serverAutoFreetrialMessage));
            }
        }

        /// <summary>
        /// Refreshes the dynamic-thumbnail groups and fills the personalised entries from per-item
        /// personal requests before saving the whole edited response as JSON. A failed request, an
        /// unexpected response shape or a failing personal item returns without saving anything.
        /// Exceptions are logged rather than rethrown, so this step never changes
        /// SyncServerDataAsync's result.
        /// </summary>
        private async Task SyncDynamicThumbnailAsync(ServerSyncType syncType, bool changedLanguage, string memberType, bool isSupportArtStore)
        {
            try
            {
                DBControl.Instance.GetBasicInfoValue(out string dbVersion, "DynamicThumbnailVersion");

                // Skips only when all three conditions hold: no language change, the version from
                // the home response equals the stored one, and the trigger is None. Example: home
                // said "7", DB holds "7" and type is None, so the step skips. With DB "6", or with
                // any other sync type, the request goes out with version "7".
                if (changedLanguage == false && this.latestDynamicThumbVersion == dbVersion && syncType == ServerSyncType.None)
                {
                    ArtLog.E("[DynamicThumb] same version(" + this.latestDynamicThumbVersion + ") skip!");
                    return;
                }

                ArtLog.E($"[DynamicThumb][{changedLanguage}][{syncType}] latestVersion({this.latestDynamicThumbVersion}), dbVersion({dbVersion})");
                var dynamicThumbnail = new ServerGetDynamicThumbnail(memberType, isSupportArtStore, this.latestDynamicThumbVersion);
                if (!await dynamicThumbnail.RequestSyncServerDataAsync(false))
                {
                    ArtLog.E("[DynamicThumb] server sync fail!");
                    return;
                }

                // The response must contain exactly two DynamicThumbnailInfo groups. Any other
                // count, including zero, abandons the step with nothing saved.
                if (dynamicThumbnail.Response == null || dynamicThumbnail.Response.DynamicThumbnailInfo == null || dynamicThumbnail.Response.DynamicThumbnailInfo.Count != 2)
                {
                    ArtLog.E("[DynamicThumbnail] info is null or count is not 2!");
                    return;
                }

                // Starts true when the language changed, and becomes true once any personal item
                // resolves. This flag, not the success of the whole step, is what
                // DataCompleteSyncDynamicThumbnailCommand receives.
                bool isSuccessSync = changedLanguage;

                foreach (var dynamicThumb in dynamicThumbnail.Response.DynamicThumbnailInfo)
                {
                    ArtLog.E($"[DynamicThumbnail][{dynamicThumb.Type}] {dynamicThumb.Items?.Count}");
                    foreach (var item in dynamicThumb.Items)
                    {
                        // Only PersonalSubctgFeaturedCuration and FeaturedPersonalPlaylist items
                        // need a per-item personal request. Every other item is kept exactly as
                        // the server delivered it.
                        if (item.Type != ServerDefine.DynamicThumbnailItemType.PersonalSubctgFeaturedCuration && item.Type != ServerDefine.DynamicThumbnailItemType.FeaturedPersonalPlaylist)
                        {
                            ArtLog.I("    [item] Type(" + item.Type + "), LinkInfo(" + item.LinkInfo + "), DynamicType(" + item.DynamicType + ")");
                            continue;
                        }

                        var personal = new ServerGetHomescreenConfigPersonal(memberType, isSupportArtStore, ServerDefine.DynamicThumbnailSectionID, item.LinkInfo, item.DynamicType);
                        // A failure for one personal item abandons the whole step, including items
                        // already filled in this loop, so nothing from this run is saved.
                        if (!await personal.RequestSyncServerDataAsync(false))
                        {
                            ArtLog.E("    [item] Type(" + item.Type + "), LinkInfo(" + item.LinkInfo + "), DynamicType(" + item.DynamicType + ") personal item server sync fail!");
                            return;
                        }

                        if (personal.PersonalResponse == null || personal.PersonalResponse.items == null)
                        {
                            ArtLog.E("    [item] Type(" + item.Type + "), LinkInfo(" + item.LinkInfo + "), DynamicType(" + item.DynamicType + ") PersonalResponse is null / items is null error!");
                            return;
                        }

                        // The playlist type needs three thumbnails and the curation type needs
                        // one. The personal response must return at least that many items or the
                        // step is abandoned. Example: a playlist answer with 2 items fails, while
                        // one with 5 passes.
                        int count = item.Type == ServerDefine.DynamicThumbnailItemType.FeaturedPersonalPlaylist ? 3 : 1;
                        if (personal.PersonalResponse.items.Count < count)
                        {
                            ArtLog.E($"    [item] Type({item.Type}), LinkInfo({item.LinkInfo}), DynamicType({item.DynamicType})  items.count({personal.PersonalResponse.items.Count}) error!");
                            return;
                        }

                        ArtLog.E($"    [item] Type({item.Type}), LinkInfo({item.LinkInfo}=>{personal.PersonalResponse.LinkID}), DynamicType({item.DynamicType}) MainText({item.MainText}=>{personal.PersonalResponse.SectionName}), Count({item.Count}=>{personal.PersonalResponse.items.Count})!");
                        isSuccessSync = true;

                        // The item is rewritten in place with the personal response's link ID,
                        // section name and full item count. The whole response is serialised
                        // afterwards, so these edits are what gets stored. Count is the total
                        // returned, not the number of URLs copied.
                        item.LinkInfo = personal.PersonalResponse.LinkID;
                        item.MainText = personal.PersonalResponse.SectionName;
                        item.Count = personal.PersonalResponse.items.Count;

                        // i counts only non-empty playlist URLs, and the loop stops once count of
                        // them are added. Example with count 3 and URLs [a, empty, b, c, d]: a is
                        // added (i goes 1 to 2), the empty one is skipped, b is added (2 to 3),
                        // and c is added and 3 == 3 breaks. ThumbURL gains a, b and c.
                        int i = 1;
                        foreach (var platlist in personal.PersonalResponse.items)
                        {
                            if (!string.IsNullOrEmpty(platlist.PlaylistURL))
                            {
                                ArtLog.I($"        [{i}] {platlist.PlaylistURL}");
                                item.ThumbURL.Add(platlist.PlaylistURL);
                                if (i++ == count)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                ArtLog.I($"        [{i}] PlaylistURL IsNullOrEmpty ");
                            }
                        }

                        // Blocks the current thread for 100 ms after each personal item before the
                        // next request starts.
                        Task.Delay(100).Wait();
                    }
                }

                // Reached only when every personal item resolved or none was needed. The edited
                // response is serialised with JsonConvert and queued together with the server's
                // thumbnail version.
                this.result.ChangedDynamicThumbnail = true;
                var thumbInfo = JsonConvert.SerializeObject(dynamicThumbnail.Response);
                DataManager.Instance.RequestCommand(new DataCompleteSyncDynamicThumbnailCommand(dynamicThumbnail.Version, thumbInfo, isSuccessSync));
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Syncs the home-screen config and every section it lists. It returns false when the
        /// HomescreenConfig request fails, or when the ambient-only update fails on the
        /// same-version path. On the full path it returns true, and section failures show up
        /// instead as rows or the home config not being saved. Exceptions are logged and rethrown
        /// to SyncServerDataAsync, which turns them into a SyncServer error.
        /// </summary>
        private async Task<bool> SyncHomeAsync(ServerSyncType syncType, string language, bool changedLanguage, bool isSSOLoginStatus, string memberType, bool isSupportArtStore)
        {
            try
            {
                ArtLog.E($"[arthome][start] +++++++++ syncType({syncType}),language({language}),language({changedLanguage}),isSSOLogin({isSSOLoginStatus}),memberType({memberType}),isSupportArtStore({isSupportArtStore})+++++++++++");

                // The ambient request objects are built before any request, so the section
                // handlers below always receive non-null objects even when ambient is unsupported
                // or switched off. Inside the ambient block they are rebuilt from the placement
                // result, and the out flag from these first constructions is overwritten later.
                var placementData = new AmbientServerGetPlacement();
                bool isSuccessSync;
                var contentAppData = new AmbientServerGetContentApp(placementData.ContentApps, out isSuccessSync, DataUtil.GetUseNetworkContentIDs());
                var contentArtData = new AmbientServerGetContentArt(placementData.ArtApps, out isSuccessSync);

                ArtLog.E($"[arthome][ambient] IsChecked({AmbientServerGetConfig.IsChecked}), IsOn({AmbientServerGetConfig.IsOn})");
                // IsChecked and IsOn are read as static members, so whatever the config request
                // leaves there is seen by later runs. The request is skipped while IsChecked is
                // true or the device does not support ambient.
                if (!AmbientServerGetConfig.IsChecked && SystemInfoUtil.IsSupportAmbient())
                {
                    var configData = new AmbientServerGetConfig();
                    await configData.RequestSyncServerDataAsync(false);
                }

                if (AmbientServerGetConfig.IsOn && SystemInfoUtil.IsSupportAmbient())
                {
                    // The wallpaper year is fetched only when the preference is missing or empty,
                    // and the server's answer is then handed to WallpaperUtil.
                    if (!PreferenceUtil.GetPreference(PreferenceKeyDefine.WallpaperServerYear, out string year) || year == string.Empty)
                    {
                        var wallpaperYear = new AmbientServerGetWallpaperYear();
                        await wallpaperYear.RequestSyncServerDataAsync(false);
                        WallpaperUtil.UpdateWallpaperYear(wallpaperYear.serverYear);
                    }

                    bool placementRet = await placementData.RequestSyncServerDataAsync(false);
                    // The content-app and content-art objects are built from the placement just
                    // fetched. Their constructors report through isSuccessSync whether there is
                    // anything to request, and a false value skips that request, leaving its ret
                    // at false.
                    contentAppData = new AmbientServerGetContentApp(placementData.ContentApps, out isSuccessSync, DataUtil.GetUseNetworkContentIDs());
                    bool contAppRet = false;
                    if (isSuccessSync)
                    {
                        contAppRet = await contentAppData.RequestSyncServerDataAsync(false);
                    }
                    else
                    {
                        ArtLog.E("[arthome] ArtAmbientServerGetContentApp is an invalid command , no need to request server");
                    }

                    bool contArtRet = false;
                    contentArtData = new AmbientServerGetContentArt(placementData.ArtApps, out isSuccessSync);
                    if (isSuccessSync)
                    {
                        contArtRet = await contentArtData.RequestSyncServerDataAsync(false);
                    }
                    else
                    {
                        ArtLog.E("[arthome] ArtAmbientServerGetContentArt is an invalid command , no need to request server");
                    }

                    ArtLog.I($"[arthome] placementRet({placementRet}),contAppRet({contAppRet}),contArtRet({contArtRet})");
                    // Ambient request failures are only logged. They neither stop the home sync
                    // nor change its result.
                    if (!placementRet || !contAppRet || !contArtRet)
                    {
                        ArtLog.E("[arthome] ciel server sync fail!");
                    }
                }

                DBControl.Instance.GetBasicInfoValue(out string dbHomeVersion, "HomeVersion");
                // The stored home version is sent only for a plain refresh. A stored value
                // containing "fail", a language change or any other sync type sends the literal
                // string "null" instead. Example: DB "20" with type None sends "20", while DB
                // "20_fail" sends "null".
                string homeVersion = dbHomeVersion.Contains("fail") || changedLanguage || syncType != ServerSyncType.None ? "null" : dbHomeVersion;
                var home = new ServerGetHomescreenConfig(memberType, isSupportArtStore, homeVersion);
                isSuccessSync = await home.RequestSyncServerDataAsync(false);
                ArtLog.I($"[arthome] HomescreenConfig sync  result({isSuccessSync})");

                // A failed home request ends the step with false before latestDynamicThumbVersion
                // is updated, so the thumbnail step compares against the previous value.
                if (!isSuccessSync)
                {
                    ArtLog.E("[arthome][end] sync fail HomescreenConfig api! ===========================================================");
                    return false;
                }

                ArtLog.E($"[arthome][Version][home]IsSame({home.IsSameVersion}),server({home.Version}),db({dbHomeVersion})/dynamic({home.DynamicThumbVersion})");
                // Stored before the version branches, so the dynamic-thumbnail step sees it on
                // both the unchanged and the changed path.
                this.latestDynamicThumbVersion = home.DynamicThumbVersion;

                // When the home version is unchanged, only ambient data can differ. Identical raw
                // placement, content-app and content-art data skip everything and report success.
                // Otherwise the stored home config is parsed again, and only its ambient sections
                // are synced.
                if (home.IsSameVersion)
                {
                    // ambient 정보만체크
                    if (this.IsSameAmbientData(placementData, contentAppData, contentArtData))
                    {
                        ArtLog.E("[arthome][end] ================================ skip! ======================================== ");
                        return true;
                    }

                    this.result.ChangedHomeOnlyAmbient = true;

                    // ambient 만 업데이트 한다.
                    return await this.UpdateAmbinetSectionAsync(memberType, isSupportArtStore, changedLanguage, placementData, contentAppData, contentArtData);
                }

                this.result.ChangedHomeConfig = true;

                // 변경 된 rowID 저장
                if (DataHomeFrame.Instance.GetRowList(out var dbRowList))
                {
                    // Rows that exist in the DB but are absent from the new HomeRowList are
                    // collected and queued for deletion. An empty DB list or a failed read skips
                    // this. Example: DB rows [R1, R2, R3] and server rows [R1, R3] queue R2 for
                    // deletion.
                    if (dbRowList.Count > 0)
                    {
                        var deletedRowIDs = new List<string>();
                        foreach (var rowID in dbRowList)
                        {
                            if (home.HomeRowList.Exists(x => x.RowID == rowID) == false)
                            {
                                // delete
                                deletedRowIDs.Add(rowID);
                            }
                        }

                        if (deletedRowIDs.Count > 0)
                        {
                            ArtLog.E($"[arthome] + deletedRowIDs.Count({deletedRowIDs.Count})");
                            DataManager.Instance.RequestCommand(new DataUpdateDeletedHomeRowCommand(deletedRowIDs));
                        }
                    }
                }

                ArtLog.E("[arthome] + ********************************************************************************");
                bool homeRet = true;
                // Each row starts with isSuccessSync true and ANDs in each section's result. A row
                // is written as a Category under "ROOT" only when all of its sections succeeded.
                // homeRet ANDs the rows, so one failing section blocks the final
                // DataCompleteSyncHomeConfigCommand.
                foreach (var row in home.HomeRowList)
                {
                    ArtLog.E("[arthome][row][" + row.RowOrder + "][" + row.RowID + "]");

                    isSuccessSync = true;
                    foreach (var section in row.SectionList)
                    {
                        // Used directly by the recent-content and client album/page cases. The
                        // other handlers build their own copy through GetSectionCategory.
                        var sectionCategory = this.GetSectionCategory(section);

                        /* RowID, SectionID 구분
                         *                          RowID       |       SectionID
                         *  - SEC_RECENT_ALL        RowID           SectionID= "Recent"    => CardListView의 Title이됨  => Home행이자, 수정성이 없는 Category
                         *  - SEC_LAST_CONTENT      RowID           SectionID= "Recent"    => CardListView의 Title이됨  => Home행이자, 수정성이 없는 Category
                         *  - SEC_ART_STORE_FEATURED   RS002           SF001
                         *  - SEC_ART_STORE_FEATURED_SLIDESHOW  RS002           SF001
                         *  - SEC_ART_STORE_ARTIST  RS008           ART0950162080001
                         *  - SEC_CLIENT_MY_ALBUM   RS003           MA00093  => CardListView의 Title이 됨              => ContentList를 별도로 만들어줌
                         *  - SEC_CLIENT_MY_PAGE    RS003           MA000004  => CardListView의 Title이 됨             => ContentList를 별도로 만들어줌
                         *  - SEC_ART_STORE_CONTENT ART0950179350004    CN0949142430008
                         *  - SEC_ART_STORE_CONTENT_SLIDESHOW   ART0950179350004    CN0949142430008
                         *  - SEC_ART_ARTIST_CONTENT    ART0950179350004    CN0949155770016
                         *  - SEC_ART_ARTIST_CONTENT_SLIDESHOW  ART0950179350004    CN0949155770016
                         *  - SEC_ART_STORE_POPULAR_CATEGORY    RS008           ART0950240810009
                         *  - SEC_ART_STORE_CATEGORY    RS008           ART0950240810009
                         *  - SEC_AMBIENT_CONTENT   RS001           MA000028
                         *  - SEC_AMBIENT_MY_ALBUM  RS001           MA000023
                         *  - SEC_ART_AMBIENT_CATEGORY  RS001           RE0949390000007            => 클릭하면 ambient config가 띄워짐
                         */

                        bool temp = true;

                        // row가 Home의 Expansion, ART+ 등 확장행일때만.. 조건부로 적용되도록 수정
                        string sectionType = section.SectionType;
                        // Dispatch is by SectionType string. Unknown types are only logged and
                        // count as success. Handlers without a Boolean result (recent content,
                        // artist, client album/page) never lower temp.
                        switch (sectionType)
                        {
                            case "SEC_RECENT_ALL":
                            case "SEC_LAST_CONTENT":
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ");
                                DataManager.Instance.RequestCommand(new DataCompleteSyncHomeRowCommand(sectionCategory, changedLanguage, true));
                                break;

                            case "SEC_ART_STORE_ARTIST":
                                this.ArtistSection(home, row, section, changedLanguage, memberType);
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}]");
                                break;

                            case "SEC_CLIENT_MY_ALBUM":
                            case "SEC_CLIENT_MY_PAGE":
                                // category List 업데이트
                                Category sectionCategoryInDb;
                                // A client album/page section is skipped when its stored section
                                // category has the same version, is not deleted and the language
                                // is unchanged. continue moves on to the next section without the
                                // AND below, which leaves the row result as it was, the same as a
                                // success.
                                if (changedLanguage == false && DataCategory.Instance.GetCategoryItem(out sectionCategoryInDb, section.SectionID) && sectionCategoryInDb.CategoryVersion == section.SectionUpdateDate && !sectionCategoryInDb.Deleted)
                                {
                                    ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}] skip! db({sectionCategoryInDb.CategoryVersion}) == section({section.SectionUpdateDate})");
                                    continue;
                                }

                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ");

                                // Items become categories parented to the section. Stored
                                // categories of the section whose IDs are not among them stay in
                                // categoryListInDb and are queued for deletion, and the section
                                // category itself is added to the saved list. Example: DB [A, B,
                                // C] and server [A, C, D] queue B for deletion and save A, C, D
                                // plus the section.
                                this.AddItemToCategoryList(out List<Category> categoryListInSection, section.Items, section);

                                // DB delete process
                                if (DataCategory.Instance.GetCategoryList(out List<Category> categoryListInDb, section.SectionID, false))
                                {
                                    foreach (var item in categoryListInSection)
                                    {
                                        // 테이블 ID 기준으로 삭제
                                        categoryListInDb.RemoveAll(x => x.CategoryID == item.CategoryID);
                                    }

                                    DataManager.Instance.RequestCommand(new DataUpdateDeletedHomeCategoryListCommand(categoryListInDb));
                                }

                                categoryListInSection.Add(sectionCategory);
                                DataManager.Instance.RequestCommand(new DataCompleteSyncHomeCategoryListCommand(categoryListInSection));
                                break;

                            case "SEC_ART_STORE_FEATURED":
                            case "SEC_ART_STORE_FEATURED_SLIDESHOW":
                                bool isSuccess = await this.FeaturedSectionAsync(home, section, changedLanguage, memberType);
                                temp &= isSuccess;
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ret:{isSuccess}");
                                break;

                            case "SEC_ART_STORE_CONTENT":
                            case "SEC_ART_STORE_CONTENT_SLIDESHOW":
                            case "SEC_ART_ARTIST_CONTENT":
                            case "SEC_ART_ARTIST_CONTENT_SLIDESHOW":
                                // ArtContentSectionAsync returns true in every branch, so content
                                // sections never mark the row as failed. A details failure only
                                // appears as a "_fail" suffix on the saved section version.
                                bool subContRet = await this.ArtContentSectionAsync(home, section, syncType, changedLanguage, memberType, isSupportArtStore);
                                temp &= subContRet;
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ret:{subContRet}");

                                // ContentList 저장할 필요 없음.
                                break;

                            case "SEC_AMBIENT_CONTENT": // MA000028
                            case "SEC_AMBIENT_MY_ALBUM": // MA000023
                                bool isSuccessMyAlbum = await this.MyAlbumSectionAsync(section, placementData, contentAppData, contentArtData, changedLanguage);
                                temp &= isSuccessMyAlbum;
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ret:{isSuccessMyAlbum}");
                                break;

                            case "SEC_ART_AMBIENT_CATEGORY": // RE0949390000007
                                bool isSuccessAmbientCategory = await this.ArtAmbientCategorySectionAsync(home, row, section, placementData, contentAppData, contentArtData, changedLanguage, memberType);
                                temp &= isSuccessAmbientCategory;
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ret:{isSuccessAmbientCategory}");
                                break;

                            case "SEC_ART_STORE_POPULAR_CATEGORY":
                            case "SEC_ART_STORE_CATEGORY":
                                // The ambient and art-store category handlers return whether at
                                // least one category synced successfully. A changed section in
                                // which every category was skipped or failed reports false and
                                // keeps its row from being saved.
                                bool isSuccessCategory = await this.ArtCategorySectionAsync(home, row, section, syncType, changedLanguage, memberType);
                                temp &= isSuccessCategory;
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}] ret:{isSuccessCategory}");
                                break;

                            default:
                                ArtLog.E($"[arthome]      [section][{section.SectionOrder}][{section.SectionID}][{section.SectionEnglishName}][{section.SectionType}][{section.LinkID}]");
                                break;
                        }

                        isSuccessSync &= temp;
                        ArtLog.E($"[arthome]      (result) rowRet({row.RowID}:{isSuccessSync}) &= sectionRet({section.SectionID} :{temp})");
                    }

                    // 하나의 row에 goodsinfo 들이 하나라도 fail 되면 row의 version 을 fail 상태로 변경하여 home update 를 방해하도록..
                    if (isSuccessSync == true)
                    {
                        // HomeRow를 ContentList에 Insert  (ParentID가 HomeRow union으로 되어 있었으나, Category로 대체)
                        var dummyRow = new Category()
                        {
                            CategoryID = row.RowID,
                            ParentID = "ROOT",
                            CategoryVersion = row.RowUpdateDate,
                            Order = row.RowOrder,
                            NameType = "TEXT"
                        };

                        // The row marker takes the row's update date as its version.
                        // row.RowUpdateDate can carry a "_fail" suffix added by a category handler
                        // that still returned true, and in that case the row is saved with that
                        // suffix.
                        DataManager.Instance.RequestCommand(new DataCompleteSyncHomeRowCommand(dummyRow, changedLanguage, true));
                    }

                    homeRet &= isSuccessSync;
                    ArtLog.E($"[arthome][row] result [{row.RowOrder}][{row.RowID}][{row.RowUpdateDate}]    homeRet({homeRet}) &= rowRet({row.RowID}:{isSuccessSync})");
                }

                ArtLog.E("[arthome] - ******************************************************************************** ");
                // The home config, the ambient data and the tag-detail request only go out when
                // every row succeeded. home.UpdatedVersion may already carry "_fail" from a
                // category handler at this point.
                if (homeRet == true)
                {
                    ArtLog.E("[arthome] homeRet : true!");
                    DataManager.Instance.RequestCommand(new DataCompleteSyncHomeConfigCommand(home, placementData, contentAppData, contentArtData));
                    ServerManager.Instance.RequestCommand(new ServerSyncTagDetailCommand(memberType, isSupportArtStore));
                    this.result.HomescreenConfigInfo = home.HomeRowList;
                }

                ArtLog.E("[arthome][end] ================================================================================");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                // Rethrown so that SyncServerDataAsync records ErrorType.SyncServer and returns
                // false.
                throw e;
            }

            return true;
        }

        /// <summary>
        /// Syncs only the ambient sections of the home config already stored in the DB, for the
        /// case where the home version is unchanged but the ambient data differs.
        /// MyAlbumSectionAsync always reports true, so only ArtAmbientCategorySectionAsync can make
        /// the result false. Only a full success queues the ambient save, with null passed in place
        /// of a home config.
        /// </summary>
        private async Task<bool> UpdateAmbinetSectionAsync(string memberType, bool isSupportArtStore, bool changedLanguage, AmbientServerGetPlacement placementData, AmbientServerGetContentApp contentAppData, AmbientServerGetContentArt contentArtData)
        {
            ArtLog.E("[arthome]+");
            bool homeRet = true;

            var home = new ServerGetHomescreenConfig(memberType, isSupportArtStore, "null"); // parse 하기 위해서 생성자로 null 을 넘김..
            if (DBControl.Instance.GetRawData(out string dbHomeConfig, "FrameHomeConfig"))
            {
                if (!string.IsNullOrEmpty(dbHomeConfig))
                {
                    home.RawData = dbHomeConfig;
                    // A stored config that fails to parse ends the update with false, which
                    // SyncHomeAsync passes straight back as the home result.
                    if (!home.Parse())
                    {
                        return false;
                    }
                }
            }

            foreach (var row in home.HomeRowList)
            {
                foreach (var section in row.SectionList)
                {
                    var category = this.GetSectionCategory(section);

                    string sectionType = section.SectionType;
                    switch (sectionType)
                    {
                        case "SEC_AMBIENT_MY_ALBUM": // MA000023
                        case "SEC_AMBIENT_CONTENT": // MA000028
                            ArtLog.E("[arthome][section][" + row.RowID + "][" + section.SectionOrder + "]" + section.SectionID + ", " + section.SectionType + ", " + section.SectionName);
                            bool isSuccessMyAlbum = await this.MyAlbumSectionAsync(section, placementData, contentAppData, contentArtData, changedLanguage);
                            homeRet &= isSuccessMyAlbum;
                            ArtLog.E($"[arthome][section][{row.RowID}][{section.SectionID}] [{section.SectionOrder}][{section.SectionType}] ret:{isSuccessMyAlbum}");
                            break;
                        case "SEC_ART_AMBIENT_CATEGORY":// RE0949390000007
                            ArtLog.E("[arthome][section][" + row.RowID + "][" + section.SectionOrder + "]" + section.SectionID + ", " + section.SectionType + ", " + section.SectionName);
                            bool isSuccessAmbientCategory = await this.ArtAmbientCategorySectionAsync(home, row, section, placementData, contentAppData, contentArtData, changedLanguage, memberType);
                            homeRet &= isSuccessAmbientCategory;
                            ArtLog.E($"[arthome][section][{row.RowID}][{section.SectionID}] [{section.SectionOrder}][{section.SectionType}] ret:{isSuccessAmbientCategory}");
                            break;
                        default:
                            ArtLog.E("[arthome][section][default][" + row.RowID + "][" + section.SectionID + "] [" + section.SectionOrder + "][" + section.SectionType + "] ");
                            break;
                    }
                }
            }

            ArtLog.E($"[arthome]{homeRet} -");
            if (homeRet == true)
            {
                DataManager.Instance.RequestCommand(new DataCompleteSyncHomeConfigCommand(null, placementData, contentAppData, contentArtData));
            }

            return homeRet;
        }

        private bool IsSameFrameHomeVersion(string homeVersion)
        {
            DBControl.Instance.GetBasicInfoValue(out string dbHomeVersion, "HomeVersion");
            if (this.IsSameCategoryVersion(homeVersion, dbHomeVersion))
            {
                ArtLog.E("frame home config version is same!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the raw response text of each ambient request with the copy stored under
        /// AmbientPlacement, AmbientContentApp and AmbientContentArt. A comparison is made only
        /// when the stored row can be read, so a missing row counts as unchanged. Any one differing
        /// string makes the result false. Example: placement equal and content app differing gives
        /// false.
        /// </summary>
        private bool IsSameAmbientData(AmbientServerGetPlacement placement, AmbientServerGetContentApp contentApp, AmbientServerGetContentArt contentArt)
        {
            bool result = true;
            if (DBControl.Instance.GetRawData(out string dbRawPlacement, "AmbientPlacement"))
            {
                bool isSamePlacement = placement.RawData == dbRawPlacement;
                result &= isSamePlacement;
                ArtLog.I($"isSamePlacement({isSamePlacement})");
            }

            if (DBControl.Instance.GetRawData(out string dbRawContentApp, "AmbientContentApp"))
            {
                bool isSameContentApp = contentApp.RawData == dbRawContentApp;
                result &= isSameContentApp;
                ArtLog.I($"isSameContentApp({isSameContentApp})");
            }

            if (DBControl.Instance.GetRawData(out string dbRawContentArt, "AmbientContentArt"))
            {
                bool isSameContentArt = contentArt.RawData == dbRawContentArt;
                result &= isSameContentArt;
                ArtLog.I($"isSameContentArt({isSameContentArt})");
            }

            ArtLog.E($"IsSameAmbientData ({result})");
            return result;
        }

        /// <summary>
        /// Turns every home item into a Category parented to the section, with the same constructor
        /// arguments as GetArtStoreCategoryList: item URL, a local path from GetPath and a
        /// one-element tag list. Unlike that method, it applies no filtering, so items without a
        /// command or URL are kept.
        /// </summary>
        private void AddItemToCategoryList(out List<Category> categoryList, List<HomeItem> items, HomeSection section)
        {
            categoryList = new List<Category>();
            foreach (var item in items)
            {
                ArtLog.E($"[arthome][item][{item.ItemOrder}] ItemID({item.ItemID}), {item.ItemName}, {item.ItemExtraInfo}, Command({item.Command}), TargetService({item.TargetService})");

                var tag = new List<string> { item.Tag };

                // The parse result is ignored, so an ItemOrder that is not a number yields
                // whatever value TryParse leaves in order.
                NumericUtil.TryParse(item.ItemOrder, out int order);

                var itemCategory = new Category(
                    -1,
                    item.ItemID,
                    section.SectionID,
                    item.ItemExtraInfo,
                    item.ItemName,
                    item.EnglishName,
                    item.ItemUpdateData,
                    0,
                    true,
                    item.ItemUrl,
                    this.GetPath(item),
                    item.Command,
                    item.DynamicType,
                    tag,
                    item.RepresentativeID,
                    order,
                    string.Empty,
                    string.Empty,
                    item.LanguageCode,
                    "TEXT");

                categoryList.Add(itemCategory);
            }
        }

        private string GetPath(HomeItem item)
        {
            // category의 path는 partner인 경우는 partner 목록에서 클릭할 때 uri로 따로 넘김. 그 외도 path를 사용하지 않고 있으므로,
            // thumbnail url를 이용하도록 함.
            string path = string.Empty;
            // No URL means no path. Partner, Popular and FreeCollection items use "logo_" plus the
            // last URL segment. Other items use "small_thumb_" plus the RepresentativeID and
            // ".jpg", and items with neither get an empty path. Example: a Partner URL ending
            // "/img/a.png" gives the thumbnail directory plus "logo_a.png", and RepresentativeID
            // "R7" gives "small_thumb_R7.jpg".
            if (!string.IsNullOrEmpty(item.ItemUrl))
            {
                if (item.DynamicType == ServerDefine.DynamicType.Partner ||
                    item.DynamicType == ServerDefine.DynamicType.Popular ||
                    item.DynamicType == ServerDefine.DynamicType.FreeCollection)
                {
                    // If the URL has no slash, LastIndexOf returns -1, so the substring starts at
                    // 0 and the whole URL becomes the file-name part.
                    path = Config.Path.DownloadThumbnailContentDirectory + "logo_" + item.ItemUrl.Substring(item.ItemUrl.LastIndexOf("/") + 1);
                }
                else if (!string.IsNullOrEmpty(item.RepresentativeID))
                {
                    path = Config.Path.DownloadThumbnailContentDirectory + "small_thumb_" + item.RepresentativeID + ".jpg";
                }
            }

            return path;
        }

        /// <summary>
        /// Syncs an artist-list section and returns no result, so it never lowers the row result.
        /// The section is skipped when its stored category is current. Otherwise its items are
        /// compared with the section's stored categories, and changed or new ones are queued
        /// together with the section category itself.
        /// </summary>
        private void ArtistSection(ServerGetHomescreenConfig home, HomeRow row, HomeSection section, bool changedLanguage, string memberType)
        {
            // Artist 목록
            if (changedLanguage == false && DataCategory.Instance.GetCategoryItem(out Category categoryInDb, section.SectionID) && categoryInDb.CategoryVersion == section.SectionUpdateDate && !categoryInDb.Deleted)
            {
                ArtLog.E("[arthome][" + section.SectionID + "][" + section.SectionType + "] skip! db(" + categoryInDb.CategoryVersion + ") == section(" + section.SectionUpdateDate + ")");
                return;
            }

            ArtLog.E("[arthome][" + section.SectionID + "][" + section.SectionType + "] changed!");

            this.AddItemToCategoryList(out List<Category> categoryListInSection, section.Items, section);

            // 기존 category item 정보 가져오기
            DataCategory.Instance.GetCategoryList(out List<Category> categoryListInDb, section.SectionID, false);

            // serverList       deleted    dbList    changed
            //       A               0          A        0
            //       B               0          B        0
            //       C               0          C        0
            //       E               0                   0
            //                                 D         0

            // section 최신 정보 args 에 포함 하여 넘김.
            string serverlist = "server:";
            // serverlist and dblist only feed the log line at the end.
            string dblist = "update_db:";
            // "B" : "changed"
            List<Category> requestList = new List<Category>();
            // An item found in the DB with the same version, not deleted and with no language
            // change is skipped. An item found with a changed version is taken out of
            // categoryListInDb and requested. An item missing from the DB is requested as new.
            // categoryListInDb then goes to the deletion command.
            foreach (var itemInSection in categoryListInSection)
            {
                serverlist += itemInSection.CategoryID + ",";
                var itemInDb = categoryListInDb.Find(x => x.CategoryID == itemInSection.CategoryID);
                if (itemInDb != null)
                {
                    // 변경사항이 없을때 skip
                    if (!changedLanguage && itemInDb.CategoryVersion == itemInSection.CategoryVersion && !itemInDb.Deleted)
                    {
                        ArtLog.E($"    (continue) artist id({itemInSection.CategoryID}),db({itemInDb.CategoryVersion},{itemInSection.CategoryVersion})server, {itemInDb.Deleted}");
                        continue;
                    }

                    ArtLog.E("    add artist id(" + itemInSection.CategoryID + ")");

                    // not delete => changedCategory
                    categoryListInDb.Remove(itemInDb);
                }

                requestList.Add(itemInSection);
                dblist += itemInSection.CategoryID + ",";
            }

            // deleted
            DataManager.Instance.RequestCommand(new DataUpdateDeletedHomeCategoryListCommand(categoryListInDb));

            // Homescreen 정보 저장할 section 정보 열결.
            requestList.Add(this.GetSectionCategory(section));

            dblist += "SectionID(" + section.SectionID + ")";
            ArtLog.E($"[arthome][{section.SectionID}][{section.SectionType}] {serverlist}({categoryListInSection.Count})/{dblist}({requestList.Count})/delete:count({categoryListInDb.Count})");
            DataManager.Instance.RequestCommand(new DataCompleteSyncHomeCategoryListCommand(requestList));
        }

        /// <summary>
        /// Fetches the featured artworks for the home's featured section and version. A failed
        /// request returns false, and that failure reaches the row result. The section category's
        /// version is replaced by the featured version, so the skip check compares featured
        /// versions rather than section dates.
        /// </summary>
        private async Task<bool> FeaturedSectionAsync(ServerGetHomescreenConfig home, HomeSection section, bool changedLanguage, string memberType)
        {
            var featuredArtworks = new ServerGetHomescreenFeaturedArtworks(memberType, this.isSupportArtStore, home.FeaturedSection, home.Version);
            if (!await featuredArtworks.RequestSyncServerDataAsync(false))
            {
                ArtLog.E($"[arthome][FeaturedSectionAsync] ServerGetHomescreenFeaturedArtworks sync fail!  memberType({memberType}) : isSupportArtStore({this.isSupportArtStore}), SectionType({home.Version})");
                return false;
            }

            var sectionCategory = this.GetSectionCategory(section);
            sectionCategory.CategoryVersion = featuredArtworks.Version;

            // featured 변경 되었는지 확인
            if (changedLanguage == false && DataCategory.Instance.GetCategoryItem(out Category categoryInDb, section.SectionID) && categoryInDb.CategoryVersion == featuredArtworks.Version && !categoryInDb.Deleted)
            {
                ArtLog.E("[arthome][FeaturedSectionAsync] same! skip!  (" + categoryInDb.CategoryVersion + ")==(" + featuredArtworks.Version + ") : SectionID(" + section.SectionID + "), SectionType(" + section.SectionType + ")");
                return true;
            }

            var contentsInfo = new ContentsInfo();
            contentsInfo.ContentListList.AddRange(featuredArtworks.ContentListList);

            if (!await this.GetDetailsAsync(featuredArtworks.Page, changedLanguage))
            {
                // Appending "_fail" makes the saved version differ from any server version.
                // Example: "12" is stored as "12_fail", and the next run's comparison with "12"
                // fails, so the section is fetched again. The method still returns true.
                sectionCategory.CategoryVersion += "_fail";
                ArtLog.E("[arthome][item][" + sectionCategory.CategoryID + "] CategoryVersion(" + sectionCategory.CategoryVersion + ")");
            }

            DataManager.Instance.RequestCommand(new DataCompleteSyncContentsInfoCommand(sectionCategory, contentsInfo));
            DataManager.Instance.RequestCommand(new DataUpdateRawDataAndBasicInfoCommand(RawDataType.HomeFeaturedArtworks, featuredArtworks.RawData, "HomeFeaturedArtworksVersion", featuredArtworks.Version));
            return true;
        }

        /// <summary>
        /// Handles content sections by command. Empty, "normal", "dynamic" and "artist" build
        /// content lists from the section's own items. "personal" asks the server for the content.
        /// Any other command does nothing. Every path returns true.
        /// </summary>
        private async Task<bool> ArtContentSectionAsync(ServerGetHomescreenConfig home, HomeSection section, ServerSyncType syncType, bool changedLanguage, string memberType, bool isSupportArtStore)
        {
            var sectionCategory = this.GetSectionCategory(section);
            ArtLog.E("[arthome][section]" + section.SectionID + " SectionType(" + section.SectionType + "), section.Command(" + section.Command + ")");

            // The skip applies when the language is unchanged and the stored section category has
            // the same version and is not deleted. A section with no items still saves its
            // category with an empty ContentsInfo.
            if (string.IsNullOrEmpty(section.Command) || section.Command == "normal" || section.Command == "dynamic" || section.Command == "artist")
            {
                // Artist 목록 및 contents,  subctgry 상세는 Details api 호출 (notes 참고)
                // 정보 변경 되었는지 확인

                if (changedLanguage == false && DataCategory.Instance.GetCategoryItem(out Category categoryInDb, section.SectionID) && categoryInDb.CategoryVersion == section.SectionUpdateDate && !categoryInDb.Deleted)
                {
                    ArtLog.E($"[arthome] [{section.SectionID}] Version is same! skip! ({categoryInDb.CategoryVersion})==({section.SectionUpdateDate}) / Deleted({categoryInDb.Deleted})");
                    return true;
                }

                // content list 들만 파싱해서 저장
                ArtLog.E($"[arthome][section]{section.SectionID} SectionType({section.SectionType}), section.Command({section.Command}) section.Items.Count({section.Items.Count})");
                var contentsInfo = new ContentsInfo();

                if (section.Items.Count > 0)
                {
                    foreach (var item in section.Items)
                    {
                        ArtLog.E($"  [arthome][item][{item.ItemOrder}][{item.PageID}][{item.PageVersion}] " + item.ItemID + ", " + item.ItemName + "," + item.EnglishName + ", " + item.ItemExtraInfo);
                        this.CreateContentList(out ContentList contentListItem, item, section, section.RowID);
                        contentsInfo.ContentListList.Add(contentListItem);

                        // Only the first PageVersion seen for a PageID is kept, so several items
                        // on the same page lead to at most one details request.
                        if (!contentsInfo.Page.ContainsKey(item.PageID))
                        {
                            contentsInfo.Page.Add(item.PageID, item.PageVersion);
                        }
                    }

                    if (!await this.GetDetailsAsync(contentsInfo.Page, changedLanguage))
                    {
                        sectionCategory.CategoryVersion += "_fail";
                        ArtLog.E("[arthome][item][" + sectionCategory.CategoryID + "] CategoryVersion(" + sectionCategory.CategoryVersion + ")");
                    }
                }

                DataManager.Instance.RequestCommand(new DataCompleteSyncContentsInfoCommand(sectionCategory, contentsInfo));
            }
            else if (section.Command == "personal")
            {
                ArtLog.E("ArtPersonal");

                // Personal sections add a fourth skip condition: the trigger must be None. Any
                // other sync type re-fetches them even when the version matches.
                if (changedLanguage == false && DataCategory.Instance.GetCategoryItem(out Category categoryInDb, section.SectionID) && categoryInDb.CategoryVersion == section.SectionUpdateDate && !categoryInDb.Deleted && syncType == ServerSyncType.None)
                {
                    ArtLog.E($"[arthome] [{section.SectionID}] Version is same! skip! ({categoryInDb.CategoryVersion})==({section.SectionUpdateDate}) / Deleted({categoryInDb.Deleted})");
                    return true;
                }

                var personal = new ServerGetHomescreenConfigPersonal(memberType, isSupportArtStore, section, sectionCategory.ParentID);
                bool personalResult = await personal.RequestSyncServerDataAsync(false);

                ArtLog.E($"[arthome] 2-1.  personalResult({personalResult}) , CategoryID({sectionCategory.CategoryID}),  count({personal.Info.ContentListList.Count})");
                // Personal content is saved only when the request succeeds and returns at least
                // one entry. The category name, English name and version then come from the
                // personal response instead of the section.
                if (personalResult && personal.Info.ContentListList.Count != 0)
                {
                    sectionCategory.CategoryName = personal.PersonalResponse?.SectionName;
                    sectionCategory.EnglishName = personal.PersonalResponse?.SectionEnglishName;
                    sectionCategory.CategoryVersion = personal.PersonalResponse?.UpdateData;

                    ArtLog.E($"[arthome] 2-2-1. [personal] - CategoryID({sectionCategory.CategoryID}), count({personal.Info.ContentListList.Count}), sectionCategory.Name({sectionCategory.CategoryName}), sectionCategory.EnglishNam({sectionCategory.EnglishName}), sectionCategory.CategoryVersion({sectionCategory.CategoryVersion})");

                    if (!await this.GetDetailsAsync(personal.Info.Page, changedLanguage))
                    {
                        sectionCategory.CategoryVersion += "_fail";
                        ArtLog.E("[arthome][item][" + sectionCategory.CategoryID + "] CategoryVersion(" + sectionCategory.CategoryVersion + ")");
                    }

                    DataManager.Instance.RequestCommand(new DataCompleteSyncContentsInfoCommand(sectionCategory, personal.Info));
                }
            }

            return true;
        }

        /// <summary>
        /// Links an ambient album section to its placement category and stores that category's
        /// content. It returns true without doing anything on devices without ambient support, and
        /// it returns true in every other path as well.
        /// </summary>
        private async Task<bool> MyAlbumSectionAsync(HomeSection section, AmbientServerGetPlacement placementData, AmbientServerGetContentApp contentAppData, AmbientServerGetContentArt contentArtData, bool changedLanguage)
        {
            if (!SystemInfoUtil.IsSupportAmbient())
            {
                return true;
            }

            // The placement category is matched by the section's Param, then rewritten in place
            // with the section's row, type, command, dynamic type, order and language before it is
            // saved as a home row.
            var myAlbumCat = placementData.CategoryList.Find(x => x.CategoryID == section.Param);
            if (myAlbumCat != null)
            {
                ArtLog.E("find myAlbumCat(" + section.Param + ")");
                myAlbumCat.ParentID = section.RowID;
                myAlbumCat.CategoryType = section.SectionType;
                myAlbumCat.SubCategoryType = string.IsNullOrEmpty(section.Command) ? ServerDefine.SubCategoryType.None : section.Command;
                myAlbumCat.DynamicType = section.DynamicType;
                myAlbumCat.Order = section.SectionOrder;
                myAlbumCat.LanguageCode = section.LanguageCode;

                var contentAppList = new List<Content>();
                var contentAppListMap = new Dictionary<string, List<ContentList>>();
                var artAppList = new List<Content>();
                var artAppListMap = new Dictionary<string, List<ContentList>>();

                // The category's content is looked up in the content-app map first and in the art
                // map only if that misses, so a category listed in both is treated as content-app.
                // Entries whose ContentID has no matching Content are dropped from the download
                // list but stay in the saved map.
                if (contentAppData.ContentListMap.ContainsKey(myAlbumCat.CategoryID))
                {
                    contentAppListMap.Add(myAlbumCat.CategoryID, contentAppData.ContentListMap[myAlbumCat.CategoryID]);
                    foreach (var contentList in contentAppListMap[myAlbumCat.CategoryID])
                    {
                        var content = contentAppData.ContentAppList.Find(x => x.ContentID == contentList.ContentID);
                        if (content != null)
                        {
                            contentAppList.Add(content);
                        }
                    }

                    ArtLog.E($" myAlbumCat belong to contentapp , [{contentAppData.ContentListMap[myAlbumCat.CategoryID].Count}] [{contentAppList.Count}]");
                }
                else if (contentArtData.ContentListMap.ContainsKey(myAlbumCat.CategoryID))
                {
                    artAppListMap.Add(myAlbumCat.CategoryID, contentArtData.ContentListMap[myAlbumCat.CategoryID]);
                    foreach (var contentList in artAppListMap[myAlbumCat.CategoryID])
                    {
                        var content = contentArtData.ArtInfoList.Find(x => x.ContentID == contentList.ContentID);
                        if (content != null)
                        {
                            artAppList.Add(content);
                        }
                    }

                    ArtLog.E($" myAlbumCat belong to artapp , [{contentArtData.ContentListMap[myAlbumCat.CategoryID].Count}] [{artAppList.Count}]");
                }
                else
                {
                    ArtLog.E(" myAlbumCat belong nothing");
                }

                // Downloads and saves happen only when matching Content objects were found. The
                // Boolean on the list command separates art data (true) from content-app data
                // (false).
                if (contentAppList.Count > 0 && contentAppListMap.Count > 0)
                {
                    ArtLog.I($"[Count] contentAppList({contentAppList.Count}), contentAppListMap({contentAppListMap.Count})");
                    this.UpdateAmbientContent(contentAppList);
                    DataManager.Instance.RequestCommand(new DataUpdateAmbientContentListCommand(contentAppListMap, false));
                }

                if (artAppList.Count > 0 && artAppListMap.Count > 0)
                {
                    ArtLog.I($"[Count] artAppList({artAppList.Count}), artAppListMap({artAppListMap.Count})");
                    this.UpdateAmbientContent(artAppList);
                    DataManager.Instance.RequestCommand(new DataUpdateAmbientContentListCommand(artAppListMap, true));
                }

                DataManager.Instance.RequestCommand(new DataCompleteSyncHomeRowCommand(myAlbumCat, changedLanguage, false));
            }
            else
            {
                ArtLog.E("don't find myAlbumCat");
            }

            return true;
        }

        /// <summary>
        /// Requests a download for each content item, then queues one command that saves the whole
        /// list.
        /// </summary>
        private void UpdateAmbientContent(List<Content> list)
        {
            foreach (var content in list)
            {
                DownloadManager.Instance.RequestDownload(content);
            }

            DataManager.Instance.RequestCommand(new DataUpdateAmbientContentCommand(list));
        }

        /// <summary>
        /// Syncs a section that mixes ambient and art-store items. Ambient items are processed on
        /// every run, before the version check. Art-store items are skipped when the section is
        /// current; otherwise each one is synced as a category. Null Items returns false. The
        /// result is true when at least one part synced, and any category failure marks the
        /// section, row and home versions with "_fail".
        /// </summary>
        private async Task<bool> ArtAmbientCategorySectionAsync(ServerGetHomescreenConfig home, HomeRow row, HomeSection section, AmbientServerGetPlacement placementData, AmbientServerGetContentApp contentAppData, AmbientServerGetContentArt contentArtData, bool changedLanguage, string memberType)
        {
            bool isAllSuccessSync = true;
            bool hasSuccessSync = false;
            var sectionCategory = this.GetSectionCategory(section);

            // 기존 category item 정보 가져오기
            DataCategory.Instance.GetCategoryList(out var categoryListInDb, section.SectionID, false);

            if (section.Items == null)
            {
                ArtLog.E($"[arthome][{section.SectionID}] items are null !");
                return false;
            }

            // Ambient categories are rebuilt from placement data. Stored C_AMBIENT categories that
            // were not rebuilt are queued for deletion, and a non-empty rebuild counts as a
            // success.
            if (SystemInfoUtil.IsSupportAmbient())
            {
                var ambientPlayerSectionList = new List<HomeItem>();
                this.AddHomeItem(ref ambientPlayerSectionList, section, "AMBIENT");
                var deleteAmbientCategory = categoryListInDb?.FindAll(x => x.CategoryType == "C_AMBIENT");

                var ambientCategoryList = this.UpdateAmbientCategory(ambientPlayerSectionList, placementData, contentAppData, contentArtData, changedLanguage);

                if (ambientCategoryList != null && ambientCategoryList.Count > 0)
                {
                    foreach (var item in ambientCategoryList)
                    {
                        deleteAmbientCategory.RemoveAll(x => x.CategoryID == item.CategoryID);
                    }

                    DataManager.Instance.RequestCommand(new DataUpdateDeletedHomeCategoryListCommand(deleteAmbientCategory));
                    DataManager.Instance.RequestCommand(new DataCompleteSyncHomeCategoryListCommand(ambientCategoryList));
                    hasSuccessSync = true;
                }
            }

            // 정보 변경 되었는지 확인
            if (changedLanguage == false
                && DataCategory.Instance.GetCategoryItem(out var sectionCategoryInDb, section.SectionID)
                && sectionCategoryInDb.CategoryVersion == section.SectionUpdateDate
                && !sectionCategoryInDb.Deleted)
            {
                ArtLog.E($"[arthome][section:{section.SectionID}] skip! db({sectionCategoryInDb.CategoryVersion},{sectionCategoryInDb.Order} ) == section({section.SectionUpdateDate},{section.SectionOrder})");
                return true;
            }

            var artStoreList = new List<HomeItem>();
            this.AddHomeItem(ref artStoreList, section, "ART_STORE");

            // 관리가 어려우므로 Ambient 항목은 먼저 지우고 새로 만듦.
            categoryListInDb?.RemoveAll(x => x.CategoryType == "C_AMBIENT");

            // Before this list is built, C_AMBIENT entries are removed from categoryListInDb, so
            // the ambient categories just rebuilt are not queued for deletion by the final
            // command.
            var categoryList = this.GetArtStoreCategoryList(artStoreList, section);

            // 별도의 요청이 필요한 type은 여기서 한번에 처리
            bool isSSOLoginStatus = SSOControl.Instance.IsSSOLoginStatus();
            var contentListData = new ServerGetContents(sectionCategory, categoryList);
            bool contentListResult = await contentListData.RequestSyncServerDataAsync(false);

            ArtLog.E($"[arthome][section:{section.SectionID}]   Contents api result({contentListResult}) : linkID({sectionCategory.LinkID}) CategoryID({sectionCategory.CategoryID}), ParentID({ sectionCategory.ParentID}) ");

            if (categoryList != null && categoryList.Count > 0)
            {
                foreach (var item in categoryList)
                {
                    var categoryResult = true;

                    // Category Item Update
                    categoryListInDb?.RemoveAll(x => x.CategoryID == item.CategoryID);

                    // 정보 변경 되었는지 확인
                    if (changedLanguage == false
                        && DataCategory.Instance.GetCategoryItem(out var sectionCategoryInfo, item.CategoryID) && !sectionCategoryInfo.Deleted
                        && sectionCategoryInfo.CategoryVersion == section.SectionUpdateDate
                        && sectionCategoryInfo.ParentID == item.ParentID)   // 테이블id 기준으로 parent category 가 동일한 경우 skip
                    {
                        // Each category is first removed from the deletion list. It is skipped
                        // when the language is unchanged and the stored copy is not deleted, has
                        // the section's update date as its version and has the same parent. The
                        // comparison is with section.SectionUpdateDate, not with the item's own
                        // version.
                        ArtLog.E($"      [{item.CategoryID}] skip! db({sectionCategoryInfo.CategoryVersion},{sectionCategoryInfo.Order},{sectionCategoryInfo.ParentID}) == section({section.SectionUpdateDate},{section.SectionOrder}, {item.ParentID})");
                        continue;
                    }

                    // A null ContentsInfo counts as a failure and lowers isAllSuccessSync. An
                    // empty one is skipped without affecting either flag.
                    var contentsInfo = await this.GetContentsInfoAsync(item, isSSOLoginStatus, memberType, contentListData, contentListResult);
                    if (contentsInfo == null)
                    {
                        ArtLog.I($"      [{item.CategoryID}][{item.SubCategoryType}][{item.DynamicType}]  skip! contentsInfo is null! fail!");
                        categoryResult = false;
                        isAllSuccessSync &= categoryResult;
                        continue;
                    }

                    if (contentsInfo.ContentListList.Count == 0)
                    {
                        ArtLog.I($"      [{item.CategoryID}][{item.SubCategoryType}][{item.DynamicType}]  skip! contentsInfo.ContentListList.Count is 0!");
                        continue;
                    }

                    ArtLog.E($"      [{item.CategoryID}][{item.SubCategoryType}][{item.DynamicType}] [count] ContentListList({contentsInfo.ContentListList.Count}) RelatedInfoList({contentsInfo.RelatedInfoList.Count}), PartnerInfo({contentsInfo.PartnerInfo?.CategoryID}) Page({contentsInfo.Page.Count}) ");
                    bool detailsResult = await this.GetDetailsAsync(contentsInfo.Page, changedLanguage);
                    if (!detailsResult)
                    {
                        item.CategoryVersion += "_fail";
                        ArtLog.E("      [" + item.CategoryID + "] CategoryVersion(" + item.CategoryVersion + ")");
                    }

                    categoryResult &= detailsResult;
                    DataManager.Instance.RequestCommand(new DataCompleteSyncContentsInfoCommand(item, contentsInfo));

                    isAllSuccessSync &= categoryResult;
                    if (categoryResult)
                    {
                        hasSuccessSync = true;
                    }

                    ArtLog.I($"  [item result][{item.CategoryID}] isSuccessSync({isAllSuccessSync}) , contentListResult({contentListResult}), hasSuccessSync({hasSuccessSync})");
                }
            }

            // 하나의 Ambient category에 goodsinfo 들이 하나라도 fail 되면 section/row/home 의 version 을 fail 상태로 변경하여 home update 를 방해하도록..
            if (isAllSuccessSync == false)
            {
                // The suffix is written into the section category, the shared row and the shared
                // home objects. SyncHomeAsync later saves the row and the home config with these
                // marked versions, so the next comparison against the server misses.
                sectionCategory.CategoryVersion += "_fail";
                row.RowUpdateDate += "_fail";
                home.UpdatedVersion += "_fail";
                ArtLog.E("[arthome] 2-2-3 isSuccessSync is fail! (" + sectionCategory.CategoryID + ") : " + sectionCategory.CategoryVersion);
            }

            DataManager.Instance.RequestCommand(new DataUpdateDeletedHomeCategoryListCommand(categoryListInDb));
            DataManager.Instance.RequestCommand(new DataCompleteSyncHomeRowCommand(sectionCategory, changedLanguage, false));
            return hasSuccessSync;
        }

        /// <summary>
        /// Appends the items whose TargetService equals type and stamps each with the section ID.
        /// UpdateAmbientCategory later uses that ID as the parent of the categories it builds.
        /// </summary>
        private void AddHomeItem(ref List<HomeItem> homeItems, HomeSection section, string type)
        {
            var items = section.Items.FindAll(x => x.TargetService == type);
            if (items != null && items.Count > 0)
            {
                foreach (var item in items)
                {
                    item.SectionID = section.SectionID;
                }

                homeItems.AddRange(items);
            }
        }

        /// <summary>
        /// Syncs an art-store category section through one batched contents request plus
        /// per-category personal or dynamic requests. Categories found in the DB are taken out of
        /// the deletion list as they are matched. Whatever remains, plus stubs for categories that
        /// came back empty, is queued for deletion. The result is true when the section was skipped
        /// or at least one category synced.
        /// </summary>
        private async Task<bool> ArtCategorySectionAsync(ServerGetHomescreenConfig home, HomeRow row, HomeSection section, ServerSyncType syncType, bool changedLanguage, string memberType)
        {
            var sectionCategory = this.GetSectionCategory(section);
            var categoryList = this.GetArtStoreCategoryList(section.Items, section);
            if (categoryList == null || categoryList.Count == 0)
            {
                ArtLog.E("[" + section.SectionID + "][" + section.SectionEnglishName + "] skip! categorylist is null or count is 0");
                return true;
            }

            // 정보 변경 되었는지 확인
            if (changedLanguage == false
                && DataCategory.Instance.GetCategoryItem(out Category sectionCategoryInDb, section.SectionID)
                && sectionCategoryInDb.CategoryVersion == section.SectionUpdateDate && !sectionCategoryInDb.Deleted)
            {
                // An unchanged section is skipped on a plain refresh. For other sync types it is
                // skipped only when it has no personal item, because personal categories can
                // change in count between member and nonmember responses even when the section
                // version is the same.
                if (syncType == ServerSyncType.None)
                {
                    ArtLog.E($"[{section.SectionID}][{section.SectionEnglishName}][{syncType}] skip! db({sectionCategoryInDb.CategoryVersion}) == section({section.SectionUpdateDate})");
                    return true;
                }

                // 권리자의 경우(Personal Category를 갖는 Section), category에 대한 정보만 변경될 수 있으며, 실제로는 member/non member sectin이 구분되어 있으므로, category 정보가 동일하더라도 category갯수가 달라 질 수 있으므로, api로 요청함.
                if (section.HasPersonalItem == false)
                {
                    ArtLog.E($"[{section.SectionID}][{section.SectionEnglishName}][{syncType}] skip! db({sectionCategoryInDb.CategoryVersion}) == section({section.SectionUpdateDate})");
                    return true;
                }

                ArtLog.E($"[{section.SectionID}][{section.SectionEnglishName}][{syncType}] has personalCategory!");
            }

            // 별도의 요청이 필요한 type은 여기서 한번에 처리
            ArtLog.E($"[+]------------------------[{sectionCategory.CategoryID}][{sectionCategory.EnglishName}][{sectionCategory.LinkID}][{sectionCategory.CategoryType}][{changedLanguage}][{memberType}][{syncType}]------------------------");
            bool isAllSuccessSync = true;
            bool hasSuccessSync = false;

            bool isSSOLoginStatus = SSOControl.Instance.IsSSOLoginStatus();

            // category 의 데이터를 멤버 비멤버에 동일한 category id 를 가지되 content 들이 사라지거나 생기는 경우 있기 때문에 sectionID로 불러오지않고, categoryList를 불러온 후 해당 category의 content들이 있는지 체크해야함
            // 기존 category item 정보 가져오기
            DataCategory.Instance.GetCategoryList(out var categoryListInDb, section.SectionID, false);

            var contentListData = new ServerGetContents(sectionCategory, categoryList);
            bool contentListResult = await contentListData.RequestSyncServerDataAsync(false);

            ArtLog.E($"   ----------------------- [ Contents api result:{contentListResult}][{sectionCategory.CategoryID}][{sectionCategory.EnglishName}][{sectionCategory.LinkID}][{sectionCategory.CategoryType}] Count({contentListData.CategoryContentsInfo.Count}) Page.Count({contentListData.Page.Count})------------------------");

            foreach (Category item in categoryList)
            {
                var categoryResult = true;

                bool existInDB = false;
                // Removing the match here keeps categories that still exist on the server out of
                // the deletion list, whether they are later skipped or synced.
                var categoryInDb = categoryListInDb.Find(x => x.CategoryID == item.CategoryID);
                if (categoryInDb != null)
                {
                    existInDB = true;
                    categoryListInDb.Remove(categoryInDb);
                }

                // 정보 변경 되었는지 확인
                // category id 가 동일하고 contents 정보만 변경되는 경우 있으므로, 타입이 personal 인 경우 강제 업데이트 하도록 함
                if (changedLanguage == false && categoryInDb != null && categoryInDb.CategoryVersion == item.CategoryVersion && categoryInDb.ParentID == item.ParentID && !categoryInDb.Deleted && (syncType == ServerSyncType.None || item.SubCategoryType != ServerDefine.SubCategoryType.Personal))
                {
                    // Unchanged categories are skipped, but a personal category is re-fetched when
                    // the sync type is not None. Example: a personal category with an equal
                    // version is skipped under None and re-fetched under ChangedSubscriptionState.
                    continue;
                }

                var contentsInfo = await this.GetContentsInfoAsync(item, isSSOLoginStatus, memberType, contentListData, contentListResult);

                // personal, dynamic은 아예 안던져짐
                if (contentsInfo == null)
                {
                    ArtLog.I($"      [{item.CategoryID}][{item.EnglishName}][{item.SubCategoryType}][{item.DynamicType}]  skip! contentsInfo is null! fail!");
                    categoryResult = false;
                    isAllSuccessSync &= categoryResult;
                    continue;
                }
                else if (contentsInfo.ContentListList.Count == 0)
                {
                    // The stored copy was already taken out of the deletion list above, so a stub
                    // with only the ID is added back to have the now-empty category deleted. A
                    // category that was never stored is simply skipped.
                    if (existInDB)
                    {
                        // Category는 있으나 안에 Contents가 하나도 없을 경우 DB에서 지워줌
                        var temp = new Category();
                        temp.CategoryID = item.CategoryID;
                        categoryListInDb.Add(temp);

                        ArtLog.I($"      [{item.CategoryID}][{item.EnglishName}][{item.SubCategoryType}][{item.DynamicType}]  delete {item.CategoryID}! contentsInfo.ContentListList.Count is 0!");
                    }
                    else
                    {
                        ArtLog.I($"      [{item.CategoryID}][{item.EnglishName}][{item.SubCategoryType}][{item.DynamicType}]  skip! contentsInfo.ContentListList.Count is 0!");
                    }

                    continue;
                }

                ArtLog.E($"      [{item.CategoryID}][{item.EnglishName}][{item.SubCategoryType}][{item.DynamicType}] (count : ContentListList({contentsInfo.ContentListList.Count}) RelatedInfoList({contentsInfo.RelatedInfoList.Count}), PartnerInfo({contentsInfo.PartnerInfo?.CategoryID}), Page({contentsInfo.Page.Count})) ");

                bool detailsResult = await this.GetDetailsAsync(contentsInfo.Page, changedLanguage);
                if (!detailsResult)
                {
                    // details 에 의존하는 type 이 fail 나는 경우만 이와 같이 표시..
                    item.CategoryVersion += "_fail";
                    ArtLog.E("      [" + item.CategoryID + "][" + item.EnglishName + "] CategoryVersion(" + item.CategoryVersion + ")");
                }

                categoryResult &= detailsResult;

                DataManager.Instance.RequestCommand(new DataCompleteSyncContentsInfoCommand(item, contentsInfo));

                // 결과에 따라 sectionRet 값 변경 : false 인 경우만 fail!
                isAllSuccessSync &= categoryResult;

                if (categoryResult)
                {
                    hasSuccessSync = true;
                }
            }

            // 하나의 category에 goodsinfo 들이 하나라도 fail 되면 section/row/home 의 version 을 fail 상태로 변경하여 home update 를 방해하도록..
            if (isAllSuccessSync == false)
            {
                // Marks the section, row and home versions with "_fail" as in the ambient handler.
                // The method still returns true when another category in the section synced.
                sectionCategory.CategoryVersion += "_fail";
                row.RowUpdateDate += "_fail";
                home.UpdatedVersion += "_fail";
                ArtLog.E("[arthome] 2-2-3 isSuccessSync is fail! (" + sectionCategory.CategoryID + "," + sectionCategory.EnglishName + ") : " + sectionCategory.CategoryVersion);
            }

            ArtLog.E($"[-]------------------------[{sectionCategory.CategoryID}][{sectionCategory.EnglishName}][{sectionCategory.LinkID}][{sectionCategory.CategoryType}] {isAllSuccessSync}/{hasSuccessSync}/{sectionCategory.CategoryVersion}------------------------");
            DataManager.Instance.RequestCommand(new DataUpdateDeletedHomeCategoryListCommand(categoryListInDb));
            DataManager.Instance.RequestCommand(new DataCompleteSyncHomeRowCommand(sectionCategory, changedLanguage, false));
            return hasSuccessSync;
        }

        /// <summary>
        /// Requests details per page and returns false if any request fails; a null or empty map
        /// returns true. Pages already handled in this run with the same version are skipped, and
        /// so are pages whose stored version matches when the language is unchanged. Example: page
        /// P1 version 3 appears in two sections, so the first call fetches and records it and the
        /// second skips it.
        /// </summary>
        private async Task<bool> GetDetailsAsync(Dictionary<string, string> Page, bool changedLanguage)
        {
            bool detailsAllResult = true;
            if (Page == null || Page.Count == 0)
            {
                return true;
            }

            ArtLog.E($"[+][page] {Page.Count}------------------------------------------------------------------");
            foreach (var PageDic in Page)
            {
                // item 중 중복되는 pageID를 가지고 있는 경우 skip
                if (this.pageDictionary.TryGetValue(PageDic.Key, out string dictionaryPageVersion) && PageDic.Value == dictionaryPageVersion)
                {
                    ArtLog.D("        [page][" + PageDic.Key + "][" + PageDic.Value + "] pageDictionary skip!");
                    continue;
                }

                // 기존 version과 동일한 경우 skip
                if (DBControl.Instance.GetPageVersion(out string dbVersion, PageDic.Key)
                    && PageDic.Value == dbVersion
                    && changedLanguage == false)
                {
                    // A page that matches the DB is recorded as well, so later sections in the
                    // same run skip it without reading the database again.
                    this.AddPageDictionary(PageDic.Key, PageDic.Value);

                    ArtLog.D("        [page][" + PageDic.Key + "][" + PageDic.Value + "] db version same! skip!");
                    continue;
                }

                // id 단위의 page id로 details api 호출
                var commandItem = new ServerGetDetails(PageDic.Key, PageDic.Value, null);
                bool detailsResult = await commandItem.RequestSyncServerDataAsync(false);

                ArtLog.E($"        [page][{PageDic.Key}][{PageDic.Value}][{detailsResult}] Count({commandItem.ContentList.Count})");
                detailsAllResult &= detailsResult;

                // A page is saved and recorded only when the request succeeded and returned
                // content. A successful but empty answer is not recorded, so another section
                // listing the same page requests it again.
                if (detailsResult == true && commandItem.ContentList.Count != 0)
                {
                    // 성공시, 전체 content 중 background를 찾아서 update
                    DataManager.Instance.RequestCommand(new DataUpdateDetailsCommand(commandItem, PageDic.Key, PageDic.Value, changedLanguage));
                    this.AddPageDictionary(PageDic.Key, PageDic.Value);

                    // Blocks the current thread for 200 ms after each saved page before the next
                    // request.
                    Task.Delay(200).Wait();
                }
            }

            ArtLog.E($"[-][page] {Page.Count} : {detailsAllResult}------------------------------------------------------------------");
            return detailsAllResult;
        }

        /// <summary>
        /// Chooses the contents source by sub-category type. Personal and dynamic categories make
        /// their own request and return null on failure. Other categories read from the batched
        /// ServerGetContents answer: they return null when that batch failed, and an empty
        /// ContentsInfo when the category is not in it. Callers treat null as a failure and an
        /// empty result as a skip.
        /// </summary>
        private async Task<ContentsInfo> GetContentsInfoAsync(Category item, bool isSSOLoginStatus, string memberType, ServerGetContents contentListData, bool contentListResult)
        {
            var contentsInfo = new ContentsInfo();

            if (item.SubCategoryType == ServerDefine.SubCategoryType.Personal)
            {
                // A signed-out user gets an empty ContentsInfo rather than null, so personal
                // categories are skipped without being counted as failures.
                if (!isSSOLoginStatus)
                {
                    ArtLog.I($"      [{item.CategoryID}]  skip! Personal type error! (isSSOLoginStatus({isSSOLoginStatus}) or memberType({memberType}))! can not get contents response!");
                    return contentsInfo;
                }

                // Category의 CategoryID를 기준으로 Contents sync, Personal일경우 부모 RowID를 사용
                var personalContents = new ServerGetDynamicPersonal(item, memberType);
                if (!await personalContents.RequestSyncServerDataAsync(false))
                {
                    ArtLog.E("      [" + item.CategoryID + "] DynamicPersonal sync fail!");
                    return null;
                }

                contentsInfo = personalContents.Info;
                Task.Delay(100).Wait();
            }
            else if (item.SubCategoryType == ServerDefine.SubCategoryType.Dynamic)
            {
                // Category의 CategoryID를 기준으로 Contents sync
                var dynamicContents = new ServerGetDynamicContents(item);
                if (!await dynamicContents.RequestSyncServerDataAsync(false))
                {
                    ArtLog.E("      [" + item.CategoryID + "] DynamicContents sync fail!");
                    return null;
                }

                contentsInfo = dynamicContents.Info;
                Task.Delay(100).Wait();
            }
            else
            {
                if (contentListResult)
                {
                    if (contentListData.CategoryContentsInfo.TryGetValue(item.CategoryID, out ContentsInfo value))
                    {
                        contentsInfo = value;
                    }
                    else
                    {
                        ArtLog.E("can not find the " + item.CategoryID + " category!");
                    }
                }
                else
                {
                    ArtLog.E("      [" + item.CategoryID + "] Contents sync fail! " + "([SubCategoryType:" + item.SubCategoryType + "][ParentID:" + item.ParentID + "])");
                    return null;
                }
            }

            return contentsInfo;
        }

        /// <summary>
        /// Builds the Category that represents a section: its ID is the section ID, its parent is
        /// the row and its version is the section update date. An empty command maps to
        /// SubCategoryType.None.
        /// </summary>
        private Category GetSectionCategory(HomeSection section)
        {
            return new Category()
            {
                CategoryID = section.SectionID, // section.SectionID == section.LinkID
                ParentID = section.RowID,
                CategoryType = section.SectionType,
                SubCategoryType = string.IsNullOrEmpty(section.Command) ? ServerDefine.SubCategoryType.None : section.Command,
                DynamicType = section.DynamicType,
                CategoryVersion = section.SectionUpdateDate,
                Order = section.SectionOrder,
                NameType = "TEXT",

                // detail api로 받는 항목..
                LinkID = section.LinkID,
                LanguageCode = section.LanguageCode,
                CategoryName = section.SectionName,
                EnglishName = section.SectionEnglishName,
            };
        }

        /// <summary>
        /// Maps one home item to a ContentList entry in the section's category under the given row.
        /// The section's update date becomes the entry's version, and a non-numeric ItemOrder
        /// leaves whatever TryParse yields.
        /// </summary>
        private void CreateContentList(out ContentList contentListItem, HomeItem item, HomeSection section, string rowID)
        {
            contentListItem = new ContentList();

            // ContentList는 CategoryDB에 INSERT함
            contentListItem.CategoryID = section.SectionID;
            contentListItem.CategoryType = section.SectionType;
            contentListItem.SubCategoryType = section.Command;
            // DynamicType is filled from the section's TargetService, not from its DynamicType.
            contentListItem.DynamicType = section.TargetService;
            contentListItem.ContentID = item.ItemID;
            contentListItem.Version = section.SectionUpdateDate;
            NumericUtil.TryParse(item.ItemOrder, out int order);
            contentListItem.ContentOrder = order;
            contentListItem.ParentID = rowID;
        }

        /// <summary>
        /// For each ambient item, finds the placement category whose ID equals the item's Param,
        /// parents it to the item's section and collects it for saving. Its content is downloaded
        /// and saved from the content-app map, or from the art map if the content-app map has no
        /// entry. Items without a matching placement category are only logged.
        /// </summary>
        private List<Category> UpdateAmbientCategory(List<HomeItem> ambientList, AmbientServerGetPlacement placementData, AmbientServerGetContentApp contentAppData, AmbientServerGetContentArt contentArtData, bool changedLanguage)
        {
            var results = new List<Category>();
            foreach (var item in ambientList)
            {
                var contentAppList = new List<Content>();
                var contentAppListMap = new Dictionary<string, List<ContentList>>();
                var artAppList = new List<Content>();
                var artAppListMap = new Dictionary<string, List<ContentList>>();

                var found = placementData.CategoryList.Find(x => x.CategoryID == item.Param);
                if (found != null)
                {
                    ArtLog.E("find " + item.ItemID);
                    found.ParentID = item.SectionID;
                    found.Order = item.ItemOrder;
                    results.Add(found); // category insert

                    if (contentAppData.ContentListMap.ContainsKey(found.CategoryID))
                    {
                        contentAppListMap.Add(found.CategoryID, contentAppData.ContentListMap[found.CategoryID]);
                        foreach (var contentList in contentAppListMap[found.CategoryID])
                        {
                            var content = contentAppData.ContentAppList.Find(x => x.ContentID == contentList.ContentID);
                            if (content != null)
                            {
                                contentAppList.Add(content);
                            }
                        }

                        ArtLog.E($" {found.CategoryID} belong to contentapp , [{contentAppData.ContentListMap[found.CategoryID].Count}] [{contentAppList.Count}]");
                    }
                    else if (contentArtData.ContentListMap.ContainsKey(found.CategoryID))
                    {
                        artAppListMap.Add(found.CategoryID, contentArtData.ContentListMap[found.CategoryID]);
                        foreach (var contentList in artAppListMap[found.CategoryID])
                        {
                            var content = contentArtData.ArtInfoList.Find(x => x.ContentID == contentList.ContentID);
                            if (content != null)
                            {
                                artAppList.Add(content);
                            }
                        }

                        ArtLog.E($" {found.CategoryID} belong to artapp , [{contentArtData.ContentListMap[found.CategoryID].Count}] [{artAppList.Count}]");
                    }
                    else
                    {
                        ArtLog.E(" " + found.CategoryID + " belong nothing");
                    }

                    // When the placement category ID differs from the item ID, the content map is
                    // re-keyed under the item ID. Each ContentList entry and the category itself
                    // take the item ID. Example: Param "C9" with ItemID "I3" saves the category
                    // and its entries as "I3", parented to the section.
                    if (found.CategoryID != item.ItemID)
                    {
                        // replace to serverCategory to itemID
                        ArtLog.E("item_id[" + item.ItemID + "] and category id[" + found.CategoryID + "] is different");
                        if (contentAppListMap.Count > 0)
                        {
                            var contentListList = contentAppListMap[found.CategoryID];
                            contentAppListMap.Remove(found.CategoryID);
                            contentListList.ForEach(x =>
                            {
                                x.CategoryID = item.ItemID;
                                x.ParentID = item.SectionID;
                            });
                            contentAppListMap.Add(item.ItemID, contentListList);
                        }

                        if (artAppListMap.Count > 0)
                        {
                            var contentListList = artAppListMap[found.CategoryID];
                            artAppListMap.Remove(found.CategoryID);
                            contentListList.ForEach(x =>
                            {
                                x.CategoryID = item.ItemID;
                                x.ParentID = item.SectionID;
                            });
                            artAppListMap.Add(item.ItemID, contentListList);
                        }

                        found.CategoryID = item.ItemID;
                    }

                    if (contentAppList.Count > 0 && contentAppListMap.Count > 0)
                    {
                        ArtLog.I($"[Count] contentAppList({contentAppList.Count}), contentAppListMap({contentAppListMap.Count})");
                        this.UpdateAmbientContent(contentAppList);
                        DataManager.Instance.RequestCommand(new DataUpdateAmbientContentListCommand(contentAppListMap, false));
                    }

                    if (artAppList.Count > 0 && artAppListMap.Count > 0)
                    {
                        ArtLog.I($"[Count] artAppList({artAppList.Count}), artAppListMap({artAppListMap.Count})");
                        this.UpdateAmbientContent(artAppList);
                        DataManager.Instance.RequestCommand(new DataUpdateAmbientContentListCommand(artAppListMap, true));
                    }
                }
                else
                {
                    ArtLog.E("don't find " + item.ItemID);
                }
            }

            return results;
        }

        /// <summary>
        /// Turns home items into art-store categories parented to the section, dropping items that
        /// cannot be synced. An item without a command is dropped, and so is a normal or dynamic
        /// item without a URL or a normal item with neither DynamicType nor RepresentativeID.
        /// Example: a normal item with a URL and a RepresentativeID is kept. Null items yield an
        /// empty list.
        /// </summary>
        private List<Category> GetArtStoreCategoryList(List<HomeItem> items, HomeSection section)
        {
            var categoryList = new List<Category>();

            if (items == null)
            {
                ArtLog.E($"[arthome][{section.LinkID}] items is null !");
                return categoryList;
            }

            foreach (var item in items)
            {
                NumericUtil.TryParse(item.ItemOrder, out int order);

                var tag = new List<string> { item.Tag };
                ArtLog.E($"[arthome][{section.LinkID}][item][{item.ItemOrder}] ItemID({item.ItemID}), {item.ItemName}, {item.ItemExtraInfo}, Command({item.Command}), TargetService({item.TargetService}),RepresentativeID({item.RepresentativeID}),ItemUrl({item.ItemUrl})");
                if (string.IsNullOrEmpty(item.Command))
                {
                    ArtLog.I($"      [{item.ItemID}][{item.Command}][{item.DynamicType}][{item.ItemName}]  skip! Command is null! ");
                    continue;
                }

                if (item.Command == ServerDefine.SubCategoryType.Normal || item.Command == ServerDefine.SubCategoryType.Dynamic)
                {
                    if (string.IsNullOrEmpty(item.ItemUrl))
                    {
                        ArtLog.I($"      [{item.ItemID}][{item.Command}][{item.DynamicType}][{item.ItemName}]  skip! ( url({item.ItemUrl}) )is null! ");
                        continue;
                    }
                }

                if (item.Command == ServerDefine.SubCategoryType.Normal && string.IsNullOrEmpty(item.DynamicType) && string.IsNullOrEmpty(item.RepresentativeID))
                {
                    ArtLog.I($"      [{item.ItemID}][{item.Command}][{item.DynamicType}][{item.ItemName}]  skip! ( RepresentativeID({item.RepresentativeID}) or url({item.ItemUrl}) )is null! ");
                    continue;
                }

                var itemCategory = new Category(
                    -1,
                    item.ItemID,
                    section.SectionID,
                    item.ItemExtraInfo,
                    item.ItemName,
                    item.EnglishName,
                    item.ItemUpdateData,
                    0,
                    true,
                    item.ItemUrl,
                    this.GetPath(item),
                    item.Command,
                    item.DynamicType,
                    tag,
                    item.RepresentativeID,
                    order,
                    string.Empty,
                    string.Empty,
                    item.LanguageCode,
                    "TEXT");

                categoryList.Add(itemCategory);
            }

            return categoryList;
        }

        private void GetUpdateList(ref string contentIDs, ref List<ContentList> contentListList, List<HomeItem> items, HomeSection section, string rowID)
        {
            var currencyOption = DBControl.Instance.IsCurrencySymbolPositionBack();
            foreach (var item in items)
            {
                ArtLog.E("[arthome][item][" + item.ItemOrder + "] " + item.ItemID + ", " + item.ItemName + "," + item.EnglishName + ", " + item.ItemExtraInfo);
                this.CreateContentList(out ContentList contentListItem, item, section, rowID);

                // contentListList에 일단 추가
                contentListList.Add(contentListItem);

                if (DataContent.Instance.GetContentItem(out Content info, item.ItemID, currencyOption) && info.ContentVersion == item.ItemUpdateData)
                {
                    // db 같으므로 skip
                    continue;
                }

                // 다른 경우 update List에 추가  get content Info!
                contentIDs = contentIDs == string.Empty ? item.ItemID : contentIDs + "," + item.ItemID;
            }

            ArtLog.E(contentIDs ?? "");
        }

        private bool IsSameCategoryVersion(string serverVersion, string dbVersion)
        {
            ArtLog.E("[SyncArt] serverVersion :  " + serverVersion + " , dbVersion:" + dbVersion);
            if (!string.IsNullOrEmpty(serverVersion))
            {
                if (!string.IsNullOrEmpty(dbVersion))
                {
                    if (serverVersion == dbVersion)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsChangedContentVersion(ContentList item, ref List<string> sameVersionContentIDs)
        {
            // version 값이 없으면 무조건 changed
            if (string.IsNullOrEmpty(item.Version))
            {
                ArtLog.I("[SyncArt][" + item.ContentID + "] 4-0-2-0 isChangedVersion(True) Version IsNullOrEmpty");
                return true;
            }

            // DB에 No exist in db 일경우 changed
            if (!DBControl.Instance.GetContentValue(out string dbVersion, "ContentVersion", item.ContentID) || string.IsNullOrEmpty(dbVersion))
            {
                ArtLog.I("[SyncArt][" + item.ContentID + "] 4-0-2-1 isChangedVersion(True) No exist in db");
                return true;
            }

            // changed?
            bool isChangedVersion = item.Version != dbVersion;

            // category에 같은 id가 2개 이상 내려와 중복되는 경우 해당 ID에 대한 가격 정보를 찾아서 item.Version에 두번 기록되는 오류 발생 하여, 변경사항이 없는 item id list 갱신
            if (!isChangedVersion && !sameVersionContentIDs.Contains(item.ContentID))
            {
                ArtLog.I($"[SyncArt] 4-0-2-2 isChangedVersion({isChangedVersion}) [Version({item.Version}), dbVersion({dbVersion})] Add({item.ContentID}) ");
                sameVersionContentIDs.Add(item.ContentID);
            }
            else
            {
                ArtLog.I($"[SyncArt] 4-0-2-3 isChangedVersion({isChangedVersion}) [Version({item.Version}), dbVersion({dbVersion})] ({item.ContentID})");
            }

            return isChangedVersion;
        }

        /// <summary>
        /// Records a page version for this run, replacing an older version when the page ID is
        /// already present. A repeat with the same version leaves the entry unchanged.
        /// </summary>
        private void AddPageDictionary(string pageID, string pageVersion)
        {
            if (this.pageDictionary.TryGetValue(pageID, out string dictionaryPageVersion))
            {
                if (pageVersion != dictionaryPageVersion)
                {
                    // update
                    ArtLog.I("[" + pageID + "] update version from (" + dictionaryPageVersion + ") to (" + pageVersion + ")");
                    this.pageDictionary[pageID] = pageVersion;
                }
                else
                {
                    ArtLog.I("[" + pageID + "]  skip update (" + pageVersion + ")");
                }
            }
            else
            {
                // add new version
                ArtLog.I("[" + pageID + "] add new version (" + pageVersion + ")");
                this.pageDictionary.Add(pageID, pageVersion);
            }
        }

        /// <summary>
        /// Reports the ID of the thread that calls ToString, which is not necessarily the thread
        /// that ran the sync.
        /// </summary>
        public override string ToString()
        {
            return "ServerSyncContentDataCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
