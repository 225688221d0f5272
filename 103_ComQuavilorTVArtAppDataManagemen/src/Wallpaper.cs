/*
 * Describes one selectable background or effect as an immutable value, whose ID, name key, type
 * and three image paths are all fixed at construction.
 */
using System;

using Tizen.NUI;

using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Runtime.Serialization.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    [Serializable]
    public struct Wallpaper
    {
        // ID
        public string ID { get; }

        // Name
        public string Name { get; }

        // Type
        public WallpaperTypes Type { get; }
        /// <summary>
        /// Free-form subtype text kept alongside Type; shadow entries pass "shadow" and blueline
        /// entries pass the saved blueline type.
        /// </summary>
        public string TypeString { get; }

        // aboslte thumbnail path
        public string FullSizeThumbnail { get; }
        public string NormalThumbnail { get; }
        public string FocusedThumbnail { get; }

        /// <summary>
        /// Argument order matters: full, normal and focused map to FullSizeThumbnail,
        /// NormalThumbnail and FocusedThumbnail in that order.
        /// </summary>
        public Wallpaper(string id, string name, WallpaperTypes type, string typeString, string full, string normal, string focused)
        {
            ID = id;
            Name = name;
            Type = type;
            TypeString = typeString;
            FullSizeThumbnail = full;
            NormalThumbnail = normal;
            FocusedThumbnail = focused;
        }
    }
}
