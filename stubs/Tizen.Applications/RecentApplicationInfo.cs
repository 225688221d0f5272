// Stand-in for the platform's recent-app record (Tizen.Applications.RecentApplicationInfo): one
// app of the list that ApplicationManager.GetRecentApplications reads from the settings.
namespace Tizen.Applications
{
    public class RecentApplicationInfo : ApplicationInfo
    {
        internal RecentApplicationInfo(string applicationId) : base(applicationId)
        {
        }
    }
}
