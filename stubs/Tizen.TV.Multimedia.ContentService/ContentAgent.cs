// Stand-in for the TV's content service agent (Tizen.TV.Multimedia.ContentService.ContentAgent):
// a list request scans the folder it names (ScanPath; a DLNA or PTP source is a folder too, see
// Storage.cs), keeps one entry a sub-folder and one a file whose extension is in the request's
// extension lists (and fits its ContentType), and answers on a worker thread, as the service
// does. Each entry is a JSON object with the keys the service gives (ID_CSF, MEDIA_TYPE,
// FILE_PATH, DISPLAY_NAME, TITLE, SIZE, MODIFIED_TIME, a picture's WIDTH and HEIGHT from its
// header ...). The page style picks what a page holds
// (an up-folder entry, folders, groups by month, or the selected entries). Batch jobs delete,
// copy or move the selected files on a worker thread and report each file to the share callback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Multimedia.ContentService
{
    public class ContentAgent : IDisposable
    {
        sealed class Entry
        {
            public MediaType Type;
            public string Path;
            public string Name;
            public long Size;
            public long Modified;
            public string Month;
            public int PlayedCount;
            public int GroupCount;
            public int Width;
            public int Height;
        }

        static readonly Dictionary<string, MediaType> Categories = new Dictionary<string, MediaType>
        {
            { "param_media_extension_image", MediaType.Image },
            { "param_media_extension_video", MediaType.Video },
            { "param_media_extension_music", MediaType.Music },
            { "param_media_extension_pvr", MediaType.Record },
            { "param_media_extension_uhd", MediaType.Uhd },
            { "param_media_extension_scsa", MediaType.Scsa },
            { "param_media_extension_apk", MediaType.Apk },
            { "param_media_extension_doc", MediaType.Doc },
        };

        readonly object gate = new object();
        List<Entry> all = new List<Entry>();
        List<Entry> page = new List<Entry>();
        readonly HashSet<string> selected = new HashSet<string>();
        string scanPath;
        string sortCategory;
        int cursor;
        int requests;
        readonly List<IntPtr> statusBlocks = new List<IntPtr>();

        public Navigation Navigation { get; set; }

        /// <summary>Entries of the current page.</summary>
        public int ItemCount
        {
            get { lock (gate) { return page.Count; } }
        }

        /// <summary>The media type of the entry at the cursor.</summary>
        public MediaType Mediatype
        {
            get { lock (gate) { return At(cursor)?.Type ?? MediaType.Invalid; } }
        }

        /// <summary>The size of the entry at the cursor.</summary>
        public ulong Size
        {
            get { lock (gate) { return (ulong)(At(cursor)?.Size ?? 0); } }
        }

        /// <summary>The played count of the entry at the cursor.</summary>
        public int PlayedCount
        {
            get { lock (gate) { return At(cursor)?.PlayedCount ?? 0; } }
            set { lock (gate) { var e = At(cursor); if (e != null) e.PlayedCount = value; } }
        }

        Entry At(int index) => index >= 0 && index < page.Count ? page[index] : null;

        public ErrorCode RequestList(GeneralParam param, ListCompleteCB cb, IntPtr userData)
        {
            if (param == null || cb == null)
            {
                return ErrorCode.InvalidParameter;
            }
            int request;
            lock (gate)
            {
                request = ++requests;
            }
            Task.Run(() =>
            {
                string folder = Storages.FolderOf(param.SourceName, param.ScanPath, param.FolderId);
                var entries = folder != null && Directory.Exists(folder) ? Scan(folder, param) : null;
                lock (gate)
                {
                    if (request != requests)
                    {
                        return;
                    }
                    if (entries != null)
                    {
                        all = entries;
                        page = entries.ToList();
                        selected.Clear();
                        scanPath = folder;
                        sortCategory = param.SortCategory ?? "";
                        cursor = 0;
                    }
                }
                cb(userData, new AgentHandle(), entries != null ? EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS : EventType.SEF_CSF_EVENT_REQUEST_LIST_ERROR, 0, "");
            });
            return ErrorCode.None;
        }

        static Dictionary<string, MediaType> Extensions(string json)
        {
            var map = new Dictionary<string, MediaType>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(json))
            {
                return map;
            }
            var root = JsonNode.Parse(json) as JsonObject;
            foreach (var category in Categories)
            {
                if (root?[category.Key] is JsonArray list)
                {
                    foreach (var ext in list)
                    {
                        string e = ext?.ToString().Trim().TrimStart('.');
                        if (!string.IsNullOrEmpty(e) && !map.ContainsKey(e))
                        {
                            map[e] = category.Value;
                        }
                    }
                }
            }
            return map;
        }

        static bool Fits(string contentType, MediaType type)
        {
            switch (contentType)
            {
                case "CONTENT-IMAGE": return type == MediaType.Image;
                case "CONTENT-VIDEO": return type == MediaType.Video || type == MediaType.Uhd;
                case "CONTENT-MUSIC": return type == MediaType.Music;
                case "CONTENT-PVR": return type == MediaType.Record;
                case "CONTENT-DOC": return type == MediaType.Doc;
                default: return true;
            }
        }

        static Entry Make(MediaType type, string path, string name, long size, DateTime modified)
        {
            return new Entry
            {
                Type = type,
                Path = path,
                Name = name,
                Size = size,
                Modified = new DateTimeOffset(modified.ToUniversalTime()).ToUnixTimeSeconds(),
                Month = modified.ToString("yyyy.MM", CultureInfo.InvariantCulture),
            };
        }

        static List<Entry> Scan(string folder, GeneralParam param)
        {
            var extensions = Extensions(param.Extension);
            var folders = new List<Entry>();
            var files = new List<Entry>();
            foreach (var dir in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                var info = new DirectoryInfo(dir);
                if (!info.Name.StartsWith("."))
                {
                    folders.Add(Make(MediaType.Folder, info.FullName, info.Name, 0, info.LastWriteTime));
                }
            }
            foreach (var file in Directory.GetFiles(folder))
            {
                var info = new FileInfo(file);
                string ext = info.Extension.TrimStart('.');
                if (info.Name.StartsWith(".") || !extensions.TryGetValue(ext, out var type) || !Fits(param.ContentType, type))
                {
                    continue;
                }
                var entry = Make(type, info.FullName, info.Name, info.Length, info.LastWriteTime);
                if (type == MediaType.Image)
                {
                    ImageSize(info.FullName, out entry.Width, out entry.Height);
                }
                files.Add(entry);
            }
            if ((param.SortCategory ?? "").Contains("DATE"))
            {
                files = files.OrderByDescending(f => f.Modified).ThenBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToList();
            }
            else
            {
                files = files.OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToList();
            }
            folders.AddRange(files);
            return folders;
        }

        /// <summary>A picture's size from its header (PNG, JPEG, GIF, BMP); 0 x 0 when it cannot be read.</summary>
        static void ImageSize(string path, out int width, out int height)
        {
            width = 0;
            height = 0;
            try
            {
                using var f = File.OpenRead(path);
                var head = new byte[26];
                int n = f.Read(head, 0, head.Length);
                if (n >= 24 && head[0] == 0x89 && head[1] == (byte)'P' && head[2] == (byte)'N' && head[3] == (byte)'G')
                {
                    width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                    height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                }
                else if (n >= 10 && head[0] == (byte)'G' && head[1] == (byte)'I' && head[2] == (byte)'F')
                {
                    width = head[6] | head[7] << 8;
                    height = head[8] | head[9] << 8;
                }
                else if (n >= 26 && head[0] == (byte)'B' && head[1] == (byte)'M')
                {
                    width = BitConverter.ToInt32(head, 18);
                    height = Math.Abs(BitConverter.ToInt32(head, 22));
                }
                else if (n >= 2 && head[0] == 0xFF && head[1] == 0xD8)
                {
                    // JPEG: walk the segments to the first start-of-frame.
                    f.Position = 2;
                    var seg = new byte[9];
                    while (f.Read(seg, 0, 4) == 4 && seg[0] == 0xFF)
                    {
                        int marker = seg[1];
                        int length = seg[2] << 8 | seg[3];
                        if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        {
                            if (f.Read(seg, 0, 5) == 5)
                            {
                                height = seg[1] << 8 | seg[2];
                                width = seg[3] << 8 | seg[4];
                            }
                            break;
                        }
                        f.Position += length - 2;
                    }
                }
            }
            catch (Exception)
            {
                width = 0;
                height = 0;
            }
        }

        public ErrorCode Disconnect()
        {
            lock (gate)
            {
                requests++;
            }
            return ErrorCode.None;
        }

        /// <summary>Builds the page the style asks for from the scanned entries.</summary>
        public ErrorCode SetPageStyle(PageParam param)
        {
            if (param == null)
            {
                return ErrorCode.InvalidParameter;
            }
            lock (gate)
            {
                var style = (PageStyle)param.Mask;
                var files = all.Where(e => e.Type != MediaType.Folder).ToList();
                var folders = all.Where(e => e.Type == MediaType.Folder).ToList();
                switch (style)
                {
                    case PageStyle.PAGE_STYLE_ONEDEPTH:
                        page = files;
                        break;
                    case PageStyle.PAGE_STYLE_SELECTED:
                        page = all.Where(e => selected.Contains(e.Path)).ToList();
                        break;
                    case PageStyle.PAGE_STYLE_GROUP:
                        page = files.GroupBy(f => f.Month).Select(g => new Entry
                        {
                            Type = MediaType.Group,
                            Name = g.Key,
                            Path = scanPath,
                            GroupCount = g.Count(),
                            Month = g.Key,
                        }).ToList();
                        break;
                    default:
                        page = new List<Entry>();
                        if (style == PageStyle.PAGE_STYLE_ONEDEPTH_WITH_TOPFOLDER_WITHFOLDER || style == PageStyle.PAGE_STYLE_GROUP_WITH_TOPFOLDER_WITHFOLDER)
                        {
                            string parent = Path.GetDirectoryName(scanPath ?? "") ?? "";
                            page.Add(new Entry { Type = MediaType.UpFolder, Path = parent, Name = "..", Month = "" });
                        }
                        page.AddRange(folders);
                        page.AddRange(style == PageStyle.PAGE_STYLE_GROUP_WITH_FOLDER || style == PageStyle.PAGE_STYLE_GROUP_WITH_TOPFOLDER_WITHFOLDER
                            ? files.OrderBy(f => f.Month, StringComparer.Ordinal).ToList() : files);
                        break;
                }
                if (param.Order == PageOrder.PAGE_ORDER_DESC)
                {
                    page.Reverse();
                }
                cursor = 0;
            }
            return ErrorCode.None;
        }

        static string Json(Entry e)
        {
            string title = e.Type == MediaType.Folder || e.Type == MediaType.UpFolder || e.Type == MediaType.Group ? e.Name : Path.GetFileNameWithoutExtension(e.Name);
            var o = new JsonObject
            {
                ["ID_CSF"] = e.Type == MediaType.Group ? "group:" + e.Name : e.Path,
                ["MEDIA_TYPE"] = (int)e.Type,
                ["FILE_PATH"] = e.Path,
                ["URL"] = e.Path,
                ["DISPLAY_NAME"] = e.Name,
                ["TITLE"] = title,
                ["SIZE"] = e.Size,
                ["MODIFIED_TIME"] = e.Modified,
                ["MODIFIED_MONTH"] = e.Month,
                ["DATE_TAKEN"] = e.Month,
                ["FORMAT"] = Path.GetExtension(e.Name ?? "").TrimStart('.').ToUpperInvariant(),
                ["DURATION"] = 0,
                ["WIDTH"] = e.Width,
                ["HEIGHT"] = e.Height,
                ["STITCH_TYPE"] = 0,
                ["THUMBNAIL_PATH"] = "",
                ["PLAYED_COUNT"] = e.PlayedCount,
                ["PLAY_COUNT"] = e.PlayedCount,
                ["IS_DRM"] = false,
                ["ALBUM"] = "",
                ["ARTIST"] = "",
                ["GENRE"] = "",
                ["GROUP_ITEM_COUNT"] = e.GroupCount,
                ["START_TIME"] = e.Modified,
                ["IS_LOCAL_RECORD"] = true,
                ["HAS_AUDIO_ONLY"] = false,
                ["HD"] = "",
                ["CHANNEL_TYPE"] = 0,
                ["CHANNEL_NUM"] = "",
                ["CHANNEL_NAME"] = "",
                ["PROGRAM_TITLE"] = title,
                ["SYNOPSIS"] = "",
                ["GUIDANCE"] = "",
                ["INCOMPLETE_REASON"] = "0",
                ["PARENTAL_RATING"] = 0,
                ["CONTENT_LOCK"] = false,
            };
            return o.ToJsonString();
        }

        public ErrorCode GetItem(int index, out string value)
        {
            lock (gate)
            {
                var e = At(index);
                value = e == null ? null : Json(e);
                return e == null ? ErrorCode.InvalidParameter : ErrorCode.None;
            }
        }

        public ErrorCode MoveToIndex(int index)
        {
            lock (gate)
            {
                if (At(index) == null)
                {
                    return ErrorCode.InvalidParameter;
                }
                cursor = index;
                return ErrorCode.None;
            }
        }

        public ErrorCode GetItemValue(string key, out string value)
        {
            lock (gate)
            {
                var e = At(cursor);
                value = "";
                if (e == null)
                {
                    return ErrorCode.InvalidParameter;
                }
                var node = JsonNode.Parse(Json(e))[key];
                if (node == null)
                {
                    return ErrorCode.NoData;
                }
                value = node.ToString();
                return ErrorCode.None;
            }
        }

        public ErrorCode GetItemValue(string key, out int value)
        {
            var result = GetItemValue(key, out string text);
            value = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
            return result;
        }

        public ErrorCode GetItemCountByType(MediaType type, out int count)
        {
            lock (gate)
            {
                count = page.Count(e => e.Type == type);
            }
            return ErrorCode.None;
        }

        public ErrorCode GetPageIndex(string contentId, out int index)
        {
            lock (gate)
            {
                index = page.FindIndex(e => e.Path == contentId);
                return index >= 0 ? ErrorCode.None : ErrorCode.NoData;
            }
        }

        public ErrorCode GetSelectState(int index, out bool state)
        {
            lock (gate)
            {
                var e = At(index);
                state = e != null && selected.Contains(e.Path);
                return e == null ? ErrorCode.InvalidParameter : ErrorCode.None;
            }
        }

        public ErrorCode GetSelectionCount(out int count)
        {
            lock (gate)
            {
                count = selected.Count;
            }
            return ErrorCode.None;
        }

        /// <summary>Selects or unselects the entry at index; the cursor moves there.</summary>
        public ErrorCode ToggleSelect(int index)
        {
            lock (gate)
            {
                var e = At(index);
                if (e == null)
                {
                    return ErrorCode.InvalidParameter;
                }
                if (!selected.Remove(e.Path))
                {
                    selected.Add(e.Path);
                }
                cursor = index;
                return ErrorCode.None;
            }
        }

        public ErrorCode DeSelectAll()
        {
            lock (gate)
            {
                selected.Clear();
            }
            return ErrorCode.None;
        }

        /// <summary>The current page's file paths, as JSON, for the players.</summary>
        public ErrorCode PreparePlayData(out string data)
        {
            lock (gate)
            {
                var list = new JsonArray();
                foreach (var e in page.Where(p => p.Type != MediaType.Folder && p.Type != MediaType.UpFolder && p.Type != MediaType.Group))
                {
                    list.Add(e.Path);
                }
                data = new JsonObject { ["items"] = list }.ToJsonString();
            }
            return ErrorCode.None;
        }

        public static ErrorCode GetStorageID(string mountPath, out string id)
        {
            id = Storages.IdOf(mountPath);
            return id != null ? ErrorCode.None : ErrorCode.NoData;
        }

        /// <summary>
        /// Deletes, copies or moves (to DestDevPath) the selected files, one after another on a
        /// worker thread: after each file the callback gets SHARE_ONE_FILE_FINISHED, at the end
        /// SHARE_ALL_FILE_FINISHED (SHARE_FAIL when a file fails), with a pointer to the progress.
        /// </summary>
        public ErrorCode BatchProcess(ProcessorType type, ShareParam param, ShareUserDataParam data, out ShareHandle handle)
        {
            handle = (ShareHandle)new IntPtr(1);
            List<string> paths;
            lock (gate)
            {
                paths = all.Where(e => selected.Contains(e.Path) && File.Exists(e.Path)).Select(e => e.Path).ToList();
                foreach (var block in statusBlocks)
                {
                    FreeStatus(block);
                }
                statusBlocks.Clear();
            }
            if (type != ProcessorType.Delete && string.IsNullOrEmpty(param?.DestDevPath))
            {
                return ErrorCode.InvalidParameter;
            }
            var cb = data?.ShareCB;
            var share = handle;
            long total = paths.Sum(p => new FileInfo(p).Length);
            Task.Run(() =>
            {
                long done = 0;
                ulong count = 0;
                foreach (var path in paths)
                {
                    long size = new FileInfo(path).Length;
                    try
                    {
                        if (type == ProcessorType.Delete)
                        {
                            File.Delete(path);
                        }
                        else
                        {
                            Directory.CreateDirectory(param.DestDevPath);
                            string target = Path.Combine(param.DestDevPath, Path.GetFileName(path));
                            File.Copy(path, target, true);
                            if (type == ProcessorType.Move)
                            {
                                File.Delete(path);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Report(cb, share, EventType.SEF_CSF_EVENT_SHARE_FAIL, (ulong)paths.Count, count, path, size, done, total);
                        return;
                    }
                    done += size;
                    count++;
                    Report(cb, share, EventType.SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED, (ulong)paths.Count, count, path, size, done, total);
                }
                lock (gate)
                {
                    selected.Clear();
                }
                Report(cb, share, EventType.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED, (ulong)paths.Count, count, "", 0, done, total);
            });
            return ErrorCode.None;
        }

        void Report(ShareNetCompleteCB cb, ShareHandle share, EventType type, ulong totalCount, ulong doneCount, string file, long size, long done, long total)
        {
            if (cb == null)
            {
                return;
            }
            var info = new ShareStatusInfo
            {
                ulTotalFileCount = totalCount,
                ulDoneFileCount = doneCount,
                strCurrentFileName = Path.GetFileName(file),
                llCurFileSize = size,
                llSuccessFileSize = done,
                llProgressedFileSize = done,
                llTotalFileSize = total,
            };
            // The callee reads the block later on its UI thread, so it lives until the next job.
            IntPtr block = Marshal.AllocHGlobal(Marshal.SizeOf<ShareStatusInfo>());
            Marshal.StructureToPtr(info, block, false);
            lock (gate)
            {
                statusBlocks.Add(block);
            }
            cb(IntPtr.Zero, share, type, block);
        }

        static void FreeStatus(IntPtr block)
        {
            Marshal.DestroyStructure<ShareStatusInfo>(block);
            Marshal.FreeHGlobal(block);
        }

        public ErrorCode StopBatchProcessWithType(ShareHandle handle, StopType type)
        {
            return ErrorCode.None;
        }

        public void Dispose()
        {
        }
    }
}
