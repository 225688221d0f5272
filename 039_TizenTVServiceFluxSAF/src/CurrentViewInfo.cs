/*
 * Property holders that describe a navigation request. NavigateViewInfo tells RouterController how
 * to treat the target view, and CurrentViewInfo carries the focus widget and parameter of the view
 * being navigated. RouterController reads both through a ViewInfo. IsReplaceHistory makes it
 * destroy and pop the current entry before pushing, IsDestroyView makes Back destroy the view and
 * drop it from the instance cache, ViewType chooses pause/resume over hide/show, and ViewID
 * extends the cache key.
 */
using System;
using Tizen.TV.FLUX;
using System.Collections.Generic;
using List = System.Collections.Generic.List<System.Object>;

namespace Tizen.TV.Service.Flux.SAF
{
    public class CurrentViewInfo
    {
        public string focusWidgetID;
        private FluxView focusWidget;

        private object parameter;

        public CurrentViewInfo()
        {
            focusWidget = null;
            parameter = null;
        }

        /// <summary>
        /// On Back, a non-null FocusWidget receives focus after the target view is shown.
        /// </summary>
        public FluxView FocusWidget
        {
            get { return focusWidget;}
            set { focusWidget = value;}
        }

        public object Parameter
        {
            get { return parameter; }
            set { parameter = value;}
        }
    }

    public class NavigateViewInfo
    {
        private bool isReplaceHistory;
        private Tizen.TV.FLUX.Component.Layout parentView;
        private bool isDestroyView;
        private ViewType viewType;
        private object parameter;
        private string viewID;
        private FluxView focusWidget;

        public NavigateViewInfo()
        {
            // With false, Navigate reuses a cached instance under the same key instead of creating
            // and rendering a new one.
            isReplaceHistory = false;
            // DEFAULT makes Navigate hide the source view; SUBVIEW or POPUPVIEW only pauses it.
            viewType = ViewType.DEFAULT;
            isDestroyView = false;
            parentView = null;
            parameter = null;
            // An empty ViewID leaves the cache key as the bare view name; ViewID "2" for view
            // "Detail" gives "Detail_2".
            viewID = "";
            focusWidget = null;
        }

        public bool IsReplaceHistory
        {
            get { return isReplaceHistory; }
            set { isReplaceHistory = value; }
        }

        public Tizen.TV.FLUX.Component.Layout ParentView
        {
            get { return parentView; }
            set { parentView = value; }
        }

        public bool IsDestroyView
        {
            get { return isDestroyView; }
            set { isDestroyView = value; }
        }

        public ViewType ViewType
        {
            get { return viewType; }
            set { viewType = value; }
        }

        public object Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        public string ViewID
        {
            get { return viewID; }
            set { viewID = value; }
        }

        public FluxView FocusWidget
        {
            get { return focusWidget; }
            set { focusWidget = value; }
        }
    }
}
