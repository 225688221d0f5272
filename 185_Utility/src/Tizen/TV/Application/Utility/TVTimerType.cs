namespace Tizen.TV.Application.Utility
{
    /// <summary>
    /// Enumeration for TV timer type.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public enum TVTimerType
    {
        /// <summary>
        /// The ontimer.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimer = 0x0000,

        /// <summary>
        /// The offtimer.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OffTimer = 0x0001,

        /// <summary>
        /// The timer record.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerRecord = 0x0002,

        /// <summary>
        /// The timer upgrade.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerUpgrade = 0x0003,

        /// <summary>
        /// The timer gemstar download.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerGemstarDownload = 0x0004,

        /// <summary>
        /// The timer common data download.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerCommonDataDownload = 0x0005,

        /// <summary>
        /// The timer sandby.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerSandby = 0x0006,

        /// <summary>
        /// The timer background epg.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerBackgroundEpg = 0x0007,

        /// <summary>
        /// The timer smartgude download.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerSmartGuideDownload = 0x0008,

        /// <summary>
        /// The timer dst upgrade.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        OnTimerDstUpgrade = 0x0009,

        /// <summary>
        /// The time type is null.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        TimerTypeNull = 0xFF
    }
}
