namespace ContentSharingService
{
    public partial class ResetChecker
    {
        /// <summary>
        /// The legacy mode keeps no history (UpdateLegacyReset records nothing), so it never sees a
        /// reset.
        /// </summary>
        private bool CheckLegacyReset()
        {
            return false;
        }
    }
}
