/*
 * Defines a writable program tree with the same shape as the MISch* classes, in which stProgram
 * holds channels, stChannel holds frames, and stFrame holds schedules. Each stSchedule holds a
 * playlist and a content reference, and each content refers to a file. Unlike the MISch* classes,
 * the values are plain public fields that callers set directly. Every constructor writes an info
 * log line, so building one program with one channel, frame, schedule, playlist, content and file
 * logs seven times. SetUnManagedPtr ignores its argument in each class.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    /// <summary>
    /// name stays null until assigned.
    /// </summary>
    public class stFile
    {
        public IntPtr File_Unmanaged_Ptr = IntPtr.Zero;
        public string name;
        public stFile()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }

    /// <summary>
    /// file and content_id stay null and duration stays 0 until assigned.
    /// </summary>
    public class stContent
    {
        public IntPtr Content_Unmanaged_Ptr = IntPtr.Zero;
        public stFile file;
        public string content_id;
        public int duration;
        public stContent()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stPlaylist
    {
        public IntPtr Playlist_Unmanaged_Ptr = IntPtr.Zero;
        public List<stContent> content = new List<stContent>();

        public stPlaylist()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }

    /// <summary>
    /// playlist and content start null, and the three tm fields hold default(tm) until assigned.
    /// </summary>
    public class stSchedule
    {
        public IntPtr Schedule_Unmanaged_Ptr = IntPtr.Zero;
        public stPlaylist playlist;
        public stContent content;
        public tm start_date;
        public tm stop_date;
        public tm start_time;
        public int duration;
        public stSchedule()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stFrame
    {
        public IntPtr Frame_Unmanaged_Ptr = IntPtr.Zero;
        public List<stSchedule> frame_schedule = new List<stSchedule>();

        public stFrame()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }

    /// <summary>
    /// channel_no defaults to 0 and channel_name to null, while frame starts as an empty list.
    /// </summary>
    public class stChannel
    {
        public IntPtr Channel_Unmanaged_Ptr = IntPtr.Zero;
        public int channel_no;
        public String channel_name;
        public List<stFrame> frame = new List<stFrame>();

        public stChannel()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }
    public class stProgram
    {
        public IntPtr Program_Unmanaged_Ptr = IntPtr.Zero;
        public List<stChannel> channel = new List<stChannel>();

        public stProgram()
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }

        /// <summary>
        /// The finalizer is empty, but each stProgram still passes through the finalization queue
        /// before being freed.
        /// </summary>
        ~stProgram()
        {
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
        }
    }
}
