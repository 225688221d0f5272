/*
 * Holds lists of file extensions grouped by media category: image, apk, music, video, pvr, uhd,
 * scsa and doc.
 */
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
	public class CSFJsonExtension {
        /// <summary>
        /// These are public fields with no initializers, so each list stays null until something
        /// assigns it, and readers must handle null.
        /// </summary>
        public List<string> param_media_extension_image;
        public List<string> param_media_extension_apk;
        public List<string> param_media_extension_music;
        public List<string> param_media_extension_video;
        public List<string> param_media_extension_pvr;
        public List<string> param_media_extension_uhd;
        public List<string> param_media_extension_scsa;
        public List<string> param_media_extension_doc;
    }
}
