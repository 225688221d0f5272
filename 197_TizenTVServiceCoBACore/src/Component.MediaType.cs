namespace Tizen.TV.Service.CoBA.Core
{
    public abstract partial class Component
    {
        /// <summary>
        /// The media a TV component shows, as the TV service's profile number: CompMediaType is
        /// the main TV's (Profile.Main), the one the picture-size component (013) controls.
        /// </summary>
        public static class CompMediaTypeTV
        {
            public const int CompMediaType = 0;
        }
    }
}
