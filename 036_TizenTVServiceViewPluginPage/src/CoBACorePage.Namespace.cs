namespace Tizen.TV.Service.CoBA.Core.Page
{
    /// <summary>
    /// The menu and setting pages (VPMenuPage, VPSettingPage) import this namespace and use nothing
    /// from it; no part declares it, so it stands here, empty.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
