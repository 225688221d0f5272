using SmartThingsPreview.Enum;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// Represents the cards info.
    /// </summary>
    public class CardsInfo
    {
        /// <summary>
        /// The title of the card
        /// </summary>
        public string title;

        /// <summary>
        /// The subtitle of the card
        /// </summary>
        public string subtitle;

        /// <summary>
        /// The icon image url.
        /// </summary>
        public string iconImageUrl;

        /// <summary>
        /// The action image url.
        /// </summary>
        public string actionImageUrl;

        /// <summary>
        /// The type like device or scene.
        /// </summary>
        public string type;
        /// <summary>
        /// The fields from here down have no doc comments; cloudState, activeState and runningState
        /// carry the device state shown on the card.
        /// </summary>
        public string room;
        public DeviceCloudState cloudState;
        public int activeState;
        public bool runningState;
        public string marker;
        public string info;
    }
}
