namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Special apps name.
    /// </summary>
    public class RunTitle
    {
        /// <summary>NETFLIX</summary>
        public const string NETFLIX = "Netflix";

        /// <summary>YOUTUBE</summary>
        public const string YOUTUBE = "YouTube";
    }
}
