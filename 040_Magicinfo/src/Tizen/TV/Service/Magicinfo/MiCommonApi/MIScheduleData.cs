/*
 * Models a parsed schedule as a tree, in which MISchGlobal holds channels, each MISchChannel holds
 * frames, and each MISchFrame holds frame schedules. Each MISchFrameSchedule refers to a playlist
 * of contents and to a single content, and each content refers to a file. Lists start empty and
 * the single references (file, playlist, content) start null, so callers must fill or null-check
 * them. Every property is read-only, and each read writes an info log line before returning "Not
 * Available", zero, or default(tm). SetUnManagedPtr ignores its argument in every class, so the
 * pointer fields stay IntPtr.Zero unless a caller writes a public one directly.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    /// <summary>
    /// Sits at the leaf of the tree, and its constructor logs, so building N files writes N log
    /// entries.
    /// </summary>
    public class MISchFile
    {
        public IntPtr MISchFile_Unmanaged_Ptr = IntPtr.Zero;
        public MISchFile()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
        /// <summary>
        /// The finalizer is empty, but instances still pass through the finalization queue.
        /// </summary>
        ~MISchFile()
        {
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
        public String id
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                // Capacity 256 only sizes the buffer, so ToString returns the 13-character text
                // "Not Available" as a new string on every read.
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }

        /// <summary>
        /// Behaves like id: it logs, then returns "Not Available".
        /// </summary>
        public String name
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }
    }
    /// <summary>
    /// Holds a content entry that links one file, and file stays null until a caller assigns it.
    /// </summary>
    public class MISchContent
    {
        public IntPtr MISchContent_Unmanaged_Ptr = IntPtr.Zero;
        public MISchFile file;
        public MISchContent() { Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported"); }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
        /// <summary>
        /// Always returns 0 after a log line, so summing durations over a playlist of 5 contents
        /// gives 0.
        /// </summary>
        public int duration
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                int val = 0;
                return val;
            }
        }
    }

    /// <summary>
    /// Holds an ordered list of contents, and content starts as an empty list that callers add to
    /// directly.
    /// </summary>
    public class MISchPlayList
    {
        public IntPtr MISchPlayList_Unmanaged_Ptr = IntPtr.Zero;
        public List<MISchContent> content = new List<MISchContent>();

        public MISchPlayList() { Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported"); }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }

        public String name
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }
    }
    /// <summary>
    /// Represents one scheduled slot in a frame, and its playlist and content references stay null
    /// until a caller assigns them.
    /// </summary>
    public class MISchFrameSchedule
    {
        public IntPtr MISchFrameSchedule_Unmanaged_Ptr = IntPtr.Zero;
        public MISchPlayList playlist;
        public MISchContent content;

        /// <summary>
        /// default(tm) yields null if tm is a class, or all-zero fields if it is a struct, and
        /// stop_date returns the same value.
        /// </summary>
        public tm start_date
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                tm val = default(tm);
                return val;
            }
        }

        public tm stop_date
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                tm val = default(tm);
                return val;
            }
        }

        public String repeat
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }

        /// <summary>
        /// duration, priority and nID all log and return 0, so sorting schedules by priority leaves
        /// every entry equal and matching by nID matches them all.
        /// </summary>
        public int duration
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                int val = 0;
                return val;
            }
        }

        public int priority
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                int val = 0;
                return val;
            }
        }

        public int nID
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                int val = 0;
                return val;
            }
        }
        public MISchFrameSchedule()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
    }

    /// <summary>
    /// Groups frame schedules, and frame_schedule starts empty.
    /// </summary>
    public class MISchFrame
    {
        public IntPtr MISchFrame_Unmanaged_Ptr = IntPtr.Zero;
        public List<MISchFrameSchedule> frame_schedule = new List<MISchFrameSchedule>();

        public MISchFrame()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
        /// <summary>
        /// Returns 0 for every frame, so a lookup by frame_index matches every frame to index 0.
        /// </summary>
        public int frame_index
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                int val = 0;
                return val;
            }
        }
        public String frame_name
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }
    }

    /// <summary>
    /// A channel groups frames, and for every instance channel_no reads 0 while both name
    /// properties read "Not Available".
    /// </summary>
    public class MISchChannel
    {
        public IntPtr MISchChannel_Unmanaged_Ptr = IntPtr.Zero;
        public List<MISchFrame> frame = new List<MISchFrame>();
        public MISchChannel()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }
        public int channel_no
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                int val = 0;
                return val;
            }
        }
        public String channel_name
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }
        public String channel_description
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }
    }

    /// <summary>
    /// Forms the root of the tree, and unlike the other classes its constructor does not log and
    /// its pointer field is private, so it stays IntPtr.Zero.
    /// </summary>
    public class MISchGlobal
    {
        private IntPtr MISchGlobal_Unmanaged_Ptr = IntPtr.Zero;
        /// <summary>
        /// Starts empty, and the instance returned by MIScheduleContainer.GetScheduleData keeps it
        /// empty.
        /// </summary>
        public List<MISchChannel> channel = new List<MISchChannel>();

        public MISchGlobal() { }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
        }

        public String program_name
        {
            get
            {
                Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API not Supported");
                StringBuilder val = new StringBuilder("Not Available", 256);
                return val.ToString();
            }
        }
    }
}
