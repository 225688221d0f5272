/*
 * Switches the app between one ShowState and one HideState instance, both created up front and
 * reused. Setting CurrentAppState pauses the current state, swaps it and resumes the new one. The
 * object starts in hideState without calling Resume.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    class StateControl
    {
        private IState currentAppState;
        private ShowState showState = new ShowState();
        private HideState hideState = new HideState();
        private MainControl mControl;

        /// <summary>
        /// Write-only; the current state cannot be read back through this property.
        /// </summary>
        public AppStateTypes CurrentAppState { set => SetCurrentAppState(value); }

        public StateControl(MainControl mControl)
        {

            ArtLog.E(" StateControl");
            this.mControl = mControl;
            currentAppState = hideState;
        }

        private void SetCurrentAppState(AppStateTypes value)
        {
            ArtLog.E($" last app state : {currentAppState}, current app state :{value}");
            IState changedState = ChangeTypeToState(value);
            // Values other than Hide or Show map to null and are ignored. Setting the same state
            // again still pauses and resumes it, and the bool results are discarded.
            if (changedState != null)
            {
                currentAppState.Pause(this.mControl);
                currentAppState = changedState;
                currentAppState.Resume(this.mControl);
            }
        }

        private IState ChangeTypeToState(AppStateTypes value)
        {
            IState target = null;
            switch (value)
            {
                case AppStateTypes.Hide:
                    target = hideState;
                    break;
                case AppStateTypes.Show:
                    target = showState;
                    break;
            }

            return target;
        }
    }
}
