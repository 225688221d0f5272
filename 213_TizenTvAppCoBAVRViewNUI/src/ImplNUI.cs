using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's presentation (VRView.dll): it runs the remote's NUIApp and shows the
    /// setting items the components add (s/setting.layer.*, s/hotel.setting.layer.*) as the
    /// settings pad, one row a visible item in the order the components give. OK on a row selects
    /// its entity.
    /// </summary>
    public class ImplNUI : BPIBase2
    {
        private readonly int mainThreadID = Thread.CurrentThread.ManagedThreadId;
        private readonly NUIApp nuiApp = new NUIApp();
        private readonly List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();
        private readonly Dictionary<string, Entity> entities = new Dictionary<string, Entity>();
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, string> parents = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> children = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, TextLabel> rows = new Dictionary<string, TextLabel>();
        private const int RowWidth = 480;
        private const int RowHeight = 60;
        private View settingPad;
        private LibraryImpl library;

        public static ImplNUI Alloc()
        {
            CommLogger.Error("ImplNUI.Alloc");
            return new ImplNUI();
        }

        private static bool IsSettingItem(Entity entity)
        {
            return entity?.ID != null && (entity.ID.Contains("s/setting.layer.") || entity.ID.Contains("s/hotel.setting.layer."));
        }

        private static string Title(Entity entity)
        {
            try
            {
                return (string)JObject.Parse(entity.CurrentElement?.UIJson ?? "{}")["title"] ?? entity.ID;
            }
            catch (Exception)
            {
                return entity.ID;
            }
        }

        public override void RegisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
        }

        public override void UnregisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                listEvent.RemoveAll(item => item.Get() == listener || item.Get() == null);
            }
        }

        public override int MainThreadID() => mainThreadID;

        public override void Create()
        {
            CommLogger.Error("ImplNUI.Create");
            settingPad = new View
            {
                Name = "SettingPad",
            };
            Window.Instance.GetDefaultLayer().Add(settingPad);
        }

        public override void Destroy()
        {
            CommLogger.Error("ImplNUI.Destroy");
            nuiApp.Exit();
        }

        public override void Start()
        {
            CommLogger.Error("ImplNUI.Start");
            Window.Instance.KeyEvent += OnKey;
        }

        public override void Stop()
        {
            Window.Instance.KeyEvent -= OnKey;
        }

        private void OnKey(object source, Window.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || e.Key.KeyPressedName != "Return")
            {
                return;
            }
            foreach (var row in rows)
            {
                if (row.Value.HasFocus() && entities.TryGetValue(row.Key, out Entity entity))
                {
                    CommLogger.Error("Selected " + entity.ID);
                    entity.OnSelected(entity.CurrentElement);
                    return;
                }
            }
        }

        public override void Pause()
        {
            nuiApp.Hide();
        }

        public override void SetWindowVisible(bool visible, bool keepVisible)
        {
            if (visible)
            {
                nuiApp.Show();
            }
            else
            {
                nuiApp.Hide();
            }
        }

        public override void AddItem(Entity parent, Entity entity, object childList, bool force = false)
        {
            if (entity?.ID == null)
            {
                return;
            }
            CommLogger.Error($"AddItem {entity.ID} parent={parent?.ID}");
            if (!entities.ContainsKey(entity.ID))
            {
                order.Add(entity.ID);
            }
            entities[entity.ID] = entity;
            if (parent?.ID != null)
            {
                parents[entity.ID] = parent.ID;
            }
            if (childList is List<string> list)
            {
                children[entity.ID] = new List<string>(list);
            }
            if (IsSettingItem(entity))
            {
                UpdateRows();
            }
        }

        public override void UpdateItem(Entity entity, Entity replace = null)
        {
            if (entity?.ID == null)
            {
                return;
            }
            CommLogger.Error($"UpdateItem {entity.ID}");
            entities[entity.ID] = replace ?? entity;
            if (IsSettingItem(entity))
            {
                UpdateRows();
            }
        }

        public override void UpdateChild(Entity entity, object childList)
        {
            if (entity?.ID == null)
            {
                return;
            }
            CommLogger.Error($"UpdateChild {entity.ID}");
            children[entity.ID] = childList is List<string> list ? new List<string>(list) : new List<string>();
            UpdateRows();
        }

        /// <summary>The setting items under the tree's roots in the order of each parent's child list.</summary>
        private void Collect(string id, List<Entity> items)
        {
            if (id == null || !entities.TryGetValue(id, out Entity entity))
            {
                return;
            }
            if (IsSettingItem(entity))
            {
                items.Add(entity);
            }
            // The parent's child list when it gave one, else its children in the order they came.
            if (!children.TryGetValue(id, out List<string> list))
            {
                list = order.FindAll(c => parents.TryGetValue(c, out string p) && p == id);
            }
            foreach (var child in list)
            {
                Collect(child, items);
            }
        }

        private void UpdateRows()
        {
            if (settingPad == null)
            {
                return;
            }
            var items = new List<Entity>();
            foreach (var id in order)
            {
                if (!parents.TryGetValue(id, out string parent) || !entities.ContainsKey(parent))
                {
                    Collect(id, items);
                }
            }
            foreach (var row in rows.Values)
            {
                settingPad.Remove(row);
            }
            var old = new Dictionary<string, TextLabel>(rows);
            rows.Clear();
            foreach (var entity in items)
            {
                if (!entity.Visible || rows.ContainsKey(entity.ID))
                {
                    continue;
                }
                if (!old.TryGetValue(entity.ID, out TextLabel row))
                {
                    row = new TextLabel { Name = entity.ID, Focusable = true };
                }
                row.Text = Title(entity);
                row.Position = new Position(0, RowHeight * rows.Count);
                row.Size = new Size(RowWidth, RowHeight);
                rows[entity.ID] = row;
                settingPad.Add(row);
            }
        }

        public override bool RequestMove(Entity entity, bool timeout = false)
        {
            if (entity?.ID != null && rows.TryGetValue(entity.ID, out TextLabel row))
            {
                return FocusManager.Instance.SetCurrentFocusView(row);
            }
            return false;
        }

        public override bool RequestMenu(Entity entity)
        {
            EventMgr.Instance.OnRequestMenuEvent(entity);
            return true;
        }

        public override bool SetFocus(object curr) => RequestMove(curr as Entity);

        public override bool IsOnScreen(object curr) => !nuiApp.Hidden;

        public override bool IsVisible(object curr) => (curr as Entity)?.ID != null && rows.ContainsKey(((Entity)curr).ID);

        public override bool ShowMenu() => false;

        public override Entity FocusedEntity()
        {
            foreach (var row in rows)
            {
                if (row.Value.HasFocus())
                {
                    return entities[row.Key];
                }
            }
            return null;
        }

        public override void SetPriorityHandler(PriorityHandler handler)
        {
        }

        public override void SetRequestHandler(RequestHandler handler)
        {
        }

        public override void SetGetURLHandler(GetPathHandler handler)
        {
        }

        public override void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            nuiApp.SetCheckShowStatusHandler(handler);
        }

        public override void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
        }

        public override void SetResourceRootDir(string dir)
        {
        }

        public override void NotifyDownloadDone(string url)
        {
        }

        public override void RegisterApp(BPIMain app)
        {
            nuiApp.RegisterApp(app);
        }

        public override void RunApplication(string[] args)
        {
            nuiApp.Run(args);
        }

        public override void ShowMessageBox(MessageBox msgBox)
        {
        }

        public override void ShowToastPopup(ToastPopup toastPopup)
        {
        }

        public override void ShowToastDebugPopup(ToastPopup toastPopup)
        {
        }

        public override RemoteType RemoteType() => default(RemoteType);

        public override LibraryBase GetLibrary()
        {
            if (library == null)
            {
                library = new LibraryImpl();
            }
            return library;
        }

        public override Tizen.Applications.DirectoryInfo DirInfo() => nuiApp.DirectoryInfo;

        public override ApplicationInfo AppInfo() => nuiApp.ApplicationInfo;

        public override bool IsMenuVisible() => false;

        public override bool IsMessageBoxVisible() => false;

        public override bool IsMovingMode() => false;

        public override bool RegisterViewFactory(object viewFactory) => false;

        public override bool UnregisterViewFactory(object viewFactory) => false;

        public override IDisposable NewBulkOperation() => new Bulk();

        private class Bulk : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public override void Show(VisibleType type)
        {
            CommLogger.Error($"Show {type}");
            nuiApp.Show();
        }

        public override void Hide(VisibleType type)
        {
            CommLogger.Error($"Hide {type}");
            nuiApp.Hide();
        }

        public override int WindowID() => 0;

        public override void RegisterWidget(ExternalWidget widget)
        {
        }

        public override void UnregisterWidget(ExternalWidget widget)
        {
        }

        public override void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false)
        {
            if (visible)
            {
                nuiApp.Show();
            }
            else
            {
                nuiApp.Hide();
            }
        }
    }
}
