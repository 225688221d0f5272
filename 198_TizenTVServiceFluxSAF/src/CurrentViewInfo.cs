/*
 * Carries view-navigation state as plain data. CurrentViewInfo holds the focused widget and a
 * cached parameter for the view now shown. NavigateViewInfo describes a move to another view: its
 * target ID, view type, parent layout, focus widget, parameter, and the replace-history and
 * destroy-view flags. Neither class has logic beyond its constructor defaults; ViewInfo bundles
 * one instance of each, and RouterBase.Navigate reads the focus widget through it for logging.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// CurrentViewInfo
    /// </summary>
    public class CurrentViewInfo
    {
        //该字段废弃不用，用FocusWidget
        public string focusWidgetID;

        /// <summary>
        /// Clears only the backing fields of FocusWidget and Parameter; focusWidgetID keeps its
        /// default of null.
        /// </summary>
        public CurrentViewInfo()
        {
            focusWidget = null;

            parameter = null;
        }

        /// <summary>
        /// The instance of Focused Widget
        /// </summary>
        private FluxView focusWidget;
        /// <summary>
        /// The getter and setter pass the value straight through with no checks, so null or any
        /// FluxView is stored as given.
        /// </summary>
        public FluxView FocusWidget
        {
            get
            {
                return focusWidget;
            }
            set
            {
                focusWidget = value;
            }
        }

        /// <summary>
        /// Current view cached data
        /// </summary>
        object parameter;
        /// <summary>
        /// Typed as object, so callers must cast the cached data back to whatever type they stored.
        /// </summary>
        public object Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }
    }

    /// <summary>
    /// NavigateViewInfo
    /// </summary>
    public class NavigateViewInfo
    {
        private Boolean isReplaceHistory;
        private Layout parentView;
        private Boolean isDestroyView;
        ViewType viewType;

        object parameter;
        string viewID;
        FluxView focusWidget;



        /// <summary>
        /// Constructor
        /// </summary>
        public NavigateViewInfo()
        {
            // The defaults describe a plain navigation: history is not replaced, the old view is
            // not destroyed, the type is DEFAULT, and no parent, parameter or focus widget is set.
            isReplaceHistory = false;
            viewType = ViewType.DEFAULT;
            isDestroyView = false;
            parentView = null;
            parameter = null;
            // The target ID starts as an empty string rather than null.
            viewID = "";
            focusWidget = null;
        }

        /// <summary>
        /// IsReplaceHistory
        /// </summary>
        public Boolean IsReplaceHistory
        {
            get
            {
                return isReplaceHistory;
            }
            set
            {
                isReplaceHistory = value;
            }
        }

        /// <summary>
        /// Parent view of the view
        /// </summary>
        public Layout ParentView
        {
            get
            {
                return parentView;
            }
            set
            {
                parentView = value;
            }
        }
        /// <summary>
        /// IsDestroyView
        /// </summary>
        public Boolean IsDestroyView
        {
            get
            {
                return isDestroyView;
            }
            set
            {
                isDestroyView = value;
            }
        }

        /// <summary>
        /// ViewType
        /// </summary>
        public ViewType ViewType
        {
            get
            {
                return viewType;
            }
            set
            {
                viewType = value;
            }
        }

        /// <summary>
        /// Parameter
        /// </summary>
        public object Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }

        /// <summary>
        /// change target view ID 要飞的View ID
        /// </summary>
        public string ViewID
        {
            get
            {
                return viewID;
            }
            set
            {
                viewID = value;
            }
        }

        /// <summary>
        /// focus Widget
        /// </summary>
        public FluxView FocusWidget
        {
            get
            {
                return focusWidget;
            }
            set
            {
                focusWidget = value;
            }
        }


    }
}
