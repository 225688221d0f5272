// Stand-in for the platform's notification store (the notification service that keeps the posted
// notifications of all apps). It is a JSON file, so that the app that posts (e.g. a service) and
// the app that shows them (run as another process) see the same notifications: the file the
// setting `notification.store` names, else `notifications.json` in the run's root. Each change
// reads, changes and writes the whole file while holding it open alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using StubHost;

namespace Tizen.Applications.Notifications
{
    internal static class NotificationStore
    {
        internal class ButtonRecord
        {
            public int Index;
            public string Text;
            public string ImagePath;
            public ActionRecord Action;
        }

        internal class ActionRecord
        {
            public string AppId;
            public string Operation;
            public Dictionary<string, string> Extra = new Dictionary<string, string>();

            internal static ActionRecord From(AppControl control)
            {
                if (control == null)
                {
                    return null;
                }
                var record = new ActionRecord { AppId = control.ApplicationId, Operation = control.Operation };
                foreach (var key in control.ExtraData.GetKeys())
                {
                    if (control.ExtraData.TryGet(key, out string value))
                    {
                        record.Extra[key] = value;
                    }
                }
                return record;
            }

            internal AppControl ToAppControl()
            {
                var control = new AppControl { ApplicationId = AppId, Operation = Operation };
                foreach (var pair in Extra)
                {
                    control.ExtraData.Add(pair.Key, pair.Value);
                }
                return control;
            }
        }

        internal class Record
        {
            public int Id;
            public string AppId;
            public string Tag;
            public string Title;
            public string Content;
            public string Icon;
            public long Time;
            public ActionRecord Action;
            public Dictionary<string, string> Extra = new Dictionary<string, string>();
            public bool HasActiveStyle;
            public int DefaultButton = -1;
            public int HideTimeout;
            public int DeleteTimeout;
            public bool AutoRemove = true;
            public List<ButtonRecord> Buttons = new List<ButtonRecord>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        internal static string FilePath => Host.Setting("notification.store") ?? Path.Combine(Host.EnsureRoot(), "notifications.json");

        /// <summary>Reads the store, lets change work on it and writes it back; change's result is returned.</summary>
        internal static T Change<T>(Func<List<Record>, T> change)
        {
            string path = Path.GetFullPath(FilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    var list = new List<Record>();
                    if (stream.Length > 0)
                    {
                        list = JsonSerializer.Deserialize<List<Record>>(stream, options) ?? list;
                    }
                    int before = list.Count;
                    string old = JsonSerializer.Serialize(list, options);
                    T result = change(list);
                    string now = JsonSerializer.Serialize(list, options);
                    if (now != old)
                    {
                        stream.SetLength(0);
                        stream.Position = 0;
                        JsonSerializer.Serialize(stream, list, options);
                    }
                    return result;
                }
                catch (IOException) when (attempt < 50)
                {
                    // Another process holds the store: try again shortly.
                    Thread.Sleep(20);
                }
            }
        }

        internal static List<Record> All() => Change(list => list.ToList());

        internal static Record Find(int id) => Change(list => list.FirstOrDefault(r => r.Id == id));
    }
}
