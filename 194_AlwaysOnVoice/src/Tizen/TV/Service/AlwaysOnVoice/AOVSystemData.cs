namespace Tizen.TV.Service.AlwaysOnVoice
{
    /// <summary>
    /// Static wrappers over the native AOV system-data calls; each logs the native result at Info
    /// level before returning it unchanged, so no validation or exception handling happens here.
    /// </summary>
    public class AOVSystemData
    {
        private const string Tag = "libaov-cs";
        
        /// <summary>
        /// Sets AOV mode for an application with the specified application ID and AOV mode flag.
        /// </summary>
        /// <param name="appId">The application Id</param>
        /// <param name="aovMode">The flag (true/false) to activate/deactivate AOV for the app.</param>
        /// <returns>Result</returns>
        public static bool SetAOVMode(string appId, bool aovMode)
        {
            // appId is passed straight to native code as a string; a null or empty id is not
            // checked before the call.
            bool ret = Interop.AOVSystemDataApi.SetAOVMode(appId, aovMode);
            Log.Info(Tag, "SetAOVMode : " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Gets the AOV mode.
        /// </summary>
        /// <returns>The AOV mode.</returns>
        public static int GetAOVMode()
        {
            // The returned int is not mapped to any enum here, so callers must interpret the raw
            // mode value themselves.
            int ret = Interop.AOVSystemDataApi.GetAOVMode();
            Log.Info(Tag, "GetAOVMode : " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Checks if the AOV mode is activated
        /// </summary>
        /// <returns>Returns <code>True</code> if is activated, <code>False</code> otherwise.</returns>
        public static bool IsAOVActivated()
        {
            // Activation state is read from native code on every call; nothing is cached, so two
            // calls may disagree.
            bool ret = Interop.AOVSystemDataApi.IsAOVActivated();
            Log.Info(Tag, "IsAOVActivated : " + ret.ToString());
            return ret;
        }
        
        /// <summary>
        /// Checks if the service is triggered to change channel
        /// </summary>
        /// <returns>Returns <code>True</code> if is on going to change channel, <code>False</code> otherwise.</returns>
        public static bool IsOnGoingToChangeChannel()
        {
            bool ret = Interop.AOVSystemDataApi.IsOnGoingToChangeChannel();
            Log.Info(Tag, "IsOnGoingToChangeChannel : " + ret.ToString());
            return ret;
        }
    }
}
