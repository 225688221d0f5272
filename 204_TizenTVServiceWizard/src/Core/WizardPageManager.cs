using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Holds the product pages of every activity by page name and hands each page step of the
    /// wizard (check, skip, prepare, show, hide, page change) to the page.
    /// </summary>
    internal sealed class WizardPageManager : Singleton<WizardPageManager>
    {
        private readonly Dictionary<string, IWizardProdPage> pageList = new Dictionary<string, IWizardProdPage>();

        /// <summary>
        /// Adds the pages (a page name given again replaces the earlier page) and creates them.
        /// </summary>
        public void Register(Dictionary<string, IWizardProdPage> pages)
        {
            if (pages == null)
            {
                return;
            }

            foreach (KeyValuePair<string, IWizardProdPage> page in pages)
            {
                FSLogger.Info("register page : " + page.Key);
                pageList[page.Key] = page.Value;
                page.Value.OnCreate();
            }
        }

        public Dictionary<string, IWizardProdPage> GetPageList()
        {
            return pageList;
        }

        /// <summary>
        /// A page that no activity registered is not active.
        /// </summary>
        public bool Activity(string pageName)
        {
            IWizardProdPage page;
            if (!pageList.TryGetValue(pageName, out page))
            {
                FSLogger.Error("no page : " + pageName);
                return false;
            }
            return page.WhetherActivity();
        }

        /// <summary>
        /// A page that no activity registered is skipped.
        /// </summary>
        public bool Skip(string pageName)
        {
            IWizardProdPage page;
            if (!pageList.TryGetValue(pageName, out page))
            {
                return true;
            }
            return page.WhetherSkip();
        }

        public void Prepare(string pageName, PageMovingDirections direction)
        {
            Find(pageName)?.OnPrepare(direction);
        }

        public void Show(string pageName, PageMovingDirections direction)
        {
            Find(pageName)?.OnShow(direction);
        }

        public void Hide(string pageName, PageMovingDirections direction)
        {
            Find(pageName)?.OnHide(direction);
        }

        public Layout GetPageLayout(string pageName)
        {
            return Find(pageName)?.PageLayout;
        }

        /// <summary>
        /// Every page learns the new current and previous page names.
        /// </summary>
        public void PageChangedAll(string currentPageName, string prevPageName)
        {
            foreach (IWizardProdPage page in new List<IWizardProdPage>(pageList.Values))
            {
                page.OnPageChanged(currentPageName, prevPageName);
            }
        }

        private IWizardProdPage Find(string pageName)
        {
            IWizardProdPage page = null;
            if (pageName != null)
            {
                pageList.TryGetValue(pageName, out page);
            }
            return page;
        }
    }
}
