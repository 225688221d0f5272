/*
 * Plain data record for one camera service entry. AppLauncherService.LaunchApp reads PackageId to
 * check installation and pick the target, AppId for the store page, and Uri for the wizard launch.
 */
namespace com.quavilor.tv.CameraLauncher
{
    public class CameraService
    {
        public string Category
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string PackageId
        {
            get;
            set;
        }

        public string AppId
        {
            get;
            set;
        }

        public string AppGroup
        {
            get;
            set;
        }

        public string IconName
        {
            get;
            set;
        }

        public string LabelName
        {
            get;
            set;
        }

        public bool WithMultiview
        {
            get;
            set;
        }

        public string Uri
        {
            get;
            set;
        }
    }
}
