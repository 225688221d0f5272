// Written for Utils (GetSmartControlType, IsFreeStyleRemote, IsWhiteRemoCon), which compares the
// remote's type with these and holds no copy of them.
namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// The kinds of remote the guide is shown for, by the value of the feature
    /// com.quavilor/featureconf/sc_type (PLAIN when it cannot be read).
    /// </summary>
    public enum eSmartControlType
    {
        PLAIN = 0,
        FREESTYLE = 1,
        MC_PREMIUM = 2,
        MC_STANDARD = 3,
    }
}
