/*
 * Defines the launcher tile of the multi-view layer. It is shown only when multi-view is supported
 * and never asks for focus. Its single TileElement builds UI JSON from the multiscreen launcher
 * resource. Selecting the tile runs a network popup check and then a disclaimer popup check, and
 * starts the launch facade only when both return false. All five content and accelerator strings
 * return the same title.
 */
using System;

using Json = Newtonsoft.Json;
using ScreenOnScreen = Tizen.TV.ScreenOnScreen;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using Log = Tizen.TV.Service.CoBA.Common.FSLogger;
    /// <summary>
    /// Component of Launcher Tile
    /// </summary>
    internal class CompMultiScreenLauncherTile : Core.Component
    {
        /// <summary>
        /// Class ID passed to the base constructor; Alloc is the factory that builds an instance
        /// under a given parent and instance ID.
        /// </summary>
        public static readonly string CLASS_ID = "s/multiscreen.launcher.layer.tile";

        /// <summary>
        /// Returned unchanged by ContentInfo, ContentType, AcceleratorSectionInfo, AcceleratorInfo
        /// and AcceleratorType.
        /// </summary>
        private string title = "MultiView Launcher";

        public CompMultiScreenLauncherTile(Core.Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Log.Debug("[MVP] ");
            Elements = new BPI.Element[] { new TileElement(this) };
            CurrentElement = Elements[0];
            // Visibility is read once from Common.IsMultiViewSupport at construction, and nothing
            // in this class sets it again.
            Visible = Common.IsMultiViewSupport;
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompMultiScreenLauncherTile(parent, instanceId);
        }

        public override void OnExit() { base.OnExit(); }
        public override void Run(int syncCount = 0) { base.Run(syncCount); }

        public override bool WantToFocus(ref int priority)
        {
            Log.Error("[MVP] WantToFocus");
            // Priority 0 with a false result means the tile never requests focus itself.
            priority = 0;
            return false;
        }

        public override void OnUnfocused(BPI.Element element)
        {
            Log.Error("[MVP] OnUnfocused");
            base.OnUnfocused(element);
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
            Log.Info("[MVP] OnSelected CompMultiScreen Launcher");

            // A true result from Message.Show ends handling here. The disclaimer check is reached
            // only after the network check returns false.
            if (Core.Util.Message.Show(Core.Util.Message.Type.NETWORK_DISABLE, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true))
            {
                Log.Debug("[MVP] NetworkDisable return");
            }
            else
            {
                Log.Debug("[MVP] Network OK!!");
                if (Core.Util.Message.Show(Core.Util.Message.Type.DISCLAIMER_WARNING, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true))
                {
                    Log.Debug("[MVP] DisclaimerWarning return");
                }
                else
                {
                    // The facade gets an empty string and LAUNCHER_TILE as the launch source, with
                    // this tile as owner. PostOnLaunch is handed over as the callback, and it only
                    // writes a log line.
                    CompMultiScreenAppLaunchFacade appLauncher = new CompMultiScreenAppLaunchFacade(
                        string.Empty, ScreenOnScreen.MVLaunchData.MVLaunchBy.LAUNCHER_TILE, this);
                    bool isLaunched = appLauncher.Launch(PostOnLaunch);
                }
            }
        }

        private void PostOnLaunch()
        {
            Log.Error("[MVP] PostOnLaunch");
        }

        public override string ContentInfo() { return title; }

        public override string ContentType() { return title; }

        public override string AcceleratorSectionInfo() { return title; }

        public override string AcceleratorInfo() { return title; }

        public override string AcceleratorType() { return title; }

        /// <summary>
        /// Element of Launcher Tile
        /// </summary>
        private class TileElement : BPI.Element
        {
            public TileElement(BPI.Entity parent) : base(parent) { }

            public override void Update()
            {
                // If the parent is not a Core.Component, Update logs and returns, and UIJson keeps
                // its previous value.
                Core.Component comp = this.Parent as Core.Component;
                if (comp == null)
                {
                    Log.Debug("[MVP] Parent is null.");
                    return;
                }

                try
                {
                    ResourceMultiScreen rsc = new ResourceMultiScreen();
                    string jsonString = rsc.Data(ResourceMultiScreen.UIType.LAUNCHER, "TILE");
                    Json.Linq.JObject jsonData = Json.Linq.JObject.Parse(jsonString);
                    // The "type" property is overwritten with "SourcePreview" whatever the
                    // launcher resource held for it.
                    jsonData["type"] = "SourcePreview";
                    UIJson = jsonData.ToString();
                    Log.Debug("[MVP] UIJson: " + UIJson);
                }
                catch (Exception ex)
                {
                    // Any failure while fetching or parsing the resource is logged with the
                    // instance ID, and UIJson is left as it was.
                    Log.Error("[MVP] parse error - [" + comp.InstanceID + "|" + ex.Message + "]");
                }
            }
        }
    }
}
