namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The profile and sub id (screen) that an interface object works for; sent with its calls
    /// and with its signal subscriptions.
    /// </summary>
    public class TVSHandle
    {
        public Profile profileId { get; set; }
        public ushort subId { get; set; }

        public TVSHandle()
        {
            profileId = Profile.Main;
            subId = 0;
        }

        public TVSHandle(Profile profile, ushort sub)
        {
            profileId = profile;
            subId = sub;
        }
    }
}
