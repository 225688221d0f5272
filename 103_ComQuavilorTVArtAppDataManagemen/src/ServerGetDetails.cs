/*
 * Fetches the content details of one page and turns each entry of the response list into a Content
 * object, collecting related-info records alongside. The constructor builds the request from the
 * default parameters plus the page id, the current panel resolution and, when given, the page
 * version; it also stores an optional list of preinstalled contents. ParseData walks the list and
 * calls ParseContent for each entry, dropping any entry that fails while the rest continue.
 * ParseContent reads the fields, billing info, tags and related info, picks the content type,
 * builds the Content and tags it with the page id and version.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetDetails : ServerSyncBase
    {
        public List<Content> ContentList { get; set; } = new List<Content>();

        public string PageID { get; set; }

        public string PageVersion { get; set; }

        public List<RelatedInfo> RelatedInfo { get; set; } = new List<RelatedInfo>();

        /// <summary>
        /// When set, contents whose ContentID appears here are marked as downloaded and typed
        /// Preinstall in ParseContent.
        /// </summary>
        private List<Content> preInstalledContents;

        public ServerGetDetails(string pageID, string pageVersion, List<Content> preinstalledContents = null)
        {
            this.PageID = pageID;
            this.PageVersion = pageVersion;

            this.API = ServerDefine.APIName.Details;
            this.Param = this.GetDefaultParam();
            this.Param.Add(ServerDefine.ParameterKey.PageID, pageID);
            var resolution = PanelInfo.CurrentResolution.ToString();
            this.Param.Add(ServerDefine.ParameterKey.ResolutionType, resolution);
            // An empty or null page version is left out of the request entirely.
            if (!string.IsNullOrEmpty(pageVersion))
            {
                this.Param.Add(ServerDefine.ParameterKey.PageVersion, pageVersion);
            }

            this.preInstalledContents = preinstalledContents;
        }

        public override bool ParseData(JObject jo)
        {
            string contentIDList = string.Empty;
            try
            {
                // Read without a null check, so a response lacking the count or the RSP object
                // throws and ParseData returns false.
                string listCount = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Count].ToString();
                JArray contentListJo = (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Details.List];
                
                // An empty list counts as success: ContentList stays empty and no summary line is
                // logged.
                if (contentListJo.Count == 0)
                {
                    ArtLog.E("contet list count is 0");
                    return true;
                }

                bool isFirstTime = false;
                int totalCount = 0;
                foreach (var item in contentListJo)
                {
                    Content content;
                    if (this.ParseContent(item, out content))
                    {
                        // Only the first entry that parses gets the full raw response attached;
                        // later contents do not get it.
                        if (!isFirstTime)
                        {
                            content.RawData = RawData;
                            isFirstTime = true;
                        }

                        this.ContentList.Add(content);
                        // The index counts successful entries only. For example, entries A, B
                        // (fails) and C log as "(0)A (1)C ".
                        contentIDList += string.Format("({0}){1} ", totalCount++, content.ContentID);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            ArtLog.I(string.Format("count({0}):{1}", this.ContentList.Count, contentIDList));
            return true;
        }

        /// <summary>
        /// Returns false with content set to null when any step throws, such as a missing or
        /// non-array tags entry; the caller then skips the entry.
        /// </summary>
        private bool ParseContent(JToken item, out Content content)
        {
            try
            {
                NumericUtil.TryParse(item[ServerDefine.DataKey.Details.Index]?.ToString(), out int index);
                string contentID = item[ServerDefine.DataKey.Details.ID]?.ToString();
                string version = item[ServerDefine.DataKey.Details.Version]?.ToString();
                string title = item[ServerDefine.DataKey.Details.Title]?.ToString();
                string artistComment = string.Empty;
                string artistID = item[ServerDefine.DataKey.Details.ArtistID]?.ToString();
                string artistName = item[ServerDefine.DataKey.Details.ArtistName]?.ToString();
                string cpID = item[ServerDefine.DataKey.Details.CPID]?.ToString();
                string imageDesciption = item[ServerDefine.DataKey.Details.ImageDesciption]?.ToString();
                string thumbnailURL = item[ServerDefine.DataKey.Details.MidThumbnailURL]?.ToString();
                string contentURL = item[ServerDefine.DataKey.Details.ContentURL]?.ToString();
                string masterKeyID = item[ServerDefine.DataKey.Details.MasterKeyID]?.ToString();
                string contentKey = item[ServerDefine.DataKey.Details.ContentKey]?.ToString();
                string billingInfoStr = item[ServerDefine.DataKey.Details.BillingInfo]?.ToString();
                string productId = string.Empty;
                string billingTitle = string.Empty;
                string price = string.Empty;
                string displayPrice = string.Empty;
                string currency = string.Empty;
                string displayCurrency = string.Empty;

                // Without billing info, all six billing fields stay empty strings; with it, a
                // missing sub-field becomes null instead.
                if (!string.IsNullOrEmpty(billingInfoStr))
                {
                    productId = item[ServerDefine.DataKey.Details.BillingInfo][ServerDefine.DataKey.Details.ProductID]?.ToString();
                    billingTitle = item[ServerDefine.DataKey.Details.BillingInfo][ServerDefine.DataKey.Details.Title]?.ToString();
                    price = item[ServerDefine.DataKey.Details.BillingInfo][ServerDefine.DataKey.Details.Price]?.ToString();
                    displayPrice = item[ServerDefine.DataKey.Details.BillingInfo][ServerDefine.DataKey.Details.DisplayPrice]?.ToString();
                    currency = item[ServerDefine.DataKey.Details.BillingInfo][ServerDefine.DataKey.Details.Currency]?.ToString();
                    displayCurrency = item[ServerDefine.DataKey.Details.BillingInfo][ServerDefine.DataKey.Details.DisplayCurrency]?.ToString();
                }

                string matteType = item[ServerDefine.DataKey.Details.MatteType]?.ToString();
                string portraitMatteType = item[ServerDefine.DataKey.Details.PortraitMatteType]?.ToString();
                string fileType = item[ServerDefine.DataKey.Details.FileType]?.ToString();
                string fileSize = item[ServerDefine.DataKey.Details.FileSize]?.ToString();

                // The NumericUtil.TryParse results are ignored, so a missing or invalid value
                // leaves whatever that helper writes to the out variable.
                NumericUtil.TryParse(item[ServerDefine.DataKey.Details.LowThumbnailChecksum]?.ToString(), out uint thumbnailChecksum);
                NumericUtil.TryParse(item[ServerDefine.DataKey.Details.LowThumbnailChecksum]?.ToString(), out uint mobileThumbnailChecksum);
                NumericUtil.TryParse(item[ServerDefine.DataKey.Details.ContentChecksum]?.ToString(), out uint contentChecksum);
                NumericUtil.TryParse(item[ServerDefine.DataKey.Details.ContentWidth]?.ToString(), out uint contentWidth);
                NumericUtil.TryParse(item[ServerDefine.DataKey.Details.ContentHeight]?.ToString(), out uint contentHeight);

                string cpThumbNail = item[ServerDefine.DataKey.Details.CPThumbnailUrl]?.ToString();

                // Only the exact string "1" marks a limited exhibition; "true", "01" or a missing
                // flag do not.
                bool isLimitedExhibition = item[ServerDefine.DataKey.Details.LimitedExhibitionFlag]?.ToString() == "1" ? true : false;

                List<string> tagList = new List<string>();
                // Tags are required: a missing entry casts to null, the loop throws, and the whole
                // content fails. Only tag ids that are not blank are kept.
                foreach (var tagItem in (JArray)item[ServerDefine.DataKey.Details.Tags])
                {
                    string tagID = tagItem[ServerDefine.DataKey.Details.TagID]?.ToString();
                    string tagName = tagItem[ServerDefine.DataKey.Details.TagName]?.ToString();

                    if (!string.IsNullOrWhiteSpace(tagID))
                    {
                        tagList.Add(tagID);
                    }
                }

                string relatedInfoListStr = item[ServerDefine.DataKey.Details.RelatedInfoList]?.ToString();

                // Related-info records are parsed per content, linked to it through ParentID and
                // ParentType, and appended to the shared RelatedInfo list across all entries. They
                // are added before the Content is built, so if a later step throws they stay in
                // the list while the content is dropped.
                if (!string.IsNullOrEmpty(relatedInfoListStr))
                {
                    List<RelatedInfo> relatedInfoList = JsonConvert.DeserializeObject<List<RelatedInfo>>(relatedInfoListStr);
                    if (relatedInfoList != null)
                    {
                        foreach (var item1 in relatedInfoList)
                        {
                            item1.ID = item1.ID;
                            item1.ParentID = contentID;
                            item1.ParentType = ContentDefine.RelatedContentType.Content;
                            ArtLog.E("[relatedInfo] ==================:" + item1.ParentID
                                + "," + item1.ID + ", " + item1.Type + "," + item1.Version + "," + item1.Name + "," + item1.Url + "," + item1.ThumbnailURL);
                        }

                        this.RelatedInfo.AddRange(relatedInfoList);
                    }
                }

                // Preinstalled wins over limited exhibition, which wins over a plain server
                // content. For example, a limited-exhibition entry whose id is in the preinstalled
                // list becomes Preinstall.
                bool isDownload = (this.preInstalledContents != null && this.preInstalledContents.Exists(content => content.ContentID == contentID)) ? true : false;
                ContentDefine.ContentType rawValue = isDownload ? ContentDefine.ContentType.Preinstall : (isLimitedExhibition ? ContentDefine.ContentType.LimitedExhibition : ContentDefine.ContentType.Server);
                DataUtil.GetContentPath(contentID, isDownload, out string contentFilePath, out string thumbnailPath, out string preData);
                string cpThumbnailPath = string.Empty;

                if (!string.IsNullOrEmpty(cpThumbNail))
                {
                    // The logo path is the download thumbnail directory plus "logo_" plus the text
                    // after the last slash, so "img/cp/mark.png" gives "logo_mark.png". With no
                    // slash, LastIndexOf returns -1 and the whole string is used.
                    cpThumbnailPath = Config.Path.DownloadThumbnailContentDirectory + "logo_" + cpThumbNail.Substring(cpThumbNail.LastIndexOf("/") + 1);
                }

                // Arguments are positional and must follow the Content constructor order; since
                // most are strings, a misplaced one still compiles.
                content = new Content(contentID, fileType, fileSize, matteType, false, version, artistID,
                                    artistName, title, imageDesciption, isDownload, productId, billingTitle,
                                    price, displayPrice, currency, displayCurrency, cpID, masterKeyID, contentKey,
                                    contentURL, string.Empty, thumbnailURL, contentChecksum, thumbnailChecksum,
                                    mobileThumbnailChecksum, rawValue, string.Empty, contentWidth, contentHeight, cpThumbNail, true, tagList, cpThumbnailPath, portraitMatteType);
                // The page id and version come from the request, not the entry, so every content
                // of one response shares them.
                content.PageID = this.PageID;
                content.PageVersion = this.PageVersion;
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                content = null;
                return false;
            }
        }
    }
}
