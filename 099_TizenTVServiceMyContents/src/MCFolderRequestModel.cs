/*
 * Bundles what one folder thumbnail request needs: the folder path, a content type string, a count
 * and the FolderThumbHandle the request is tied to.
 */
using System.Runtime;

using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public class MCFolderRequestModel
    {
        public string FolderPath { get; set; }
        public string ContentType { get; set; }
        public int Num { get; set; }
        public FolderThumbHandle Handle { get; set; }

        public MCFolderRequestModel(string path, string type, int num, FolderThumbHandle handle)
        {
            this.FolderPath = path;
            this.ContentType = type;
            this.Num = num;
            this.Handle = handle;
        }
    }
}
