/*
 * Result of a resource fetch, held as a path and a Base64 string.
 */
using System;

namespace MobileBFF.Domain.Apps.Model
{
    public class ResourceResponse
    {
        public String Path { get; set;}

        public String Base64 { get; set; }

        /// <summary>
        /// Both fields start as empty strings, so unset values read as empty rather than null.
        /// </summary>
        public ResourceResponse()
        {
            Path = "";
            Base64 = "";
        }
    }
}
