using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace ViewPluginHost
{
    /// <summary>
    /// Hosts view plug-in tiles as the home's presentation does: it loads the installed plug-in
    /// DLLs (ViewPlugin.Initialize), and for each tile of the JSON file it is given makes a
    /// tile view in a row, asks ViewPluginManager whether a plug-in draws the tile's
    /// type and has it create the tile's view (a tile with a cell is sized as 036's thumbnail
    /// banner table sizes it). The focus moves with the keys (the manager's
    /// SetFocus), OK selects (the manager's OnSelected, then the tile's own action), an app
    /// control with tiles=FILE updates the tiles it names from new data and one with
    /// destroy=ID removes a tile.
    /// </summary>
    public class Program : FluxApplication
    {
        private readonly Dictionary<string, HostTile> tiles = new Dictionary<string, HostTile>();
        private Layout row;

        public static void Main(string[] args)
        {
            new Program().Run(args);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            row = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Horizontal) { Name = "tiles" };
            row.LayoutParam.ItemGap = 4;
            // The home's state its tiles read: its UI thread (the home's service manager sets it)
            // and that the home is on the screen.
            Tizen.TV.Service.ViewPlugin.Page.CurrentState.MainThreadId = Environment.CurrentManagedThreadId;
            Tizen.TV.Service.ViewPlugin.Page.CurrentState.Shown = true;
            // One row, as the home's rows are (they scroll): the tiles do not wrap.
            row.LayoutParam.Rearrange = RearrangeRules.Off;
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            var extra = e.ReceivedAppControl.ExtraData;
            if (tiles.Count == 0 && row.ChildCount == 0 && !loaded)
            {
                loaded = true;
                extra.TryGet("otherapps", out string otherApps);
                var others = (otherApps ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                // The presentation's process has CoBA's data (the plug-ins' download caches) set up.
                var app = Tizen.Applications.Application.Current;
                DB.Initialize(app.ApplicationInfo.PackageId, app.DirectoryInfo);
                FSParallelThread.Initialize(FSParallelThread.NumOfTasks);
                // The host is the presentation the plug-ins ask for timers.
                BPIFactory.SetInstance(new HostPresentation());
                ViewPlugin.Initialize(app.ApplicationInfo.PackageId, others, true);
            }
            if (extra.TryGet("tiles", out string file))
            {
                LoadTiles(file);
            }
            if (extra.TryGet("destroy", out string id))
            {
                DestroyTile(id);
            }
        }

        private bool loaded;

        /// <summary>Creates the tiles the file names that are not there yet, updates the others.</summary>
        private void LoadTiles(string file)
        {
            foreach (JObject json in JArray.Parse(File.ReadAllText(file)))
            {
                string id = json.Value<string>("id");
                var element = (JObject)json["element"];
                if (tiles.TryGetValue(id, out HostTile tile))
                {
                    tile.Entity.SetElement(element);
                    ViewPluginManager.GetInstance().Update(tile.ViewPlugin, tile.ViewPlugin, tile.Entity, false);
                    Console.WriteLine("update: " + id + " " + tile.ViewPlugin?.UnfocusedUnitSize()?.Width + "x" + tile.ViewPlugin?.UnfocusedUnitSize()?.Height);
                    continue;
                }
                CreateTile(id, json, element);
            }
            if (FocusManager.Instance.GetCurrentFocusView() == null)
            {
                var first = tiles.Values.FirstOrDefault(t => t.FocusView.Focusable);
                if (first != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(first.FocusView);
                }
            }
        }

        private void CreateTile(string id, JObject json, JObject element)
        {
            var entity = new HostEntity(id, json.Value<string>("launch"), element);
            string type = element.Value<string>("type");
            bool supported = ViewPluginManager.GetInstance().Verification(type);
            Console.WriteLine("verify: " + type + " " + (supported ? "yes" : "no"));
            if (!supported)
            {
                return;
            }
            var view = new FluxView { Name = id, Focusable = true };
            row.Add(view);
            var tile = new HostTile { Entity = entity, View = view };
            tile.ViewPlugin = ViewPluginManager.GetInstance().Create(null, entity, view, json.Value<int?>("height") ?? 0, false);
            if (tile.ViewPlugin == null)
            {
                Console.WriteLine("create: " + id + " failed");
                view.Unparent();
                return;
            }
            // The tile is on the screen: its resources load (the home's page does so for the tiles it shows).
            tile.ViewPlugin.UpdateDummyResource(false);
            // A tile with a cell ([width, height] units) sits in a table cell of that size, as the
            // home's thumbnail banner layer (036) puts it: the tile's layout takes the cell's size.
            if (json["cell"] is JArray cell)
            {
                var cellSize = new UnitSize((int)cell[0], (int)cell[1]);
                if (view.Children.FirstOrDefault(c => c is Layout) is Layout layout)
                {
                    layout.UnitSize = cellSize;
                    layout.UpdateLayout();
                }
                view.UnitSize = cellSize;
            }
            UnitSize size = tile.ViewPlugin.UnfocusedUnitSize();
            if (size != null && size.Width != 0 && size.Height != 0)
            {
                view.UnitSize = size;
            }
            // The focus goes to the plug-in's own view (plug-ins ask MyFluxView.HasFocus()).
            view.Focusable = false;
            tile.FocusView = (View)tile.ViewPlugin.MyFluxView ?? view;
            tile.FocusView.Focusable = tile.ViewPlugin.Focusable;
            // Left and Right go from tile to tile, as the home's list moves the focus; the views
            // inside a plug-in take no key focus of their own.
            var previous = tiles.Values.LastOrDefault(t => t.FocusView.Focusable);
            if (previous != null && tile.FocusView.Focusable)
            {
                previous.FocusView.RightFocusableView = tile.FocusView;
                tile.FocusView.LeftFocusableView = previous.FocusView;
            }
            tile.FocusView.FocusGained += (s, e) => ViewPluginManager.GetInstance().SetFocus(tile.ViewPlugin, "default", true);
            tile.FocusView.FocusLost += (s, e) => ViewPluginManager.GetInstance().SetFocus(tile.ViewPlugin, "none", true);
            tile.FocusView.KeyEvent += (s, e) =>
            {
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
                {
                    ViewPluginManager.GetInstance().OnSelected(tile.ViewPlugin);
                    entity.OnSelected(entity.CurrentElement);
                    return true;
                }
                return false;
            };
            row.UpdateLayout();
            tiles[id] = tile;
            Console.WriteLine("create: " + id + " " + tile.ViewPlugin.ClassID + " " + size?.Width + "x" + size?.Height);
        }

        private void DestroyTile(string id)
        {
            if (!tiles.TryGetValue(id, out HostTile tile))
            {
                return;
            }
            tiles.Remove(id);
            // The tile leaves the row first (it loses the focus while its plug-in still stands).
            tile.View.Unparent();
            ViewPluginManager.GetInstance().Destroy(tile.ViewPlugin);
            tile.View.Dispose();
            row.UpdateLayout();
            Console.WriteLine("destroy: " + id);
        }

        protected override void OnTerminate()
        {
            foreach (var id in tiles.Keys.ToList())
            {
                DestroyTile(id);
            }
            ViewPlugin.Finish();
            base.OnTerminate();
        }

        private class HostTile
        {
            public HostEntity Entity;
            public FluxView View;
            public View FocusView;
            public ViewPluginBase ViewPlugin;
        }
    }

    /// <summary>
    /// A tile's entity as the home receives one: its id ("class@instance") and its one element
    /// (the UIJson the plug-in draws). Selecting it does what the tile's component would: it
    /// launches the app the tile names.
    /// </summary>
    public class HostEntity : Entity
    {
        private readonly string launch;

        public HostEntity(string id, string launch, JObject element)
        {
            int at = id.IndexOf('@');
            ClassID = at < 0 ? id : id.Substring(0, at);
            InstanceID = at < 0 ? null : id.Substring(at + 1);
            this.launch = launch;
            SetElement(element);
        }

        public void SetElement(JObject element)
        {
            CurrentElement = new HostElement(this, element.ToString());
            Elements = new Element[] { CurrentElement };
        }

        public override void OnFocused(Element element)
        {
            Console.WriteLine("focused: " + ID);
        }

        public override void OnSelected(Element element)
        {
            Console.WriteLine("selected: " + ID);
            if (!string.IsNullOrEmpty(launch))
            {
                var appControl = new AppControl { ApplicationId = launch, Operation = AppControlOperations.Default };
                AppControl.SendLaunchRequest(appControl);
            }
        }

        private class HostElement : Element
        {
            public HostElement(Entity parent, string json) : base(parent, json)
            {
                ElementID = parent.ID;
            }
        }
    }
}
