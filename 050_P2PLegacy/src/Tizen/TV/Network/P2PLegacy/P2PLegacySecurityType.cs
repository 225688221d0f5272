namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// P2PLegacy Security Type.
    /// </summary>
    public enum P2PLegacySecurityType
    {
        /// <summary>
        /// None
        /// </summary>
        TypeNone = 0,
        /// <summary>
        /// Wired Equivalent Privacy
        /// </summary>
        TypeWep,
        /// <summary>
        /// Pre Shared Key
        /// </summary>
        TypeWpaPsk,
        /// <summary>
        /// Extensible Authentication Protocol
        /// </summary>
        TypeEap,
        /// <summary>
        /// WPA Fast transition
        /// </summary>
        TypeWpaFtPsk,
        /// <summary>
        /// simultaneous authentication of equals
        /// </summary>
        TypeSae,
        /// <summary>
        /// MAX selection.
        /// </summary>
        TypeMAX
    };

}
