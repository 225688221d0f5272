namespace AppInfoViewer
{
    /// <summary>The install state of a package as the info area shows it.</summary>
    enum InstallStates
    {
        NotFound,
        Uninstalled,
    }
}
