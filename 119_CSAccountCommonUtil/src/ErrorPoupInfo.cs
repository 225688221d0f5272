/*
 * Holds the strings for one error popup, each starting empty rather than null, plus a list for its
 * buttons.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace CSAccount.Common_Util
{   
    public class ErrorPoupInfo
    {
        public string title { get; set; } = string.Empty;
        public string message { get; set; } = string.Empty;
        public string ext1 { get; set; } = string.Empty;
        public string ext2 { get; set; } = string.Empty;
        public string func { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the string fields, this list starts null until a caller sets it.
        /// </summary>
        public List<string> buttons { get; set; }
        /// <summary>
        /// Only title and message are included in the text; ext1, ext2 and func are left out.
        /// </summary>
        public override string ToString()
        {
            return $"Title: {title}  msg: {message} ";
        }
    }
}
