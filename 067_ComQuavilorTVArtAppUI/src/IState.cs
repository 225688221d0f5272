namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// It is intended to use with App State Manager via MainControl.
    /// When you want to observe the State change like Terminate, Pause, Resume in all part of ArtApp,
    /// You have to make an instance of class implemented IState.
    /// </summary>
    internal interface IState
    {
        /// <summary>
        /// Return AppStateTypes.
        /// </summary>
        UI.AppStateTypes appStateTypes
        {
            // Read-only. Implementers report which state they represent, and the value cannot be
            // changed through this interface. AppStateTypes.None is -1, so None is not the default
            // zero value; a zero value reads as Hide.
            get;
        }

        /// <summary>
        /// On Resume refreshes the state and UI.
        /// </summary>
        /// <param name="mControl">Main control info.</param>
        /// <returns>Operation requested was successful or not.</returns>
        bool Resume(MainControl mControl);

        /// <summary>
        /// On Pause refreshes the state and UI.
        /// </summary>
        /// <param name="mControl">Main control info.</param>
        /// <returns>Operation requested was successful or not.</returns>
        bool Pause(MainControl mControl);
    }
}
