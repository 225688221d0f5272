namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// Voice selection Paramier for REC_SELECT action
    /// </summary>
    public enum VoiceSelection
    {
        /// <summary>
        /// Specifies selection of last selected voice selection item,
        /// </summary>
        ORD_LAST = -1,
        /// <summary>
        /// Specifies selection of currently highlighted voice selection item,
        /// </summary>
        ORD_THIS = 0,
        /// <summary>
        /// Specifies selection of first voice selection item,
        /// </summary>
        ORD_FIRST,
        /// <summary>
        /// Specifies selection of second voice selection item,
        /// </summary>
        ORD_SECOND,
        /// <summary>
        /// Specifies selection of third voice selection item,
        /// </summary>
        ORD_THIRD,
        /// <summary>
        /// Specifies selection of fourth voice selection item,
        /// </summary>
        ORD_FOURTH,
        /// <summary>
        /// Specifies selection of fifth voice selection item,
        /// </summary>
        ORD_FIFTH,
        /// <summary>
        /// Specifies selection of sixth voice selection item,
        /// </summary>
        ORD_SIXTH,
        /// <summary>
        /// Specifies selection of seventh voice selection item,
        /// </summary>
        ORD_SEVENTH,
        /// <summary>
        /// Specifies selection of eighth voice selection item,
        /// </summary>
        ORD_EIGHTH,
        /// <summary>
        /// Specifies selection of ninth voice selection item,
        /// </summary>
        ORD_NINTH,
        /// <summary>
        /// Specifies selection of tenth voice selection item.
        /// </summary>
        ORD_TENTH,
        /// <summary>
        /// Specifies selection of unknown voice selection item.
        /// </summary>
        ORD_UNKNOWN
    }
}
