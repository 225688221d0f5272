namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Keys of the voice assistant's action parameters and of the items the art app answers with
    /// (written as the neighbouring actions spell them: "value", "Photos_AlreadySet" ...).
    /// </summary>
    internal static class BixbyActionHandlerConstant
    {
        public const string LITERAL_KEY_STRENGTH = "value";
        public const string LITERAL_KEY_PHOTOS_ALREADY_SET = "Photos_AlreadySet";
        public const string LITERAL_KEY_OFFTIMER_ALREADY_SET = "OffTimer_AlreadySet";
    }
}
