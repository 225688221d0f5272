using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// The home's view plug-ins: the classes the plug-in DLLs registered (by tile type, the UIJson
    /// "type" of an entity's element) and the calls the home makes on a tile's plug-in: create it
    /// in the tile's view, update it from new data, move the focus, select it, destroy it.
    /// </summary>
    public class ViewPluginManager : Singleton<ViewPluginManager>
    {
        private readonly ViewPluginVersionManager versionManager = new ViewPluginVersionManager();

        private ViewPluginManager()
        {
        }

        /// <summary>The registrations of every loaded plug-in DLL (the loader adds to it).</summary>
        public ViewPluginVersionManager VersionManager => versionManager;

        /// <summary>Whether a plug-in draws tiles of this type.</summary>
        public bool Verification(string tileType)
        {
            return !string.IsNullOrEmpty(tileType) && versionManager.Data(tileType) != null;
        }

        /// <summary>The tile type of an entity: its current element's UIJson "type"; null without one.</summary>
        public static string TileType(Entity entity)
        {
            string uiJson = entity?.CurrentElement?.UIJson;
            if (string.IsNullOrWhiteSpace(uiJson))
            {
                return null;
            }
            try
            {
                return JObject.Parse(uiJson).Value<string>("type");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Makes the plug-in of the entity's tile type, gives it a view of its own in parentView
        /// (none when parentView is null) and has it build its view. Null when no plug-in draws the
        /// type or the plug-in fails to build (its view is then removed again).
        /// </summary>
        public ViewPluginBase Create(ViewPluginBase parent, Entity entity, View parentView, int parentHeight = 0, bool portraitMode = false)
        {
            string type = TileType(entity);
            DelegateFork fork = versionManager.Data(type);
            if (fork == null)
            {
                FSLogger.ErrorC("No view plugin for %s1 (%s2)", s1: type, s2: entity?.ID);
                return null;
            }

            FluxView myView = null;
            ViewPluginBase viewPlugin = null;
            try
            {
                // A plug-in takes the instance part of the tile's id (210 compares it with "addbookmark", "device").
                viewPlugin = fork(parent, entity.InstanceID);
                if (viewPlugin == null)
                {
                    return null;
                }
                // A layout: a page that sizes its tile's layout (036's thumbnail banner table) lays out what the plug-in put in it.
                myView = new Layout { Name = viewPlugin.ClassID };
                parentView?.Add(myView);
                viewPlugin.ParentHeight = parentHeight;
                viewPlugin.PortraitMode = portraitMode;
                viewPlugin.Create(myView, entity);
                // A plug-in that gives its view no size of its own is drawn at the size of what it put there.
                if (myView.SizeWidth == 0 && myView.SizeHeight == 0)
                {
                    FitToContent(myView);
                }
                FSLogger.InfoC("Create %s1 for %s2", s1: viewPlugin.ClassID, s2: entity.ID);
                return viewPlugin;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                myView?.Unparent();
                myView?.Dispose();
                return null;
            }
        }

        static void FitToContent(View view)
        {
            float width = 0, height = 0;
            foreach (var child in view.Children)
            {
                width = Math.Max(width, child.PositionX + child.SizeWidth);
                height = Math.Max(height, child.PositionY + child.SizeHeight);
            }
            view.Size = new Tizen.NUI.Size(width, height, 0);
        }

        /// <summary>The entity of the plug-in (of the tile whose root plug-in is root) has new data.</summary>
        public void Update(ViewPluginBase root, ViewPluginBase viewPlugin, Entity entity, bool portraitMode = false)
        {
            if (viewPlugin == null)
            {
                return;
            }
            FSLogger.DebugC("Update %s1 (root %s2)", s1: viewPlugin.ID, s2: root?.ID);
            viewPlugin.PortraitMode = portraitMode;
            viewPlugin.Update(entity);
        }

        /// <summary>
        /// Moves the plug-in's focus: "default" takes the focus, "selected" loses it by a selection,
        /// any other state ("none") loses it. Nothing happens when the plug-in is in that state already.
        /// </summary>
        public void SetFocus(ViewPluginBase viewPlugin, string focusState, bool notifyEvent = true)
        {
            if (viewPlugin == null || viewPlugin.FocusState == focusState)
            {
                return;
            }
            viewPlugin.FocusState = focusState;
            switch (focusState)
            {
                case "default":
                    viewPlugin.OnFocused(notifyEvent);
                    break;
                case "selected":
                    viewPlugin.OnUnfocused(true, notifyEvent);
                    break;
                default:
                    viewPlugin.OnUnfocused(false, notifyEvent);
                    break;
            }
        }

        public void OnSelected(ViewPluginBase viewPlugin)
        {
            viewPlugin?.OnSelected();
        }

        /// <summary>The plug-in tears down; the view it was given leaves the tile and is released.</summary>
        public void Destroy(ViewPluginBase viewPlugin)
        {
            if (viewPlugin == null)
            {
                return;
            }
            View myView = viewPlugin.MyView;
            try
            {
                viewPlugin.Destroy();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            if (myView != null)
            {
                myView.Unparent();
                myView.Dispose();
            }
            FSLogger.InfoC("Destroy %s1", s1: viewPlugin.ID);
        }
    }
}
