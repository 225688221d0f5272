namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// Types for membership status.
    class MemberShipType
    {
        /// The user has membership info.
        public const string MemberShip = "member";

        /// The user does not have membership.
        public const string NoMembership = "non_member";

        /// The user is in free trial state.
        public const string AutoFreeTrial = "free_trial";
    }
}
