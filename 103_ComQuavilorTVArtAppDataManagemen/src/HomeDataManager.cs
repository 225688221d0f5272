/*
 * Public request API of the ambient home and the NFT (third-party preview) data. Each Request*
 * method does nothing on Frame devices except log, and otherwise only enqueues a command for the
 * worker. SyncAmbientHomeData reloads banners, launcher items, categories, contents and routines
 * from the ambient database, splits contents by type into app and art lists keyed by category, and
 * then builds. BuildNFTList keeps one entry per third-party package in nftMap, reuses cached
 * preview data, and starts listening for content-service change events once. A change event, or a
 * store change reported to OnChange, refreshes or clears a package's entry and queues a new sync.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.TV.DownloadableApplications;
using Tizen.Applications;
using Tizen.TV.Service.ContentService;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class HomeDataManager : Singleton<HomeDataManager>, IDisposable, IConfigStrListener
    {
        /// <summary>
        /// Shared with the row builders. It is replaced by SetCategoryList and pruned by
        /// BuildNFTTiles when an NFT row cannot be built.
        /// </summary>
        List<Category> categories;
        /// <summary>
        /// Raw launcher items from the last non-empty load, read by GetThirdPartyApps and
        /// BuildUpdateVconfValue.
        /// </summary>
        List<AmbientLauncherItem> launcherList;

        /// <summary>
        /// Substring searched for in each item attribute by GetNFTSectionAttributeCtype.
        /// </summary>
        const string categoryTypeKeyStr = "ctype";
        /// <summary>
        /// Name of the marker file polled by the listener task before it listens for
        /// content-service events.
        /// </summary>
        const string WM_CONTENTSERVICE_READY = ".contentservice_ready";

        public void RequestUpdateAmbientFavoriteContent()
        {
            ArtLog.E("+");
            // On Frame devices only a log is written. Elsewhere the command merges with a pending
            // one of the same type.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                ArtLog.E("current product is frame , shouldn't call this function");
                return;
            }
            HomeDataRequestCommand command = new HomeDataRequestCommand(HomeDataRequestType.UpdateAmbientFavoriteContent);
            AddToCommandLists(command);
        }

        public void RequestUpdateAmbientRoutine()
        {
            ArtLog.E("+");
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                ArtLog.E("current product is frame , shouldn't call this function");
                return;
            }
            HomeDataRequestCommand command = new HomeDataRequestCommand(HomeDataRequestType.UpdateAmbientRoutine);
            AddToCommandLists(command);
        }

        /// <summary>
        /// serversync makes the resulting build report News instead of All. If a sync is already
        /// queued, this command's flag and callback are discarded.
        /// </summary>
        public void RequestSyncAmbientHomeData(bool serversync = false, EventHandler<bool> callback = null)
        {
            ArtLog.E("+");
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                ArtLog.E("current product is frame , shouldn't call this function");
                return;
            }
            HomeDataRequestCommand command = new HomeDataRequestCommand(HomeDataRequestType.SyncAmbientHomeData, serversync, callback);
            AddToCommandLists(command);
        }

        void UpdateAmbientFavoriteContent()
        {
            // With nothing published yet, a full sync runs instead. That sync also loads favorites
            // when a favorite category exists.
            if (string.IsNullOrEmpty(previewStrCacheStr))
            {
                ArtLog.E("call UpdateAmbientFavoriteContent when previewStrCacheStr is empty , just call SyncAmbientHomeData");
                SyncAmbientHomeData();
                return;
            }

            List<Content> favoriteContentList = DataHomeAmbient.GetInstance().GetFavoriteAmbientList();

            SetFavoriteContentList(favoriteContentList);
            BuildHomeData(HomeDataUpdateType.FavouriteUpdate);
        }

        void UpdateAmbientRoutine()
        {
            // Same fallback to a full sync as the favorite update when nothing has been published.
            if (string.IsNullOrEmpty(previewStrCacheStr))
            {
                ArtLog.E("call UpdateAmbientRoutine when previewStrCacheStr is empty , just call SyncAmbientHomeData");
                SyncAmbientHomeData();
                return;
            }

            List<AmbientContentRoutine> ambientContentRoutines = DataHomeAmbient.GetInstance().GetAmbientRoutineList();

            SetRoutineList(ambientContentRoutines);
            BuildHomeData(HomeDataUpdateType.RoutineUpdate);
        }

        bool SyncAmbientHomeData(bool serversync = false)
        {
            try
            {
                // Banners and launcher items are set before the category check. Their setters
                // ignore null or empty lists, which keeps the previous tiles.
                List<AmbientBanner> banners = DataHomeAmbient.GetInstance().GetBannerList();

                SetBannerList(banners);

                List<AmbientLauncherItem> list = DataHomeAmbient.GetInstance().GetLauncherList();
                SetLauncherList(list);

                List<Category> tempCategoryList = DataHomeAmbient.GetInstance().GetAmbientCategoryList();
                // A null category list aborts before any content is read. An empty one continues,
                // but SetCategoryList ignores it and the old categories and tile maps stay in use.
                if (tempCategoryList == null)
                {
                    ArtLog.E("category list can not be null");
                    return false;
                }

                // This also rebuilds nftMap, which the NFT tile count in the loop below depends
                // on.
                SetCategoryList(tempCategoryList);

                List<Content> contenAppList = new List<Content>();
                List<Content> artAppList = new List<Content>();
                Dictionary<string, List<ContentList>> contentListMap1 = new Dictionary<string, List<ContentList>>();
                Dictionary<string, List<ContentList>> contentListMap2 = new Dictionary<string, List<ContentList>>();

                ArtLog.E($"[Browser] categoryList count {tempCategoryList.Count}");
                for (int i = 0; i < tempCategoryList.Count; i++)
                {
                    Category category = tempCategoryList[i];
                    List<Content> contents = DataHomeAmbient.GetInstance().GetAmbientContents(category.CategoryID);
                    ArtLog.E($"[Browser]category name [{category.CategoryName}] contents count {contents?.Count}");
                    // NFT categories whose preview currently holds zero tiles are skipped, for
                    // example a package whose preview was cleared or could not be read.
                    if (IsNFTCategory(category) && ContentNumberInNFTCategoty(category.CategoryID) == 0) continue;

                    //for favortie
                    if (IsFavoriteCategory(category))
                    {
                        // Favorites are loaded as their own list. The favorite category
                        // contributes no content row of its own.
                        List<Content> favoriteContentList = DataHomeAmbient.GetInstance().GetFavoriteAmbientList();
                        SetFavoriteContentList(favoriteContentList);
                        continue;
                    }

                    if (IsCustomCompCategory(category)) continue;

                    //this category is a nft category or has contents
                    if (IsNFTCategory(category) || (contents != null && contents.Count > 0))
                    {
                        // Only contents that also appear in the category's content list are kept,
                        // and that list entry supplies the category id used as the map key.
                        List<ContentList> contentLists = DataHomeAmbient.GetInstance().GetAmbientContentLists(category.CategoryID);
                        for(int j = 0; j < contents?.Count; j++)
                        {
                            Content content = contents[j];
                            ContentList contentOrder = contentLists.Find(x => x.ContentID == content.ContentID);
                            if (contentOrder != null)
                            {
                                // Apps go to the first map, which feeds the content-app rows.
                                // Static images and videos go to the second, which feeds the art
                                // rows. Other types are dropped.
                                if (content.ContentType == ContentDefine.ContentType.App)
                                {

                                    contenAppList.Add(content);
                                    if (contentListMap1.ContainsKey(contentOrder.CategoryID))
                                    {
                                        contentListMap1[contentOrder.CategoryID].Add(contentOrder);
                                    }
                                    else
                                    {
                                        contentListMap1.Add(contentOrder.CategoryID, new List<ContentList>() { contentOrder });
                                    }
                                }
                                else if (content.ContentType == ContentDefine.ContentType.StaticImage || content.ContentType == ContentDefine.ContentType.Video)
                                {
                                    artAppList.Add(content);
                                    if (contentListMap2.ContainsKey(contentOrder.CategoryID))
                                    {
                                        contentListMap2[contentOrder.CategoryID].Add(contentOrder);
                                    }
                                    else
                                    {
                                        contentListMap2.Add(contentOrder.CategoryID, new List<ContentList>() { contentOrder });
                                    }
                                }
                            }
                        }
                    }
                }




                // Both setters ignore empty input, so a sync with no app contents or no art
                // contents keeps the previous rows of that kind.
                SetContentAppList(contenAppList, contentListMap1);
                SetArtAppList(artAppList, contentListMap2);

                List<AmbientContentRoutine> routines = DataHomeAmbient.GetInstance().GetAmbientRoutineList();
                SetRoutineList(routines);
                this.BuildHomeData((serversync == true) ? HomeDataUpdateType.News : HomeDataUpdateType.All);
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                return false;
            }
        }

        string GetNFTPkgId(Category cat)
        {
            string packageId = string.Empty;
            // Returns the value of the first tag starting with tzn_pkg_id, e.g. "tzn_pkg_id=abc"
            // gives "abc". Without such a tag it returns an empty string, and a null Tag list
            // throws.
            foreach (string s in cat.Tag)
            {
                if (s.StartsWith("tzn_pkg_id"))
                {
                    packageId = s.Split('=')?[1];
                    break;
                }
            }
            return packageId;
        }

        string GetNFTAppId(Category cat)
        {
            string appId = string.Empty;
            // Same tag parsing as GetNFTPkgId, for the tzn_app_id tag.
            foreach (string s in cat.Tag)
            {
                if (s.StartsWith("tzn_app_id"))
                {
                    appId = s.Split('=')?[1];
                    break;
                }
            }
            return appId;
        }

        List<string> GetThirdPartyApps(List<Category> categories)
        {
            List<string> thidPartyApplist = new List<string>();

            try
            {
                // Collects distinct app ids from NFT categories, then from launcher items resolved
                // to installed apps. An NFT category without the app-id tag adds one empty string.
                // Any exception, such as a null launcherList, ends the collection and returns what
                // was gathered so far.
                foreach (var x in categories)
                {
                    if (IsNFTCategory(x))
                    {
                        string appId = GetNFTAppId(x);
                        if (!thidPartyApplist.Contains(appId))
                        {
                            thidPartyApplist.Add(appId);
                        }
                    }
                }

                foreach (var lunchItem in launcherList)
                {
                    DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(lunchItem.Item_ID);
                    if ((app != null) && !thidPartyApplist.Contains(app.AppId))
                    {
                        thidPartyApplist.Add(app.AppId);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
            }

            return thidPartyApplist;
        }

        int GetNFTSectionAttributeCtype(JArray attributes)
        {
            // Returns the integer after '=' in the first attribute whose text contains ctype
            // anywhere, e.g. "ctype=2" gives 2. A null array or no match gives -1.
            if (attributes == null) return -1;

            try
            {
                foreach (JToken attribute in attributes)
                {
                    string s = attribute.ToString();
                    if (s.Contains(categoryTypeKeyStr))
                    {
                        NumericUtil.TryParse(s.Split('=')?[1], out int value);
                        return value;
                    }
                }
                return -1;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                return -1;
            }
        }

        HomeUITile NFTItemTile(ContentDBTile nftTile, string appId)
        {
            try
            {
                // Unlike CommonTile, a remote image leaves image_path unset. A non-remote image
                // takes the separate ImagePath field, not ImageUrl.
                HomeUITile tile = new HomeUITile();
                tile.extra_app_id = nftTile.ID.ToString(); //this contentservice DB id
                if (StringStartWithHttp(nftTile.ImageUrl))
                {
                    tile.image_url = nftTile.ImageUrl;
                }
                else
                {
                    tile.image_path = nftTile.ImagePath;
                }
                tile.title = nftTile.Title;
                tile.subtitle = nftTile.SubTitle;
                tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.NFT);
                tile.action_type = nftTile.ActionType;
                tile.action_play_url = nftTile.ActionPlayUrl;
                tile.type = "NFT";

                NumericUtil.TryParse(nftTile.Position, out int p);
                tile.position = p;

                tile.tile_id = nftTile.ID.ToString();

                //these deep link info will also be delivered to 3rd party ap if
                //this tile is been selected
                tile.deep_link_info = new HomeUITileDeeplinkInfo();
                // Selecting the tile launches the third-party app by id and passes the tile's play
                // URL as the extra.
                tile.deep_link_info.deep_link_mode = "APP_LAUNCH";
                tile.deep_link_info.deep_link_id = appId;
                tile.deep_link_info.deep_link_extra = nftTile.ActionPlayUrl;
                return tile;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Null or empty ids return null, and a failed read or parse is logged and returns null. On
        /// success the package is recorded once in thirdPartyAppList with its store id, provided
        /// the installed app can be resolved.
        /// </summary>
        ContentDBAccelerator BuildNFT(string appPkgID)
        {
            try
            {
                if (string.IsNullOrEmpty(appPkgID))
                {
                    return null;
                }

                string metaData = ContentDBAPI.GetPreviewMetadata(appPkgID);
                ContentDBAccelerator acc = JsonConvert.DeserializeObject<ContentDBAccelerator>(metaData);

                if (acc != null)
                {
                    int index = thirdPartyAppList.FindIndex(o => o.pkgName == appPkgID);
                    if (index == -1)
                    {
                        Package package = PackageManager.GetPackage(appPkgID);
                        // The package's main application id is used to find the store record.
                        // Without a record, nothing is recorded.
                        DownloadableApp downloadableApp = DataUtil.AppDBInstance.GetDownloadableApp(package?.MainApplication?.ApplicationId);
                        if (downloadableApp != null)
                        {
                            thirdPartyAppList.Add((appPkgID, downloadableApp.StoreId));
                        }
                    }
                }

                return acc;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                return null;
            }
        }
        void ClearNFTCPData(string appPkgID)
        {
            // Keeps the category but drops the preview. The queued sync calls BuildNFTList, which
            // re-reads the preview because a null accelerator is never reused; if that read also
            // fails, the category is skipped for having zero tiles.
            if (nftMap.ContainsKey(appPkgID))
            {
                ArtLog.I(appPkgID + " was Uninstall, remove all related Data At Ambient Home.");
                Category c = nftMap[appPkgID].Item1;
                nftMap[appPkgID] = new Tuple<Category, ContentDBAccelerator>(c, null);

                RequestSyncAmbientHomeData();
            }
        }

        /// <summary>
        /// Maps a package id to its category and preview data. BuildNFTList replaces it wholesale,
        /// and the event handlers update single entries.
        /// </summary>
        private Dictionary<string, Tuple<Category, ContentDBAccelerator>> nftMap =
            new Dictionary<string, Tuple<Category, ContentDBAccelerator>>();
        ContentDBEvent contentDBEvent;
        void BuildNFTList(List<Category> categories)
        {
            try
            {
                Dictionary<string, Tuple<Category, ContentDBAccelerator>> tempMap =
                    new Dictionary<string, Tuple<Category, ContentDBAccelerator>>();

                foreach (var cat in categories)
                {
                    if (IsNFTCategory(cat))
                    {
                        string packageId = GetNFTPkgId(cat);

                        // The first NFT category per package wins. Later categories with the same
                        // package tag are ignored, and categories without a package tag are left
                        // out.
                        if (!string.IsNullOrEmpty(packageId) && !tempMap.ContainsKey(packageId))
                        {
                            if (nftMap.ContainsKey(packageId))
                            {
                                // Cached preview data is reused when present, so an unchanged
                                // package does not query the content service again. A null entry
                                // is fetched again.
                                if(nftMap[packageId].Item2 == null)
                                {
                                    tempMap.Add(packageId, new Tuple<Category, ContentDBAccelerator>(cat, BuildNFT(packageId)));
                                }
                                else
                                {
                                    tempMap.Add(packageId, new Tuple<Category, ContentDBAccelerator>(cat, nftMap[packageId].Item2));
                                }
                            }
                            else
                            {
                                ContentDBAccelerator item2 = BuildNFT(packageId);
                                tempMap.Add(packageId, new Tuple<Category, ContentDBAccelerator>(cat, item2));
                            }
                        }
                    }
                }

                // Packages no longer tagged by any category drop out of the map here.
                nftMap = tempMap;

                // The listener is created once, on the first list that has any NFT package. It is
                // never recreated afterwards.
                if (contentDBEvent == null && nftMap.Count > 0)
                {
                    contentDBEvent = new ContentDBEvent();
                    contentDBEvent.EventReceived += ContentDBEventReceived;
                    FSParallelThread.Task((o) =>
                    {
                        int count = 30;
                        while (true)
                        {
                            ArtLog.E($"........WM_CONTENTSERVICE_READY............. Check Count: {count}");
                            // Checks once a second for up to about 30 seconds for the readiness
                            // marker file, then tries to listen whether or not it appeared.
                            if (new FileInfo("/run/user/5001/" + WM_CONTENTSERVICE_READY).Exists || count == 0)
                            {
                                break;
                            }
                            count--;
                            Thread.Sleep(1000);
                        }

                        if (count == 0)
                        {
                            ArtLog.E("-----WM_CONTENTSERVICE_READY Failed! Critical Issue From Content Servie!---------");
                        }

                        // Listen is tried up to three times, one second apart. After three
                        // failures no events arrive, and no retry follows because contentDBEvent
                        // is already set.
                        count = 3;
                        while (count != 0)
                        {
                            try
                            {
                                contentDBEvent.Listen();
                            }
                            catch(Exception ex)
                            {
                                ArtLog.E($"ContentService Side Issue! Can't listen : {ex.Message} / {count}");
                                Thread.Sleep(1000);
                                count--;
                                continue;
                            }
                            ArtLog.E("************* Success Listen contentDBEvent function");
                            break;
                        }
                        return true;
                    }, null, false, 5000);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        void ContentDBEventReceived(object sender, ContentDBEventArgs e)
        {
            try
            {
                // Refreshes the changed package's preview in place, keeps its category, and queues
                // a full sync. Events for packages not in nftMap are ignored.
                if (nftMap.ContainsKey(e.PackageName))
                {
                    ArtLog.I(e.PackageName + " content db changed");
                    // A failed read stores null, which makes the next sync skip the category.
                    ContentDBAccelerator item2 = BuildNFT(e.PackageName);
                    Category c = nftMap[e.PackageName].Item1;
                    nftMap[e.PackageName] = new Tuple<Category, ContentDBAccelerator>(c, item2);
                    ArtLog.I("set latest " + e.PackageName + " to the nftMap");
                    RequestSyncAmbientHomeData();
                }
                else
                {
                    ArtLog.I(e.PackageName + " is not in the nftMap");
                }
            }
            catch (Exception ec)
            {
                ArtLog.E(ec.Message);
            }
        }

        int ContentNumberInNFTCategoty(string categoryID)
        {
            // Counts the tiles across all sections of the first nftMap entry for this category
            // that has sections. Returns zero when no entry does.
            int ret = 0;
            foreach (var item in nftMap.Values)
            {
                if (item.Item1.CategoryID.Equals(categoryID))
                {
                    if (item.Item2?.Sections != null)
                    {
                        foreach (ContentDBSection section in item.Item2?.Sections)
                        {
                            if (section?.Tiles != null)
                            {
                                foreach (ContentDBTile tile in section?.Tiles)
                                {
                                    ret++;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            return ret;
        }

        void UpdateThirdPartyPackageIds(List<string> thirdPartyPackageIds)
        {
            // Publishes the ids as {"app_layer":{"list":[{"id":...}]}} to a vconf key separate
            // from the home summary.
            JArray array = new JArray();
            foreach (string id in thirdPartyPackageIds)
            {
                JObject list_obj = new JObject();
                list_obj.Add("id", id);
                array.Add(list_obj);
            }

            JObject appList = new JObject();
            appList.Add("list", array);

            JObject app_layer = new JObject();
            app_layer.Add("app_layer", appList);
            ArtLog.E($"UpdateThirdPartPackageIds  {app_layer.ToString().Replace("\n", " ")} ");

            VconfKeyUtil.SetVconfString("db/lifestyle/thirdparty/list", app_layer.ToString());
        }

        public void UpdateThirdPartyPackageIds(List<Category> categories)
        {
            // Collects distinct package ids from NFT categories. An NFT category without the
            // package tag adds one empty id, and a null category list publishes nothing.
            List<string> thirdPartyPackageIds = new List<string>();
            try
            {
                foreach (var x in categories)
                {
                    if (IsNFTCategory(x))
                    {
                        string pkgId = GetNFTPkgId(x);
                        if (!thirdPartyPackageIds.Contains(pkgId))
                        {
                            thirdPartyPackageIds.Add(pkgId);
                        }
                    }
                }

                UpdateThirdPartyPackageIds(thirdPartyPackageIds);
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            try
            {
                // The match uses the value alone, against the store ids recorded by BuildNFT. A
                // match clears that package's preview and forgets the pair, so a later BuildNFT
                // can record it again.
                int index = thirdPartyAppList.FindIndex(o => o.storeId == changedValue);
                if (index != -1)
                {
                    (string pkgId, string)ischeck = thirdPartyAppList[index];
                    string pkgName = ischeck.pkgId;
                    ArtLog.E($"[OnChange] Need to disable this 3rdParty CP [{pkgName}] app's preview At Ambient Page.");
                    ClearNFTCPData(pkgName);
                    thirdPartyAppList.RemoveAt(index);
                }
            }
            catch (Exception e)
            {
                ArtLog.E($"[OnChange] {e.Message}");
            }
        }
    }
}
