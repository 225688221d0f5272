namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// UtilityPlugInBase interface.
    /// </summary>
    public interface IUtilityPlugInBase
    {
        /// <summary>
        /// method to initalize the plugin.
        /// </summary>
        void Init();

        /// <summary>
        /// call external mothod of the plugin.
        /// </summary>
        /// <param name="moduleName">module name</param>
        /// <param name="param">module param</param>
        /// <returns>module result</returns>
        object CallAPI(string moduleName, params object[] param);
    }
}
