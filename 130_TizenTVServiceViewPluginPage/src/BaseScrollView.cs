/*
 * Holds the root layout it is given, plus a scroll view and a background layout. Both start null
 * and are set only by derived code. Show, Hide and UpdateLayout dereference them without a null
 * check, so they must be assigned before those calls. RequestChildOnScreen does nothing while the
 * scroll view is still null.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

using CoBACommon = Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class BaseScrollView
    {
        /// <summary>
        /// Selects what UpdateLayout refreshes: the scroll view, the background layout, or both.
        /// </summary>
        public enum Type
        {
            ScrollView,
            Bglayout,
            All,
        }
        protected Layout rootLayout = null;
        protected ScrollView scrollView = null;
        protected Layout bgLayout = null;

        public BaseScrollView(Layout rootLayout)
        {
            this.rootLayout = rootLayout;
        }

        /// <summary>
        /// Disposes only the scroll view; the ref call also clears the field. The background and
        /// root layouts are left as they are.
        /// </summary>
        public virtual void Destroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref scrollView);
        }

        public ScrollView GetScrollView()
        {
            return scrollView;
        }

        public Layout GetBGLayout()
        {
            return bgLayout;
        }

        public void Show()
        {
            scrollView.Show();
        }

        public void Hide()
        {
            scrollView.Hide();
        }

        public virtual void RequestChildOnScreen(Layout bg, bool withAnimation)
        {
            scrollView?.RequestChildOnScreen(bg, withAnimation);
        }
        
        public void UpdateLayout(Type type)
        {
            switch (type)
            {
                // For All, the background layout is refreshed before the scroll view.
                case Type.All:
                    bgLayout.UpdateLayout();
                    scrollView.UpdateLayout();
                    break;
                case Type.ScrollView:
                    scrollView.UpdateLayout();
                    break;
                case Type.Bglayout:
                    bgLayout.UpdateLayout();
                    break;
            }
        }
    }
}
