/*
 * A data holder for one scene entry. The constructor fills five of the eight fields.
 */
namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class STSceneItem
    {
        public string sceneID;
        public string sceneName;
        public int useCount;
        public int prevID;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned elsewhere.
        /// </summary>
        public string iconUrl;
        public string iconId;
        /// <summary>
        /// Starts as an empty string, and result starts false, until assigned after construction.
        /// </summary>
        public string marker = "";
        public bool result;

        public STSceneItem(string sceneID,
                                    string sceneName,
                                    int useCount,
                                    string iconId,
                                    int prevID)
        {
            this.sceneID = sceneID;
            this.sceneName = sceneName;
            this.useCount = useCount;
            this.iconId = iconId;
            this.prevID = prevID;
        }
    }
}
