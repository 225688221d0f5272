using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// The key identifiers store artworks are protected with. The keys themselves belong to the
    /// platform's key store, which is not here: no identifier is known, so none is given.
    /// </summary>
    internal static class SecurityDefine
    {
        internal const string MasterKeyID = "";
        internal const string DefaultContentKey = "";
        internal const string DisneyDefaultContentKey = "";

        internal static class Define2020
        {
            internal const string MasterKeyID = "";
        }
    }

    /// <summary>
    /// Reads and writes protected store artworks (IsNeedDecrypt). Their keys live in the
    /// platform's key store, which is not here, so every protected read and write is refused:
    /// such artworks are not shown (DecryptFail / EncryptFail); the user's own pictures are plain
    /// files and do not come here.
    /// </summary>
    public sealed class SecurityControl
    {
        public static SecurityControl Instance { get; } = new SecurityControl();

        private SecurityControl()
        {
        }

        public byte[] Decrypt(string path, string contentKey, string masterKeyID)
        {
            ArtLog.E($"no key for {masterKeyID}: {path} is not read");
            return null;
        }

        public bool Encrypt(byte[] buffer, string contentKey, string masterKeyID, string path)
        {
            ArtLog.E($"no key for {masterKeyID}: {path} is not written");
            return false;
        }
    }

    /// <summary>
    /// The kind of a recent-list row (Recent.FullscreenType): the request type a view was recorded
    /// with. A full-screen view is kept once per artwork, a slideshow once per category
    /// (Recent.IsSlideShowType reads 4, RequestFullScreenType.SlideShow).
    /// </summary>
    internal enum FullScreenType
    {
        Wallpaper = RequestFullScreenType.Full,
        FrameTV = RequestFullScreenType.SlideShow,
        PhotoGalleryAnyView = RequestFullScreenType.Routine,
    }

    /// <summary>
    /// Content types of the older wallpaper and story services. None of them is a
    /// ContentDefine.ContentType the art store stores, so their numbers lie outside that list.
    /// </summary>
    internal enum ContentTypes
    {
        WallPaper = 201,
        Story,
        LiveStory,
    }
}
