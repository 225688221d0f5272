namespace Tizen.TV.Service.MyContents
{
    public static partial class MCThumbStorageUtil
    {
        /// <summary>The separator of the paths the thumbnail store builds.</summary>
        public const string DELIMITER = "/";

        /// <summary>Thumbnail sub-folder of the all-contents view.</summary>
        public const string SUBFOLDER_ALL = "All";
    }
}
