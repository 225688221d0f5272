/*
 * Models one artwork, ambient item or photo for the art app, holding its catalog, billing, key,
 * URL and thumbnail fields, and works out where its files sit on the device. The image and
 * thumbnail path properties resolve lazily. The first read of an empty path calls GetPath or
 * GetLargePath, which pick a folder and file name from ContentType, PreInstalled, the Attribute
 * list and the URLs, and a non-empty result is cached in the backing field. The purchase check
 * chains IsNeedPurchase through GetBillingType, IsPurchased and IsZeroPrice. GetImageBuffer
 * decrypts art store content with its keys before returning the bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class Content : ContentBase
    {
        /* Constructor*/
        public Content() 
        {
        } 

        /// <summary>
        /// Builds a fully described item from a catalog record. Purchased starts as "N", which
        /// IsPurchased reads as not bought because only "Y" counts. The thumbnail buffers, their
        /// sizes and RawData start empty whatever the other arguments hold.
        /// </summary>
        public Content(string contentID, string fileType, string fileSize, 
                    string matteType, bool deleteFlag,
                    string contentVersion,
                    string artistID, string artistName, 
                    string title, string description, 
                    bool preInstalled,
                    string billingProductID, string billingTitle, 
                    string billingPrice, string billingDisplayPrice, 
                    string billingCurrency, string billingDisplayCurrency,
                    string cpid, 
                    string masterKeyID, string contentKey,
                    string url,
                    string largeThumbnailUrl, string smallThumbnailUrl,
                    uint imageCRC32, uint largeThumbnailCRC32, uint smallThumbnailCRC32,  
                    ContentDefine.ContentType contentType,
                    string imagePhotoDate,
                    uint imageWidth, uint imageHeight,
                    string logoUrl, bool serverUpdated, List<string> tags, string logoPath,
                    string portraitMatteType)
        {
            this.ContentID = contentID;
            this.FileType = fileType;
            this.FileSize = fileSize;
            this.MatteType = matteType;
            this.DeleteFlag = deleteFlag;
            this.ContentVersion = contentVersion;
            this.ArtistID = artistID;
            this.ArtistName = artistName;            
            this.Title = title;
            this.Description = description;
            this.PreInstalled = preInstalled; 
            this.BillingProductID = billingProductID;
            this.BillingTitle = billingTitle;
            this.BillingPrice = billingPrice;
            this.BillingDisplayPrice = billingDisplayPrice;
            this.BillingCurrency = billingCurrency;
            this.BillingDisplayCurrency = billingDisplayCurrency;
            this.CPID = cpid;
            this.MasterKeyID = masterKeyID;
            this.ContentKey = contentKey;
            this.Url = url;
            this.LargeThumbnailUrl = largeThumbnailUrl;
            this.SmallThumbnailUrl = smallThumbnailUrl;
            this.ImageCRC32 = imageCRC32;
            this.LargeThumbnailCRC32 = largeThumbnailCRC32;
            this.SmallThumbnailCRC32 = smallThumbnailCRC32;
            this.ContentType = contentType;
            this.ImagePhotoDate = imagePhotoDate;
            this.ImageWidth = imageWidth;
            this.ImageHeight = imageHeight;
            this.LogoUrl = logoUrl;
            this.ServerUpdated = serverUpdated;
            this.Purchased = "N";

            this.LargeThumbnailBufferSize = 0;
            this.LargeThumbnailBuffer = null;
            this.SmallThumbnailBufferSize = 0;
            this.SmallThumbnailBuffer = IntPtr.Zero;
            this.RawData = string.Empty;
            Tags = tags;
            USBSmallThumbnailBuffer = null;
            LogoPath = logoPath;
            PortraitMatteType = portraitMatteType;
        }

        /// <summary>
        /// Builds an item with explicit file paths, so the path getters return these values
        /// unresolved as long as they are non-empty. Every field not listed keeps its default,
        /// including ContentType 0, which is Preinstall.
        /// </summary>
        public Content(string contentID, string fileSize,
            string imagePath, string largeThumbnailPath, string smallThumbnailPath,
            bool preInstalled, string purchased,
            string url,
            string largeThumbnailUrl, string smallThumbnailUrl)
        {
            this.ContentID = contentID;
            this.FileSize = fileSize;
            this.ImagePath = imagePath;
            this.LargeThumbnailPath = largeThumbnailPath;
            this.SmallThumbnailPath = smallThumbnailPath;
            this.PreInstalled = preInstalled;
            this.Purchased = purchased;
            this.Url = url;
            this.LargeThumbnailUrl = largeThumbnailUrl;
            this.SmallThumbnailUrl = smallThumbnailUrl;
        }

        /* Property Variable */
        public string FileType { get; set; }
        public string FileSize { get; set; }
        private string imagePath = string.Empty;
        /// <summary>
        /// Caches the resolved path only when it is non-empty, so a path that resolves to empty is
        /// worked out again on every read. Assigning null or empty also restarts the lookup on the
        /// next read.
        /// </summary>
        public string ImagePath
        {
            get
            {
                if (!string.IsNullOrEmpty(imagePath)) //quick return
                {
                    return imagePath;
                }
                return imagePath = GetPath(false);
            }
            set
            {
                imagePath = value;
            }
        }
        private string largeThumbPath = string.Empty;
        /// <summary>
        /// Uses the same lazy caching as ImagePath, but resolves through GetLargePath instead of
        /// GetPath, so it ignores the my-photo, preinstall and custom background rules.
        /// </summary>
        public string LargeThumbnailPath
        {
            get
            {
                if (!string.IsNullOrEmpty(largeThumbPath)) //quick return
                {
                    return largeThumbPath;
                }
                return largeThumbPath = GetLargePath();
            }
            set
            {
                largeThumbPath = value;
            }
        }
        private string smallThumbPath = string.Empty;
        /// <summary>
        /// Resolved by GetPath with isSmallThumb true, so it follows the same type rules as
        /// ImagePath but uses the small-thumbnail folders and prefixes.
        /// </summary>
        public string SmallThumbnailPath
        {
            get
            {
                if (!string.IsNullOrEmpty(smallThumbPath)) //quick return
                {
                    return smallThumbPath;
                }
                return smallThumbPath = GetPath(true);
            }
            set
            {
                smallThumbPath = value;
            }
        }
        private string GetLargePath()
        {
            // Non-ambient default, e.g. ContentID "A1" gives DownloadThumbnailContentDirectory +
            // "large_thumb_A1.jpg" for every non-ambient type.
            string fullLargeThumbPath = Config.Path.DownloadThumbnailContentDirectory + "large_thumb_" + ContentID + ".jpg";
            if (IsAmbientContentType())
            {
                string largeThumbId = "";
                if (ContentType == ContentDefine.ContentType.Video)
                {
                    largeThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoPreview) + "_";
                    largeThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoDetail) + "_";
                }
                else if (ContentType == ContentDefine.ContentType.StaticImage)
                {
                    largeThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImagePreview) + "_";
                    largeThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImageDetail) + "_";
                }
                // Keeps the text after the last slash of LargeThumbnailUrl and prefixes the
                // thumbnail id. For example, a URL ending "/x/pic.png" yields the folder + id +
                // "_pic.png". A URL without a slash is used whole because LastIndexOf returns -1
                // and adding 1 gives 0. An empty URL gives an empty path. App and Routine items
                // get no prefix because largeThumbId stays "".
                fullLargeThumbPath = string.IsNullOrEmpty(LargeThumbnailUrl) ? string.Empty :
                    Config.Path.DownloadThumbnailContentDirectory + largeThumbId
                    + LargeThumbnailUrl.Substring(LargeThumbnailUrl.LastIndexOf("/") + 1);
            }
            return fullLargeThumbPath;
        }

        /// <summary>
        /// Returns the path from the first rule that matches, in this order: ambient types, then
        /// Invalid, Progressing and my-photo types, then preinstalled art store types, then
        /// downloaded content.
        /// </summary>
        private string GetPath(bool isSmallThumb)
        {
            string returnPath = isSmallThumb ? smallThumbPath : imagePath;

            if (!string.IsNullOrEmpty(returnPath)) //quick return
            {
                ArtLog.I(returnPath);
                return returnPath;
            }
            
            if (IsAmbientContentType())
            {
                // Ambient items flagged with the CustomBG attribute live in the user background
                // folders. A null Attribute list counts as not flagged.
                if ((Attribute?.Contains(ContentDefine.ContentAttribute.CustomBG)) ?? false)
                {
                    returnPath = GetAmbientUserBgPath(isSmallThumb);
                }
                else
                {
                    returnPath = GetAmbientPath(isSmallThumb);
                }
            }
            else if (ContentType == ContentDefine.ContentType.Invalid || ContentType == ContentDefine.ContentType.Progressing || IsMyPhotoContentType())
            {
                // Example: ContentID "p7" with FileType "png" gives MyPhotoDirectory +
                // "small_p7.png" for the thumbnail and MyPhotoDirectory + "p7.png" for the image.
                returnPath = isSmallThumb ? Config.Path.MyPhotoDirectory + "small_" + ContentID + "." + FileType : Config.Path.MyPhotoDirectory + ContentID + "." + FileType;
            }
            else if ((ContentType == ContentDefine.ContentType.Preinstall || ContentType == ContentDefine.ContentType.Server ||
                     ContentType == ContentDefine.ContentType.LimitedExhibition) && PreInstalled)
            {
                // Art store types use the built-in or recovered location only when PreInstalled is
                // true. Art store items that are not preinstalled fall through to the download
                // folders below.
                returnPath = GetPreinstallPath(isSmallThumb);
            }
            else
            {
                // Unlike the thumbnail path, the image path inserts "/" between
                // DownloadContentDirectory and the id. Both paths end in .jpg whatever FileType
                // holds.
                returnPath = isSmallThumb ? Config.Path.DownloadThumbnailContentDirectory + "small_thumb_" + ContentID + ".jpg"
                    : Config.Path.DownloadContentDirectory + "/" + ContentID + ".jpg"; /* Not preinstall content */
            }
            
            return returnPath;
        }

        public string GetPriceWithCurrencySymbol(bool isCurrencySymbolPositionBack)
        {
            // Example: display price "12.00" with display currency "€" gives "12.00€" when the
            // symbol goes after and "€12.00" when it goes before. No separator is added.
            string priceWithSymbol = isCurrencySymbolPositionBack?BillingDisplayPrice + BillingDisplayCurrency : BillingDisplayCurrency + BillingDisplayPrice; 
            ArtLog.I(priceWithSymbol);
            return priceWithSymbol;
        }

        /* For AR-even if Ambient has no small thumbnail, there will be a default small thumbnail */
        public string DefaultThumbnail { get; set; }

        public string MatteType { get; set; }

        public bool DeleteFlag { get; set; }

        public int SavedOrderNum { get; set; }

        public int SelectedOrderNum { get; set; }

        public int SelectedCount { get; set; }

        public string ContentVersion { get; set; }

        public string ArtistType { get; set; }

        public string ArtistID { get; set; }

        public string ArtistName { get; set; }

        public string Title { get; set; }

        public bool PreInstalled { get; set; }

        public bool Favorite { get; set; }

        public string ImageUploadDate { get; set; }

        public string ExecutionTime { get; set; }

        public string EndDate { get; set; }

        public string BillingProductID { get; set; }

        public string BillingTitle { get; set; }

        public string BillingPrice { get; set; }

        public string BillingDisplayPrice { get; set; } //You can check DisplayPrice with only number

        public string BillingCurrency { get; set; } // EUR, USD, KRW, etc. 

        public string BillingDisplayCurrency { get; set; } // symbol 

        public string CPID { get; set; }

        public string Purchased { get; set; }

        public string MasterKeyID { get; set; }

        public string ContentKey { get; set; }
        
        public string Url { get; set; }

        public string LargeThumbnailUrl { get; set; }

        public string SmallThumbnailUrl { get; set; }

        public uint ImageCRC32 { get; set; }

        public uint LargeThumbnailCRC32 { get; set; }

        public uint SmallThumbnailCRC32 { get; set; }

        public ContentDefine.ContentType ContentType { get; set; }

        public string ImagePhotoDate { get; set; }

        public uint ImageWidth { get; set; }

        public uint ImageHeight { get; set; }
        
        public string LogoUrl { get; set; }

        public int LargeThumbnailBufferSize { get; set; }

        public byte[] LargeThumbnailBuffer { get; set; }

        public int SmallThumbnailBufferSize { get; set; }

        public IntPtr SmallThumbnailBuffer { get; set; }

        public ImageBuffer USBSmallThumbnailBuffer { get; set; }

        public string RawData { get; set; }

        public List<string> Tags { get; set; }

        public string PhotoFilter { get; set; }

		public string LogoPath { get; set; }

		public string PortraitMatteType { get; set; }

        public string PageID { get; set; }
        public string PageVersion { get; set; }
        
        public bool UseNetwork { get; set; }
        public bool UseVideo { get; set; }
        public string BixbyName { get; set; }

		public string SourceStorage { get; set; }
		
        public string SourceID { get; set; }

        public bool IsPurchased()
        {
            // Only the exact string "Y" counts as purchased, so "N" and null both return false.
            return Purchased == ContentDefine.PurchasedType.Yes;
        }

        public string GetBillingType()
        {
            // Any non-empty BillingProductID makes the item paid, even if its price is zero.
            // IsNeedPurchase handles the zero-price case separately.
            return string.IsNullOrEmpty(BillingProductID) ? ContentDefine.BillingProductIDValue.Free : ContentDefine.BillingProductIDValue.Paid;
        }

        public bool IsNeedPurchase()
        {
            // True only for a paid item that is neither bought nor priced at zero. For example, a
            // set BillingProductID, Purchased "N" and a non-zero price gives true, while a price
            // that reads as 0 gives false.
            return GetBillingType() == ContentDefine.BillingProductIDValue.Paid && !IsPurchased() && !IsZeroPrice();
        }
        
        public bool IsZeroPrice()
        {
            
            // Null, empty or whitespace prices count as zero. A price that NumericUtil.TryParse
            // cannot read counts as non-zero, so such a paid item still needs purchase.
            if (string.IsNullOrWhiteSpace(BillingPrice))
            {
                return true;
            }
            double value;
            if (NumericUtil.TryParse(BillingPrice, out value))
            {
                if (value == 0)
                {
                    return true;
                }
            }
            return false;
        }
        
        public bool IsNeedDecrypt()
        {
            // Art store types (Preinstall, Server, LimitedExhibition) are the ones GetImageBuffer
            // sends through decryption.
            return IsArtStoreContentType();
        }

        public bool IsSupportSlideshow()
        {
            // On the Frame lifestyle, ambient items are ruled out first. Otherwise every type
            // except Invalid and Progressing qualifies, including the UI values numbered from 1000
            // up.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame && IsAmbientContentType())
            {
                return false;
            }
            if ((ContentType != ContentDefine.ContentType.Invalid) && (ContentType != ContentDefine.ContentType.Progressing))
            {
                return true;
            }
            return false;
        }

        public bool IsAmbientContentType()
        {
            // Ambient means the values 101 to 104. The aliases VIDEO and ContentType_App share
            // values with Video and App, so they match too.
            return ContentType == ContentDefine.ContentType.App || ContentType == ContentDefine.ContentType.StaticImage 
                || ContentType == ContentDefine.ContentType.Video || ContentType == ContentDefine.ContentType.Routine; 
        }

        public bool IsArtStoreContentType()
        {
            return ContentType == ContentDefine.ContentType.Preinstall || ContentType == ContentDefine.ContentType.Server 
                || ContentType == ContentDefine.ContentType.LimitedExhibition;
        }

        public bool IsMyPhotoContentType()
        {
            // Only USB and Mobile count here; USBStorage and its alias CONTENT_TYPE_LOCAL_IMAGE do
            // not.
            return ContentType == ContentDefine.ContentType.USB || ContentType == ContentDefine.ContentType.Mobile;
        }

        public bool IsNoMatteType()
        {
            // The NoMatte match is exact and case-sensitive, and a null Attribute list gives
            // false.
            if (Attribute?.Contains(ContentDefine.ContentAttribute.NoMatte) ?? false)
            {
                return true;
            }
            return false;
        }
        public override bool GetContents(List<ContentBase> list)
        {
            // Lookups over content lists do not apply to a single item, so calling this on a
            // Content always throws.
            throw new NotSupportedException();
        }

        public override bool GetContent(ref ContentBase contentBase, string id)
        {
            throw new NotSupportedException();
        }

        public override object Clone()
        {
            // Reads the three path properties through their getters, so cloning resolves and
            // stores any path that was still empty. Buffer sizes are copied, but the three buffer
            // fields keep their defaults. Tags gets its own list copy. Of the base members, only
            // ID, ContentID, ContentName, Description and ServerUpdated are carried over.
            Content clonedContent = new Content() 
            {
                ID = this.ID,
                ContentID = this.ContentID,
                ContentName = this.ContentName,
                FileType = this.FileType,
                FileSize = this.FileSize, 
                ImagePath = this.ImagePath, 
                LargeThumbnailPath = this.LargeThumbnailPath, 
                SmallThumbnailPath = this.SmallThumbnailPath,
                MatteType = this.MatteType,
                DeleteFlag = this.DeleteFlag,
                SavedOrderNum = this.SavedOrderNum,
                SelectedOrderNum = this.SelectedOrderNum,
                SelectedCount = this.SelectedCount,
                ContentVersion = this.ContentVersion,
                ArtistType = this.ArtistType,
                ArtistID = this.ArtistID,
                ArtistName = this.ArtistName,
                Title = this.Title,
                Description = this.Description,
                PreInstalled = this.PreInstalled,
                Favorite = this.Favorite,
                ImageUploadDate = this.ImageUploadDate,
                ExecutionTime = this.ExecutionTime,
                EndDate = this.EndDate,
                BillingProductID = this.BillingProductID,
                BillingTitle = this.BillingTitle,
                BillingPrice = this.BillingPrice,
                BillingDisplayPrice = this.BillingDisplayPrice,
                BillingCurrency = this.BillingCurrency,
                BillingDisplayCurrency = this.BillingDisplayCurrency,
                CPID = this.CPID,
                Purchased = this.Purchased,
                MasterKeyID = this.MasterKeyID,
                ContentKey = this.ContentKey,
                Url = this.Url,
                LargeThumbnailUrl = this.LargeThumbnailUrl,
                SmallThumbnailUrl = this.SmallThumbnailUrl,
                ImageCRC32 = this.ImageCRC32,
                LargeThumbnailCRC32 = this.LargeThumbnailCRC32,
                SmallThumbnailCRC32 = this.SmallThumbnailCRC32,
                ContentType = this.ContentType,
                ImagePhotoDate = this.ImagePhotoDate,
                ImageWidth = this.ImageWidth,
                ImageHeight = this.ImageHeight,
                LogoUrl = this.LogoUrl,
                ServerUpdated = this.ServerUpdated,                
                LargeThumbnailBufferSize = this.LargeThumbnailBufferSize,
                SmallThumbnailBufferSize = this.SmallThumbnailBufferSize,
                RawData = this.RawData,
                Tags = this.Tags?.ToList(),
                PhotoFilter = this.PhotoFilter,
                LogoPath = this.LogoPath,
                PortraitMatteType = this.PortraitMatteType,
                DefaultThumbnail = this.DefaultThumbnail
            };
            
            return clonedContent;
        }

        public byte[] GetImageBuffer()
        {
            // Reading ImagePath here may trigger the path lookup. An empty result returns null,
            // and anything other than art store content is read from disk unchanged, which throws
            // if the file is missing.
            if (ImagePath == "")
                 return null;

            if (IsNeedDecrypt())
            {
                return SecurityControl.Instance.Decrypt(ImagePath, ContentKey, MasterKeyID);
            }
            return File.ReadAllBytes(ImagePath);
        }

        public override string ToString()
        {
            // Produces a comma-joined log line of id, preinstall flag, type name and image path.
            // Reading ImagePath here can also resolve and cache the path.
            return this.ContentID + "," + this.PreInstalled.ToString()
                    + "," + this.ContentType.ToString()
                    + "," + this.ImagePath;
        }

        /// <summary>
        /// Looks up an installed app's icon in the shared web app service folder. It tries
        /// candidate files only once that database reports Ready. It returns true with the path
        /// only when the final candidate exists. A non-Ready state or any exception leaves the
        /// result false with an empty path.
        /// </summary>
        private bool TryGetAmbientThumbnailFromWAS(string storeID, out string path)
        {
            string wasPath = Config.Path.TZ_SYS_SHARE + "/webappservice/apps_icon/all/";
            path = string.Empty;
            bool isThumbnailFound = false;
            try
            {

                Tizen.TV.DownloadableApplications.WASDBSyncState state;
                DataUtil.AppDBInstance.GetDBSyncStatus(out state);
                ArtLog.I("IsAppSync WASDBSyncState : " + state.ToString());
                if (state == Tizen.TV.DownloadableApplications.WASDBSyncState.Ready)
                {
                    // Candidates are tried in this order: the size GetThumbnailSize returns, then
                    // the 4K size, then the 2K size, then icon.png. The last candidate is kept
                    // unchecked, and the check after the try block decides.
                    path = wasPath + storeID + "/" + AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.AppDefault) + ".png";
                    if (!File.Exists(path))
                    {
                        path = wasPath + storeID + "/" + AmbientBaseInfo.ThumbnailSize.UI4K[AmbientBaseInfo.ThumbnailSize.Types.AppDefault] + ".png";
                        if (!File.Exists(path))
                        {
                            path = wasPath + storeID + "/" + AmbientBaseInfo.ThumbnailSize.UI2K[AmbientBaseInfo.ThumbnailSize.Types.AppDefault] + ".png";
                            if (!File.Exists(path))
                            {
                                path = wasPath + storeID + "/icon.png";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            // Found is assumed here and cleared below if the chosen file is missing. That check
            // also covers a path left empty by a non-Ready state or an exception.
            isThumbnailFound = true;
            if (!File.Exists(path))
            {
                ArtLog.I("[" + storeID + "]'s thumbnail is not existed! / " + path);
                path = string.Empty;
                isThumbnailFound = false;
            }
            ArtLog.I(string.Format("{0} : path({1})", isThumbnailFound, path));
            return isThumbnailFound;
        }

        private string GetAmbientThumbnailFromThemeResource(string fileName)
        {
            // Falls back to the bundled default ambient thumbnail when the named resource is
            // absent. The fallback file itself is not checked.
            string themeResResult = Config.GetResourcePath(fileName);
            if(!File.Exists(themeResResult))
            {
                themeResResult = Config.GetResourcePath("ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_default.svg");
            }
            return themeResResult;
        }

        /// <summary>
        /// Only the small thumbnail is resolved for ambient items. With isSmallThumb false this
        /// returns empty, so ImagePath for non-custom ambient items is looked up again on every
        /// read.
        /// </summary>
        private string GetAmbientPath(bool isSmallThumb)
        {
            string fullSmallThumbPath = string.Empty;
            
            string smallThumbId = string.Empty;
            string largeThumbId = string.Empty;
            if (ContentType == ContentDefine.ContentType.Video)
            {
                smallThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoPreview) + "_";
                largeThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoDetail) + "_";
            }
            else if (ContentType == ContentDefine.ContentType.StaticImage)
            {
                smallThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImagePreview) + "_";
                largeThumbId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImageDetail) + "_";
            }

            if (isSmallThumb)
            {
                // Builds the file name the same way as GetLargePath, from the text after the last
                // slash of SmallThumbnailUrl with the preview id as prefix. App and Routine items
                // get no prefix.
                fullSmallThumbPath = string.IsNullOrEmpty(SmallThumbnailUrl) ? string.Empty :
                    Config.Path.DownloadThumbnailContentDirectory + smallThumbId
                    + SmallThumbnailUrl.Substring(SmallThumbnailUrl.LastIndexOf("/") + 1);

                // With an empty URL the path above is empty and cannot exist, so the fallback runs
                // exactly when SmallThumbnailUrl is empty. App items try the web app service icon
                // first, and other types go straight to the theme resource named by
                // DefaultThumbnail.
                if (string.IsNullOrEmpty(SmallThumbnailUrl) && !File.Exists(fullSmallThumbPath))
                {
                    if (ContentType != ContentDefine.ContentType.App || !TryGetAmbientThumbnailFromWAS(ContentID, out fullSmallThumbPath))
                    {
                        fullSmallThumbPath = GetAmbientThumbnailFromThemeResource(DefaultThumbnail);
                    }
                    ArtLog.I(fullSmallThumbPath);
                }
            }

            return fullSmallThumbPath;
        }

        private string GetAmbientUserBgPath(bool isSmallThumb)
        {
            // Example: ContentID "bg1" gives the thumbnail folder + "bg1.jpg" for a small
            // thumbnail, or the full-size folder + "bg1.jpg" otherwise.
            string returnValue = (isSmallThumb ? WallpaperUtil.BluelineThumbnailDirectoryPath : WallpaperUtil.BluelineFullsizeDirectoryPath) + ContentID + ".jpg";
            ArtLog.I("[" + ContentID + "] User bg path : " + returnValue);
            return returnValue;
        }
        
        /// <summary>
        /// Asks DataUtil for both locations on every call. It prefers the built-in file when it
        /// exists and otherwise returns the recovered path without checking it.
        /// </summary>
        private string GetPreinstallPath(bool isSmallThumb)
        {
            string returnPath = string.Empty;
            DataUtil.GetPreinstallBuiltinContentPath(ContentID, out string builtinPath, out string builtinSmallPath);
            DataUtil.GetPreinstallRecoveredContentPath(ContentID, out string recoveredPath, out string recoveredSmallPath);

            if (isSmallThumb)
            {
                returnPath = File.Exists(builtinSmallPath) ? builtinSmallPath : recoveredSmallPath;
            }
            else
            {
                returnPath = File.Exists(builtinPath) ? builtinPath : recoveredPath;
            }
            ArtLog.I(returnPath);
            return returnPath;
        }
    }
}
