/*
 * Describes a partner category. The JSON supplies id, index, version, name, address, logo,
 * thumbnail, description and dates, and the second constructor fills most of the same fields
 * directly. GetThumbnailPath builds a local file path for the thumbnail from the configured
 * download directory, the partner prefix, the category id and the thumbnail's extension. It stores
 * that path in a private field and logs it. ParentCategoryID, ExhibitionName, CategoryVersion and
 * ExtraData carry no JSON key name.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json;

    public class PartnerInfo
    {
        private string thumbnailPath;

        public PartnerInfo()
        {
        }

        /// <summary>
        /// Sets every field except Index, CategoryVersion and ExtraData, which stay null.
        /// </summary>
        public PartnerInfo(string categoryID, string parentCategoryID,  string version, string name,
                string address, string logo, string thumbnail, string description,
                string startDate, string endDate, string exhibitionName)
        {
            this.CategoryID = categoryID;
            this.ParentCategoryID = parentCategoryID;
            this.Version = version;
            this.Name = name;
            this.Address = address;
            this.Logo = logo;
            this.Thumbnail = thumbnail;
            this.Description = description;
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.ExhibitionName = exhibitionName;
        }

        [JsonProperty(PropertyName = "id")]
        public string CategoryID { get; set; }

        public string ParentCategoryID { get; set; }

        [JsonProperty(PropertyName = "index")]
        public string Index { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "addr")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "logo")]
        public string Logo { get; set; }

        [JsonProperty(PropertyName = "thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty(PropertyName = "info")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "start_date")]
        public string StartDate { get; set; }

        [JsonProperty(PropertyName = "end_date")]
        public string EndDate { get; set; }

        public string ExhibitionName { get; set; }
        public string CategoryVersion { get; set; }
        public string ExtraData { get; set; }

        public string GetThumbnailPath()
        {
            // The cached path is reset on each call, so an empty Thumbnail returns an empty string
            // rather than an earlier result.
            this.thumbnailPath = string.Empty;

            if (!string.IsNullOrEmpty(this.Thumbnail))
            {
                // The extension is taken from the last dot onward. Example: Thumbnail "logo.png"
                // with CategoryID "P1" gives directory + prefix + "P1.png". If the string has no
                // dot, LastIndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
                this.thumbnailPath = Config.Path.DownloadThumbnailContentDirectory + Config.Path.PartnerThumbnailPreFix + this.CategoryID + Thumbnail.Substring(Thumbnail.LastIndexOf("."));
            }

            // Logs through ArtLog.E on every call, whether or not a path was built.
            ArtLog.E(this.Thumbnail + ", " + this.thumbnailPath);
            return this.thumbnailPath;
        }

        public override string ToString()
        {
            // Address appears twice in the output, and Name and Version are not printed.
            return "[" + this.CategoryID + "]" + "," + this.Address + "," + this.StartDate + "," + this.EndDate + "," + this.ExhibitionName + "," + this.Address + "," + this.Thumbnail;
        }
    }
}
