namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The app id in your TV.
    /// </summary>
    public class StoreID
    {
        /// <summary>NETFLIX</summary>
        public const string NETFLIX = "3201907018807";

        /// <summary>YOUTUBE</summary>
        public const string YOUTUBE = "111299001912";
    }
}
