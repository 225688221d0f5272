/*
 * Holds the URLs for a device's animation, activated, inactivated and disconnected icons, plus a
 * key and a last-update date, as Device builds it from endpoint data. Equality is decided by
 * comparing the formatted strings of all six values.
 */
namespace Tizen.TV.GarvaVel
{
    class Icon : IIcon
    {
        public Icon(string animationUrl, string activatedUrl, string inactivatedUrl,
                    string disconnectedUrl, string key, string lastUpdateDate)
        {
            AnimationUrl = animationUrl;
            ActivatedUrl = activatedUrl;
            InactivatedUrl = inactivatedUrl;
            DisconnectedUrl = disconnectedUrl;
            Key = key;
            LastUpdateDate = lastUpdateDate;
        }

        public string AnimationUrl { get; set; }
        public string ActivatedUrl { get; set; }
        public string InactivatedUrl { get; set; }
        public string DisconnectedUrl { get; set; }
        public string Key { get; set; }
        public string LastUpdateDate { get; set; }

        public override string ToString() => $"{{AnimationUrl:{AnimationUrl}, ActivatedUrl:{ActivatedUrl}, InactivatedUrl:{InactivatedUrl}, DisconnectedUrl:{DisconnectedUrl}, Key:{Key}, LastUpdateDate:{LastUpdateDate}}}";

        /// <summary>
        /// Two icons are equal when all six strings match, because ToString prints every field. A
        /// null or non-Icon argument gives false, since the comparison is then against null.
        /// </summary>
        public override bool Equals(object obj)
        {
            Icon compareObj = obj as Icon;
            return ToString() == compareObj?.ToString();
        }
    }
}
