/*
 * Groups shared enums for photo sources, transition animations and resize strategies, with a photo
 * record whose IsReady checks only for a local file.
 */
using System;
using System.IO;

namespace PhotoCommonLCC
{
    public class DATA_TYPE
    {
        public enum EPHOTO_MODE
        {
            DEFAULT,
            SCLOUD_INDI,
            SCLOUD_ALBUM,
            SCLOUD_STORY,
            MOBILE
        };

        public enum EANIMATION_MODE
        {
            SLIDE_RANDOM,
            SLIDE_SWITCH,
            OPACITY,
            NONE
        };

        public enum ERESIZE_MODE
        {
            LETTER_BOX,
            ZOOM,
            SMART_CROP,
            NONE,

            // The names the buffer and visual image boxes give the letter box.
            FIT = LETTER_BOX,
            CUT = LETTER_BOX,
        };

        public struct PhotoInfo
        {
            public int Age;
            public EPHOTO_MODE Type;
            public string Url;
            public string Path;
            public string ID;
            public long Timestamp;

            public bool IsReady()
            {
                // Ready means a file exists at Path; Url, ID and the other fields play no part.
                return File.Exists(Path);
            }
        }
    }
}
