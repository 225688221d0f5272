/*
 * Defines integer download result codes: 0 means no error, and 2000 to 2004 mark the failure
 * kinds.
 */
namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIDownloadResult
    {
        /// <summary>
        /// The private constructor blocks instantiation, so only the static codes are reachable.
        /// </summary>
        private MIDownloadResult()
        {
            
        }

        /// <summary>
        /// These are static readonly rather than const, so they cannot be used as switch case
        /// labels.
        /// </summary>
        public static readonly int DOWN_ERROR_NONE = 0;
        public static readonly int DOWN_ERROR_NETWORK = 2000;
        public static readonly int DOWN_ERROR_FILESERVER = 2001;
        public static readonly int DOWN_ERROR_APPROVED = 2002;
        public static readonly int DOWN_ERROR_STORAGE = 2003;
        public static readonly int DOWN_ERROR_REJECTED = 2004;
    }
}
