namespace ContentsBrowser
{
    /// <summary>
    /// Names the server's JSON and the tile data use: the key of a row's item list, and the text
    /// a boolean field of the tile data holds.
    /// </summary>
    internal static class Define
    {
        public static class JSON
        {
            public const string ITEMS = "items";
        }

        public static class StringParam
        {
            public static class Bool
            {
                // The tile data keeps its flags as text: "true"/"false" (TileData, CategoryBase).
                public const string TRUE = "true";
                public const string FALSE = "false";
            }
        }
    }
}
