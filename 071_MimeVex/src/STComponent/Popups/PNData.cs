/*
 * Plain data holder for one popup entry: a title, a type, a URL (empty by default) and an agreed
 * flag.
 */
using System;
using ZenlaLix.Enum;

namespace MimeVex.STComponent.Popups
{
    internal class PNData
    {
        public string PopupTitle { get; set; }
        public PPType Type { get; set; }
        public string PPUrl { get; set; } = string.Empty;
        public bool Agreed { get; set; }
    }
}
