namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Value holder for the four state-specific icon URLs plus the key and the date.
    /// </summary>
    internal class Icon : IIcon
    {
        public Icon(string animationUrl, string activatedUrl, string inactivatedUrl, string disconnectedUrl,
            string key, string lastUpdateDate)
        {
            AnimationUrl = animationUrl;
            ActivatedUrl = activatedUrl;
            InactivatedUrl = inactivatedUrl;
            DisconnectedUrl = disconnectedUrl;
            Key = key;
            LastUpdateDate = lastUpdateDate;
        }

        /// <summary>
        /// animation icon url
        /// </summary>
        public string AnimationUrl { get; set; }

        /// <summary>
        /// icon image 
        /// </summary>
        public string ActivatedUrl { get; set; }

        /// <summary>
        /// inactivated icon image 
        /// </summary>
        public string InactivatedUrl { get; set; }

        /// <summary>
        /// disconnected icon image
        /// </summary>
        public string DisconnectedUrl { get; set; }

        /// <summary>
        /// key to be used in the applications
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// last updated date of the icon 
        /// </summary>
        public string LastUpdateDate { get; set; }

        public override string ToString()
        {
            return "{AnimationUrl:" + AnimationUrl + ", ActivatedUrl:" + ActivatedUrl +
            ", InactivatedUrl:" + InactivatedUrl + ", DisconnectedUrl:" + DisconnectedUrl +
            ", Key:" + Key + ", LastUpdateDate:" + LastUpdateDate + "}";
        }

        public override bool Equals(object obj)
        {
            Icon other = obj as Icon;
            // Equality compares the ToString output, so two icons whose fields all match are
            // equal. A null or non-Icon argument gives false. GetHashCode is not overridden to
            // match.
            return ToString() == other?.ToString();
        }

    }
}
