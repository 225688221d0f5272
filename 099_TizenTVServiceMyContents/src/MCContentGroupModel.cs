/*
 * Plain data models for the content browser. A group header carries a title and an item count. A
 * per-slot base entry tracks list position plus selection and playback flags, and a content item
 * carries display, file, recording, photo-selection and player details. A base entry starts with
 * no item type and a null ItemData, and holds a content item only once one is attached to it. None
 * of the classes has logic beyond setting defaults in its constructor.
 */
using System;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Multimedia.MediaPlayer;


namespace Tizen.TV.Service.MyContents
{
    public class MCContentGroupModel
    {
        /// <summary>
        /// The constructor always overwrites this, and the class exposes no accessor for it.
        /// </summary>
        int index = -1;
        public int Size { get; set; } = 0;
        public string Title { get; set; } = "";

        public MCContentGroupModel(int index, string title, int size)
        {
            this.index = index;
            this.Title = title;
            this.Size = size;
        }
    }

    public class MCContentBaseModel
    {
        public int IndexOfCsf { get; set; }
        public int IndexInList { get; set; }
        public MCCommonDefine.ContentItemType MediaItemType { get; set; }
        public bool DataFlag { get; set; }
        public bool IsSelected { get; set; }
        public bool IsRecording { get; set; }
        public bool Played { get; set; }
        public MCContentModel ItemData { get; set; }

        /// <summary>
        /// Records the two positions and clears the flags. IsSelected keeps its false default and
        /// ItemData stays null, so callers must check ItemData before use.
        /// </summary>
        public MCContentBaseModel(int indexOfCsf, int index)
        {
            this.IndexOfCsf = indexOfCsf;
            this.IndexInList = index;
            DataFlag = false;
            this.MediaItemType = MCCommonDefine.ContentItemType.eItemNone;
            this.IsRecording = false;
            this.Played = false;
        }
    }

    public class MCContentModel
    {
        public int Index { get; set; }
        public string DisplayName { get; set; }
        public string ContentTitle { get; set; }
        public MCCommonDefine.ContentItemType MediaItemType { get; set; }
        public bool ThumbDone { get; set; }
        public string ContentId { get; set; }
        public string ThumbId { get; set; }
        public string GetThumbPath { get; set; }
        /// <summary>
        /// ThumbnailPath starts as an empty string while GetThumbPath starts null, so the two need
        /// different empty checks.
        /// </summary>
        public string ThumbnailPath { get; set; } = "";
        public MCCommonDefine.FolderType FolderType { get; set; } = MCCommonDefine.FolderType.Default;
        public int StitchType { get; set; } = 0;
        public bool Available { get; set; } = true;


        /* information for detailed view */
        public string FilePath { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// The str-prefixed properties start as empty strings and are stored apart from Format,
        /// Size and Date. Nothing in this class keeps them in step with those values.
        /// </summary>
        public string strFormat { get; set; } = "";
        public long Duration { get; set; } 
        public long Size { get; set; }
        public string strSize { get; set; } = "";
        public long Date { get; set; }
        public string strDate { get; set; } = "";
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public bool IsLocked { get; set; }

        //recording
        public bool IsLocalRecord { get; set; }
        public bool IsAudioOnly { get; set; }
        public string ModifiedMonth { get; set; }
        public string SignalType { get; set; }
        public string ChannelNum { get; set; }
        public string ChannelName { get; set; }
        public string TvMode { get; set; }

        //photo select
        public bool PhotoSelectable { get; set; } = true;
        public string PhotoDisbaleType { get; set; } = "";
        public string PhotoDisbaleString { get; set; } = "";
        public bool IsRecording { get; set; }
        /// <summary>
        /// Holds a PVR thumbnail type value rather than a true/false flag, matching what
        /// MCPvrApi.IsCIThumb returns.
        /// </summary>
        public Tizen.TV.Broadcast.Pvr.Types.PsPvrThumbType IsCIThumb { get; set; }

		//Social Epg
		public string Guidance { get; set; }
		public string Synopsis { get; set; }
		public MCCommonDefine.VideoHDValue Hd { get; set; }
		public string ProgramTitle { get; set; }

		public bool IsExpiredRecord { get; set; }
		public MCCommonDefine.IncompleteReasonEnum IncompleteReason { get; set; }

        public bool Drm {get ;set; }
        public long Lastsaved {get ;set; }
        //player
        public bool Isplaying {get; set; }
        public int Height {get ; set;}
        public int Width {get ; set;}
        /// <summary>
        /// The optional parameters default to empty strings, a zero date and the default folder
        /// type, so ContentId, FilePath and ThumbId are null only if null is passed explicitly.
        /// ThumbDone and Isplaying start false.
        /// </summary>
        public MCContentModel(int index, string displayName, string contentTitle, MCCommonDefine.ContentItemType mediaItemType, string contentId = "", string filePath = "",
        long date = 0, string thumbId = "", MCCommonDefine.FolderType folderType = MCCommonDefine.FolderType.Default)
        {
            this.Index = index;
            this.DisplayName = displayName;
            this.ContentTitle = contentTitle;
            this.MediaItemType = mediaItemType;
            this.ContentId = contentId;
            this.FilePath = filePath;
            this.Date = date;
            this.ThumbDone = false;
            this.ThumbId = thumbId;
            this.FolderType = folderType;
            this.Isplaying = false;
        }
    }
}
