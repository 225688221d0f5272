namespace Com.Quavilor.TV.AmbientFTE.Control
{
    /// <summary>
    /// Vconf 키 목록
    /// </summary>
    public static class VconfKeys
    {
        /// <summary>
        /// Accessibility setting keys read from the platform settings store; the exact strings must
        /// match the keys the platform writes.
        /// </summary>
        public const string HIGH_CONTRAST = "db/menu/system/accessibility/highcontrast";
        public const string ENLARGE = "db/menu/system/accessibility/focuszoom";
        public const string TTS = "db/setting/accessibility/tts";
        /// <summary>
        /// 모델 ID Vconf 키
        /// </summary>
        public const string COMSS_MODEL_ID = "db/comss/modelid";
        /// <summary>
        /// 지원 언어 정보
        /// </summary>
        public const string OSD_LANGUAGE = "db/menu_widget/language";
    }
}
