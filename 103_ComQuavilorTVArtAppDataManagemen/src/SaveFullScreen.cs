/*
 * Holds a saved full-screen state: type, rotation, slideshow set time, category, content, master
 * key id and path. Both filling constructors set Path to Config.Path.Fullscreen whatever was
 * passed in. The first stamps Version "1" and the current SecurityDefine.MasterKeyID. The copy
 * constructor keeps the source's version, key and content references but takes a new rotation
 * state.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class SaveFullScreen
    {
        public SaveFullScreen()
        {
        }

        public SaveFullScreen(SaveFullScreenType type, Category category, Content content, long autoRotationSetTime, PanelInfo.RotationState rotationState)
        {
            this.Version = "1";
            this.Type = type;
            this.Category = category;
            this.Content = content;
            this.SlideShowSetTime = autoRotationSetTime;
            this.MasterKeyID = SecurityDefine.MasterKeyID;
            this.Path = Config.Path.Fullscreen;
            this.RotationInfo = rotationState;
        }

        public SaveFullScreen(SaveFullScreen info, PanelInfo.RotationState rotationState)
        {
            this.Version = info.Version;
            this.Type = info.Type;
            this.Category = info.Category;
            this.Content = info.Content;
            this.SlideShowSetTime = info.SlideShowSetTime;
            this.MasterKeyID = info.MasterKeyID;
            this.Path = Config.Path.Fullscreen;
            this.RotationInfo = rotationState;
        }

        /// <summary>
        /// Version has no setter, so it is fixed when the object is built; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public string Version { get; }

        public SaveFullScreenType Type { get; set; }

        public PanelInfo.RotationState RotationInfo { get; set; }

        public long SlideShowSetTime { get; set; }

        public Category Category { get; set; }

        public Content Content { get; set; }

        public string MasterKeyID { get; set; }

        public string Path { get; set; }

        public bool IsSlideShowType()
        {
            if (this.Type != SaveFullScreenType.SlideShow)
                return false;

            return true;
        }
    }
}
