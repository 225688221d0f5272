/*
 * Holds process-wide boolean flags, one per player, AV control or content browser app kind named
 * by each property; each starts false and any caller can set it through the shared instance.
 */
namespace Tizen.TV.Service.MyContents
{
    public class MCAppStatus
    {
        /// <summary>
        /// Created eagerly, and the private constructor means GetInstance always returns this same
        /// object.
        /// </summary>
        private static MCAppStatus instance = new MCAppStatus();

        public bool IsContentMusicPlayerExist
        {
            get;
            set;
        } = false;

        public bool IsDMRMusicPlayerExist
        {
            get;
            set;
        } = false;

        public bool IsMusicPlayerAppExist
        {
            get;
            set;
        } = false;

        public bool IsSearchMusicPlayerExist
        {
            get;
            set;
        } = false;

        public bool IsAVControlAppExist
        {
            get;
            set;
        } = false;

        public bool IsContentBrowserExist
        {
            get;
            set;
        } = false;

        private MCAppStatus() { }

        public static MCAppStatus GetInstance()
        {
            return instance;
        }
    }

}
