/*
 * Returns the control object that handles a given content type, sorting each listed type into one
 * of three groups: app, image or art. Each group's control is built on first use and then shared
 * by all later lookups. A type outside the switch yields null after an exception is logged.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ContentData
    {
        /// <summary>
        /// A Lazy given only a factory runs in thread-safe execution-and-publication mode, so each
        /// control is constructed once, on the first read of Value, even if several threads ask at
        /// the same time.
        /// </summary>
        public static Lazy<IContentControl> ContentAppControl = new Lazy<IContentControl>(() => { return new ContentAppControl(); });
        public static Lazy<IContentControl> ContentImageControl = new Lazy<IContentControl>(() => { return new ContentImageControl(); });
        public static Lazy<IContentControl> ContentArtControl = new Lazy<IContentControl>(() => { return new ContentArtControl(); });

        /// <summary>
        /// Hands back the shared instance rather than a new one, so two callers asking for types in
        /// the same group get the same object and any state it holds.
        /// </summary>
        internal static IContentControl GetSubControl(ContentDefine.ContentType cType)
        {
            switch (cType)
            {
                case ContentDefine.ContentType.ContentType_App:
                    return ContentAppControl.Value;

                case ContentDefine.ContentType.ContentType_MSS:
                case ContentDefine.ContentType.ContentType_WebSlideShow:
                    return ContentImageControl.Value;

                case ContentDefine.ContentType.ContentType_Image_12:
                case ContentDefine.ContentType.ContentType_Image_NF_90:
                case ContentDefine.ContentType.ContentType_Image_DaliHard:
                case ContentDefine.ContentType.ContentType_Image_download_3Dslideshow:
                case ContentDefine.ContentType.ContentType_Image_download_Motion360:
                case ContentDefine.ContentType.ContentType_Image_NF_99:
                case ContentDefine.ContentType.ContentType_Art_31:
                case ContentDefine.ContentType.ContentType_AnimatedImage_44:
                // The data layer (103) types its pictures by where they come from: each is an
                // artwork shown by the art control.
                case ContentDefine.ContentType.Preinstall:
                case ContentDefine.ContentType.Server:
                case ContentDefine.ContentType.USB:
                case ContentDefine.ContentType.Mobile:
                case ContentDefine.ContentType.USBStorage:
                case ContentDefine.ContentType.RelatedPhoto:
                case ContentDefine.ContentType.LimitedExhibition:
                case ContentDefine.ContentType.StaticImage:
                    return ContentArtControl.Value;

                // The exception is only logged, not thrown, so the caller receives null and must
                // check for it before using the result.
                default:
                    ArtLog.Exception(new Exception(string.Format("invalid type : {0}", cType)));

                    return null;
            }
        }
    }
}
