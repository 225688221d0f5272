/*
 * Turns a deep-link request, deserialized from JSON into DeepLinkInfo, into an EntranceInfo that
 * names the screen to open. GetEntranceInfo checks the mode and the required fields and lowercases
 * the command, cutting it at the first hyphen. It looks the command up in a table of handler
 * types, creates one by reflection with the command as its only argument, and calls its
 * GenerateEntranceInfo. Each handler derives from DeepLinkCommon and either maps the content type
 * or resolves a category or content through DataAPI, returning null when nothing matches. A null
 * result makes GetEntranceInfo return false; on success a non-empty group tag is passed to the KPI
 * log util.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using Category = Com.Quavilor.TV.ArtApp.DataManagement.Category;
    using Content = Com.Quavilor.TV.ArtApp.DataManagement.Content;
    using KPI = Com.Quavilor.TV.ArtApp.DataManagement.KPILogUtil;

    /// <summary>
    /// Single shared instance, exposed through Instance; the constructor is private so no other
    /// instance can be made.
    /// </summary>
    internal class DeepLinkControl
    {
        static public DeepLinkControl Instance { get; } = new DeepLinkControl();

        /// <summary>
        /// Keys must be lowercase because the command is lowercased before lookup. Each type must
        /// derive from DeepLinkCommon and have a public constructor taking one string, since
        /// Activator.CreateInstance passes the command as that argument. A type that is not a
        /// DeepLinkCommon gives null through the `as` cast, so the link fails. Commands mapped to
        /// DeepLinkCommon are resolved again through that class's own table, so such a command must
        /// appear in both tables to succeed.
        /// </summary>
        private readonly Dictionary<string, Type> commandToEnteranceInfoGenerator = new Dictionary<string, Type>
        {
            { "grid", typeof(DeepLinkGrid) },
            { "fullscreen", typeof(DeepLinkContent) },
            { "content", typeof(DeepLinkContent) },
            { "bookmark", typeof(DeepLinkBookmark) },
            { "howto", typeof(DeepLinkHowTo) },
            { "blmarker", typeof(DeepLinkBLMarker) },
            { "autowallpaper", typeof(DeepLinkCommon) },
            { "fte", typeof(DeepLinkCommon) },
            { "membership", typeof(DeepLinkCommon) },
            { "freetrialmembership", typeof(DeepLinkCommon) },
            { "paymentinfo", typeof(DeepLinkCommon) },
            { "recent", typeof(DeepLinkCommon) },
            { "detail", typeof(DeepLinkDetail) },
            { "uneditable", typeof(DeepLinkCommon) },
            { "slideshow", typeof(DeepLinkCommon) },
            { "slideshow_artist", typeof(DeepLinkCommon) },
            { "video", typeof(DeepLinkCommon) },
        };

        private DeepLinkControl()
        {
            ArtLog.C("Constructor");
        }

        ~DeepLinkControl() 
        {
        }

        /// <summary>
        /// Returns true only when a handler produced a non-null EntranceInfo, and info is null on
        /// every false path. Preconditions: deepLinkInfo is non-null, Command and ContentType are
        /// non-empty, and Mode equals "deeplink".
        /// </summary>
        public bool GetEntranceInfo(out EntranceInfo info, DeepLinkInfo deepLinkInfo)
        {
            // The out parameter must be assigned before any of the early returns below.
            info = null;
            if (deepLinkInfo == null ||
                string.IsNullOrEmpty(deepLinkInfo.Command) ||
                string.IsNullOrEmpty(deepLinkInfo.ContentType))
            {
                ArtLog.E("deepLinkInfo is null");
                return false;
            }
            // The string != comparison is ordinal and case-sensitive, so "DeepLink" is rejected.
            if (deepLinkInfo.Mode != "deeplink")
            {
                ArtLog.E("mode(" + deepLinkInfo.Mode + ")");
                return false;
            }

            var command = deepLinkInfo.Command.ToLowerInvariant();
            // Only the part before the first hyphen is kept; for example "Slideshow-2" becomes
            // "slideshow". A leading hyphen leaves an empty command, which matches no entry.
            // Underscores are untouched, so "slideshow_artist" stays distinct.
            if (command.Contains("-"))
            {
                ArtLog.E("command : " + command);
                command = command.Split("-")[0];
            }

            ArtLog.I($"Command({command}), ContentType({deepLinkInfo.ContentType}), ID({deepLinkInfo.ID}), Extra({deepLinkInfo.Extra}), GroupTag({deepLinkInfo.GroupTag})");
            // An unknown command leaves info null, so the method returns false.
            if (commandToEnteranceInfoGenerator.TryGetValue(command, out Type value))
            {
                try
                {                        
                    // A throw from the constructor or from GenerateEntranceInfo, including one
                    // raised by a DataAPI lookup, is logged. The assignment does not happen, so
                    // info stays null.
                    info = (Activator.CreateInstance(value, command) as DeepLinkCommon)?.GenerateEntranceInfo(deepLinkInfo);
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }
            }

            bool result = false;
            if (info != null)
            {
                result = true;

                // The group tag is recorded only for links that resolved to an entrance.
                if (!string.IsNullOrEmpty(deepLinkInfo.GroupTag))
                {
                    KPI.SetDeepLinkGroupTag(deepLinkInfo.GroupTag);
                }
            }

            ArtLog.I($"{result}");
            return result;
        }

    }

    /// <summary>
    /// Data holder filled by Newtonsoft.Json, which maps the snake_case JSON keys through
    /// JsonProperty. The meaning of ID depends on the command: it is a category id for grid,
    /// bookmark and detail, and a content id for content and fullscreen. Extra is read only by the
    /// content handler, as an optional category id.
    /// </summary>
    internal class DeepLinkInfo
    {
        [Newtonsoft.Json.JsonProperty("mode")]
        public string Mode { get; set; }

        [Newtonsoft.Json.JsonProperty("command")]
        public string Command { get; set; }

        [Newtonsoft.Json.JsonProperty("content_type")]
        public string ContentType { get; set; }

        [Newtonsoft.Json.JsonProperty("id")]
        public string ID { get; set; }

        [Newtonsoft.Json.JsonProperty("extra")]
        public string Extra { get; set; }

        [Newtonsoft.Json.JsonProperty("group_tag")]
        public string GroupTag { get; set; }
    }


    /// <summary>
    /// Base handler and default for plain commands. It stores the command and maps it through its
    /// own table to an EntranceType that carries no category or content. Subclasses override
    /// GenerateEntranceInfo and do not read the stored command.
    /// </summary>
    internal class DeepLinkCommon
    {
        readonly private string command;

        /// <summary>
        /// "slideshow" and "slideshow_artist" both map to SlideShow; receivers can still tell them
        /// apart only through the DeepLinkInfo passed along, whose Command keeps its original form.
        /// </summary>
        readonly private Dictionary<string, EntranceType> commandToEntranceType = new Dictionary<string, EntranceType>
        {
            { "autowallpaper", EntranceType.AutoWallpaper },
            { "fte", EntranceType.FTE },
            { "membership", EntranceType.Membership },
            { "freetrialmembership", EntranceType.FreeTrialMembership },
            { "paymentinfo", EntranceType.PaymentInfo },
            { "recent", EntranceType.Recent },
            { "uneditable", EntranceType.Uneditable },
            { "slideshow", EntranceType.SlideShow },
            { "slideshow_artist", EntranceType.SlideShow },
            { "video", EntranceType.VideoPlayer },
        };

        public DeepLinkCommon(string command)
        {
            this.command = command;
        }

        /// <summary>
        /// Returns null for a command missing from the table above.
        /// </summary>
        public virtual EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            if (commandToEntranceType.TryGetValue(command, out EntranceType value))
            {
                return new EntranceInfo(value, info: deepLinkInfo);
            }

            return null;
        }
    }

    internal class DeepLinkGrid : DeepLinkCommon
    {
        public DeepLinkGrid(string command): base(command)
        {
        }

        public override EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            // The category lookup runs first, so it happens even when the content type would fail.
            // Both conditions must hold for a Grid entrance.
            if (DataManagement.DataAPI.GetCategoryItem(out Category category, deepLinkInfo.ID)
                && IsGridEntranceType(deepLinkInfo.ContentType))
            {
                return new EntranceInfo(EntranceType.Grid, category, info: deepLinkInfo);
            }

            return null;
        }

        private bool IsGridEntranceType(string contentType)
        {
            // These comparisons are case-sensitive, unlike the howto and blmarker handlers, which
            // lowercase first.
            if (contentType == "C_FAVORITE"
                || contentType == "C_MYPHOTOS"
                || contentType == "C_PURCHASED"
                || contentType == "art_artist"
                || contentType == "art_subcategory")
            {
                return true;
            }

            return false;
        }
    }

    internal class DeepLinkContent : DeepLinkCommon
    {
        public DeepLinkContent(string command) : base(command)
        {
        }

        public override EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            // An exact "ROUTINE" content type needs no content lookup; the ID is only logged.
            if (deepLinkInfo.ContentType == "ROUTINE")
            {
                ArtLog.E(" Routine Content : " + deepLinkInfo.ID);
                return new EntranceInfo(EntranceType.Routine, info: deepLinkInfo);
            }
            else
            {
                if (DataManagement.DataAPI.GetContentItem(out Content content, deepLinkInfo.ID))
                {
                    // Extra is an optional category. If it does not resolve, the category is null
                    // but FullArt is still returned; for example, a valid ID with an empty Extra
                    // gives FullArt with no category.
                    Category category = DataManagement.DataAPI.GetCategoryItem(out Category tmpCategory, deepLinkInfo.Extra) ? tmpCategory : null;
                    return new EntranceInfo(EntranceType.FullArt, category, content, info: deepLinkInfo);
                }
            }

            return null;
        }
    }

    internal class DeepLinkBookmark : DeepLinkCommon
    {
        public DeepLinkBookmark(string command) : base(command)
        {
        }

        public override EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            // The content type must be exactly lowercase "category", and ID must resolve to a
            // category.
            if (deepLinkInfo.ContentType == "category"
                && DataManagement.DataAPI.GetCategoryItem(out Category category, deepLinkInfo.ID))
            {
                return new EntranceInfo(EntranceType.Bookmark, category, info: deepLinkInfo);
            }

            return null;
        }
    }

    internal class DeepLinkHowTo : DeepLinkCommon
    {
        /// <summary>
        /// Keys are lowercase because ContentType is lowercased before lookup, so "Photo" matches
        /// "photo". GetEntranceInfo has already rejected a null ContentType.
        /// </summary>
        private Dictionary<string, EntranceType> howToMap = new Dictionary<string, EntranceType>
        {
            ["photo"] = EntranceType.HowToPhoto,
            ["background"] = EntranceType.HowToBackground,
            ["routine"] = EntranceType.HowToRoutine,
            ["shadow"] = EntranceType.HowToShadow,
        };

        public DeepLinkHowTo(string command) : base(command)
        {
        }

        public override EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            var contentType = deepLinkInfo.ContentType.ToLowerInvariant();

            if (howToMap.TryGetValue(contentType, out EntranceType value))
            {
                return new EntranceInfo(value, info: deepLinkInfo);
            }
            return null;
        }
    }

    internal class DeepLinkBLMarker: DeepLinkCommon
    {
        /// <summary>
        /// The same lowercase matching as the how-to map; for example "LEFT" resolves to
        /// BLMarkerLeft.
        /// </summary>
        private Dictionary<string, EntranceType> blMarkerMap = new Dictionary<string, EntranceType>
        {
            ["left"] = EntranceType.BLMarkerLeft,
            ["right"] = EntranceType.BLMarkerRight,
            ["up"] = EntranceType.BLMarkerUp,
        };

        public DeepLinkBLMarker(string command): base(command)
        {
        }

        public override EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            var contentType = deepLinkInfo.ContentType.ToLowerInvariant();

            if (blMarkerMap.TryGetValue(contentType, out EntranceType value))
            {
                return new EntranceInfo(value, info: deepLinkInfo);
            }

            return null;
        }
    }
    internal class DeepLinkDetail : DeepLinkCommon
    {
        public DeepLinkDetail(string command) : base(command)
        {
        }

        public override EntranceInfo GenerateEntranceInfo(DeepLinkInfo deepLinkInfo)
        {
            if (DataManagement.DataAPI.GetCategoryItem(out Category category, deepLinkInfo.ID)
                && GetDetailEntranceType(out EntranceType type, category))
            {
                return new EntranceInfo(type, category, info: deepLinkInfo);
            }
            return null;
        }

        /// <summary>
        /// The partner check comes first, so a category that is both partner and exhibition type
        /// gets PartnerDetail. If it is neither, the type is set to Invalid, this returns false and
        /// the caller returns null.
        /// </summary>
        private bool GetDetailEntranceType(out EntranceType type, Category category)
        {
            if (category.IsPartnerType())
            {
                type = EntranceType.PartnerDetail;
                return true;
            }
            else if (category.IsExhibitionType())
            {
                type = EntranceType.ExhibitionDetail;
                return true;
            }

            type = EntranceType.Invalid;
            return false;
        }
    }
}
