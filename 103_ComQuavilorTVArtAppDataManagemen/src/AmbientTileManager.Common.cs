/*
 * Helpers shared by the home-data builder. They map a content type to the type string used on
 * tiles and deep links, classify a category as NFT, favorite or custom-component from its tags,
 * and look up whether an installed app uses the network. They also pull a JSON array out of an
 * object and find the logo for a third-party preview row. The tag checks, the network lookup and
 * the icon search catch their own exceptions and fall back to false or an empty string, so one
 * malformed entry drops a tile or a row rather than the whole build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Tizen.TV.DownloadableApplications;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    //Extension method Section
    internal partial class HomeDataManager
    {
        /// <summary>
        /// Any type not listed falls through to the same string as App, so every content gets a
        /// non-empty type.
        /// </summary>
        static string GetContentType(ContentDefine.ContentType contentType)
        {
            switch (contentType)
            {
                case ContentDefine.ContentType.App:
                    return "TEMPLATEAPP";
                case ContentDefine.ContentType.StaticImage:
                    return "STATIC_IMAGE";
                case ContentDefine.ContentType.Video:
                    return "VIDEO";
            }
            return "TEMPLATEAPP";
        }

        bool GetAmbientAppUsingNetwork(Content content)
        {
            try
            {
                // Only App contents with an app id are looked up. Static images and videos return
                // false and keep their UseNetwork value unchanged.
                if (content.ContentType == ContentDefine.ContentType.App && !string.IsNullOrEmpty(content.AppID))
                {
                    DownloadableApp app = DataUtil.AppDBInstance.GetDownloadableApp(content.AppID);

                    // A missing app record (null) counts as not using the network. The result is
                    // also written back onto the content, so the caller's object changes as a side
                    // effect.
                    content.UseNetwork = app?.IsNetwork == true;

                    ArtLog.I(" (" + content.ContentName + ") is installed UsingNetwork : " + content.UseNetwork + ".");

                    return content.UseNetwork;
                }
            }
            catch (Exception)
            {
                // If the lookup throws, the app is treated as not installed and the method returns
                // false.
                ArtLog.I(content.AppID + " (" + content.ContentName + ") is not installed yet by WAS.");
            }
            return false;
        }

        bool IsNFTCategory(Category category)
        {
            try
            {
                // Matching is exact and case-sensitive: a tag "NFT" or "nft " does not match. A
                // null or empty tag list returns false.
                if (category.Tag?.Count > 0)
                {
                    if (category.Tag.Any(x => "nft".Equals(x)))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            return false;
        }

        bool IsFavoriteCategory(Category category)
        {
            try
            {
                // Same exact, case-sensitive tag test as IsNFTCategory, applied to the favorite
                // tag.
                if (category.Tag?.Count > 0)
                {
                    if (category.Tag.Any(x => "favorite".Equals(x)))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            return false;
        }

        bool IsCustomCompCategory(Category category)
        {
            try
            {
                // Same exact tag test, applied to the custom-component tag. BuildCustomCompTiles
                // relies on it to guarantee a non-null tag list.
                if (category.Tag?.Count > 0)
                {
                    if (category.Tag.Any(x => "customcomp".Equals(x)))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            return false;
        }

        bool IsArrayObject(object obj)
        {
            // The runtime type is compared exactly, so only a JArray passes; other JToken kinds
            // and a null token return false.
            if (obj != null && obj.GetType() == typeof(JArray))
            {
                return true;
            }
            return false;
        }

        JArray FindJsonArrayInObject(JObject obj, string key)
        {
            // Returns null when the object is null, the key is absent or the value is not an
            // array. Callers test for null rather than catching.
            if (obj != null)
            {
                object jToken = obj[key];
                if (IsArrayObject(jToken))
                {
                    return (JArray)jToken;
                }
            }
            return null;
        }

        bool StringStartWithHttp(string str)
        {
            // Only a prefix test, so "https" also passes. Tile builders treat any other string as
            // a local file path.
            return !string.IsNullOrEmpty(str) && str.StartsWith("http");
        }

        /// <summary>
        /// Sections are scanned in order, and only the first tile with a non-empty Extra in each
        /// section is read. If that tile has no logo, the next section is tried. For example,
        /// section A whose first Extra lacks "logo" is passed over, and section B's logo "L" is
        /// returned.
        /// </summary>
        string FindNFTCPIcon(List<ContentDBSection> Sections, string packageId = "")
        {
            try
            {
                string cpLogoIconPath = string.Empty;
                foreach (var section in Sections)
                {
                    if (section != null && section.Tiles != null)
                    {
                        foreach (var tile in section.Tiles)
                        {
                            if (!string.IsNullOrEmpty(tile.Extra))
                            {
                                // A missing logo key yields null and moves on to the next section.
                                // Invalid JSON throws, and the whole method then returns an empty
                                // string.
                                cpLogoIconPath = JObject.Parse(tile.Extra)["logo"]?.ToString();
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(cpLogoIconPath)) break;
                    }
                }

                // The fallback applies only when no section gave a logo and a package id was
                // passed. With the default empty id, the result stays empty.
                if(string.IsNullOrEmpty(cpLogoIconPath) && !string.IsNullOrEmpty(packageId))
                {
                    string wasIconPath = DataUtil.AppDBInstance.GetDownloadableApp(packageId)?.IconPath;
                    if (!string.IsNullOrEmpty(wasIconPath))
                    {
                        // The suffix is appended as is, e.g. an icon path ".../icons/" becomes
                        // ".../icons/40x40.png".
                        cpLogoIconPath = wasIconPath + "40x40.png";
                    }
                    ArtLog.E($"Do Not Found any NFT Cp Icon from its preview[{packageId}] data, WAS Icon : {cpLogoIconPath}");
                }
                return cpLogoIconPath;
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
                return string.Empty;
            }
        }
    }
}
