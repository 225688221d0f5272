/*
 * Two string constants that label a home data update and a membership status update.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class UpdateReason
    {
        public const string HomeDataUpdate = "HomeDataUpdated";
        public const string MembershipStatusUpdate = "MemStatusUpdate";
    }
}
