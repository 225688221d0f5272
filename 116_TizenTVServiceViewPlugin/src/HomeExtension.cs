/*
 * Maps an XML "extension" element onto an object through XmlSerializer, with one property per
 * child element; apart from the bool dim, values are kept as raw strings.
 */
using System.Xml.Serialization;

namespace Tizen.TV.Service.ViewPlugin
{
    [XmlRoot("extension")]
    internal class HomeExtension
    {
        /// <summary>
        /// As a bool, dim accepts only XML boolean text such as "true", "false", "1" or "0"; other
        /// text makes deserialization fail.
        /// </summary>
        [XmlElement("dim")]
        public bool dim { get; set; }
        [XmlElement("percent")]
        public string percent { get; set; }
        [XmlElement("progress")]
        public string progress_image { get; set; }
        [XmlElement("is_playable")]
        public string is_playable { get; set; }
        [XmlElement("is_progress")]
        public string is_progress { get; set; }
        [XmlElement("display_from")]
        public string display_from { get; set; }
        [XmlElement("display_until")]
        public string display_until { get; set; }
        [XmlElement("display_current")]
        public string display_current { get; set; }
        [XmlElement("title_display_mode")]
        public string title_display_mode { get; set; }
        [XmlElement("subtitle_display_mode")]
        public string subtitle_display_mode { get; set; }
        /// <summary>
        /// XmlSerializer neither reads nor writes is_lock, so it stays false unless code sets it.
        /// </summary>
        [XmlIgnore]
        public bool is_lock { get; set; } = false;
    }
}
