/*
 * Builds one shared contextual menu view when the singleton is constructed and hands it out
 * through a static property.
 */
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.MVLayout
{
    class MVScreenViewFactory 
        : Singleton<MVScreenViewFactory>
    {
        private MVScreenContextualMenuView contextualMenuView;

        private MVScreenViewFactory() : base()
        {
            FSLogger.Error("Create");
            this.contextualMenuView = new MVScreenContextualMenuView();
        }

        public static MVScreenContextualMenuView ContexutalMenuView
        {
            get
            {
                // Every caller gets the same view from the one instance.
                return GetInstance().contextualMenuView;
            }
        }
    }
}
