using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The home's page plug-ins: the page classes the page DLLs registered (by page type, the page
    /// tile's element type) and the calls that make a page of a page tile and take it down.
    /// </summary>
    public class ViewPluginPageManager : Singleton<ViewPluginPageManager>
    {
        private readonly ViewPluginPageVersionManager versionManager = new ViewPluginPageVersionManager();

        private ViewPluginPageManager()
        {
        }

        public ViewPluginPageVersionManager VersionManager => versionManager;

        public bool Verification(string pageType)
        {
            return versionManager.Data(pageType) != null;
        }

        /// <summary>
        /// Makes the page of the tile's type in a view of its own in parentView and has it build
        /// its model and view. Null when no page class draws the type or the page fails to build.
        /// </summary>
        public ViewPluginPageBase Create(View parentView, Tile tile)
        {
            string type = tile?.CurrentElement?.Type;
            DelegateFork fork = versionManager.Data(type);
            if (fork == null)
            {
                FSLogger.ErrorC("No page plugin for %s1 (%s2)", s1: type, s2: tile?.ID);
                return null;
            }
            FluxView myView = null;
            try
            {
                ViewPluginPageBase page = fork(tile.InstanceID ?? tile.ID);
                if (page == null)
                {
                    return null;
                }
                // The page builds its views in a FLUX layout as large as the area it is given (its
                // views read the layout's size when they are made).
                var layout = new Tizen.TV.FLUX.Component.Layout { Name = page.ClassID };
                layout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                layout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                if (parentView != null)
                {
                    layout.Size = new Tizen.NUI.Size(parentView.SizeWidth, parentView.SizeHeight, 0);
                }
                myView = layout;
                parentView?.Add(myView);
                page.Create(myView, tile);
                FSLogger.InfoC("Create page %s1 for %s2", s1: page.ClassID, s2: tile.ID);
                return page;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                myView?.Unparent();
                myView?.Dispose();
                return null;
            }
        }

        public void Destroy(ViewPluginPageBase page)
        {
            if (page == null)
            {
                return;
            }
            FluxView myView = page.MyView;
            try
            {
                page.Destroy();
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
        }
    }
}
