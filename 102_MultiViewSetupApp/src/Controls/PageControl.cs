/*
 * Keeps a single controller that owns the app-source and layout selection pages, switches between
 * them and tears them down. Both pages are created once on the window's default layer; each switch
 * hides whichever page is current, reinitializes the target, shows it and records it as current,
 * and Terminate shuts every page down.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using MultiViewSetupApp.UI.AppSourceSelectPage;
using MultiViewSetupApp.UI.LayoutSelectPage;

namespace MultiViewSetupApp.Controls
{
    public class PageControl : Singleton<PageControl>
    {
        private PageBase currentPage = null;
        private AppSourceSelectPage appSourceSelectPage = null;
        private LayoutSelectPage layoutSelectPage = null;
        private List<PageBase> pageList = null;

        private PageControl()
        {
            Initialize();
        }

        /// <summary>
        /// Calling this again replaces both pages and the list with new instances; menu items stay
        /// disabled until Terminate re-enables them.
        /// </summary>
        public void Initialize()
        {
            pageList = new List<PageBase>();
            appSourceSelectPage = new AppSourceSelectPage(Window.Instance.GetDefaultLayer());
            layoutSelectPage = new LayoutSelectPage(Window.Instance.GetDefaultLayer());
            pageList.Add(appSourceSelectPage);
            pageList.Add(layoutSelectPage);
            MenuItemHandler.DisableMenuItems();
        }

        public void GoAppSourceSelectPage()
        {
            FSLogger.Error("GoAppSourceSelectPage from " + this.currentPage?.name);
            this.currentPage?.OnHide();
            // If the current page is already this one, it is hidden and then reinitialized and
            // shown again.
            appSourceSelectPage.OnInitialize();
            appSourceSelectPage.OnShow(false);
            this.currentPage = appSourceSelectPage;
        }

        public void GoLayoutSelectPage()
        {
            FSLogger.Error("GoLayoutSelectPage from " + this.currentPage?.name);
            this.currentPage?.OnHide();
            layoutSelectPage.OnInitialize();
            layoutSelectPage.OnShow(false);
            this.currentPage = layoutSelectPage;
        }

        public void Terminate()
        {
            FSLogger.Error("Destroy " + this.currentPage?.name);
            MenuItemHandler.EnableMenuItems();
            this.currentPage?.OnHide();
            this.currentPage?.OnTerminate();

            // The current page was already terminated above, so it is skipped here to avoid
            // terminating it twice; currentPage itself is left set.
            foreach (PageBase page in pageList)
            {
                if (page != this.currentPage)
                {
                    FSLogger.Error("Destroy " + page.name);
                    page.OnTerminate();
                }
            }
        }

        public PageBase GetCurrentPage()
        {
            return currentPage;
        }
    }
}
