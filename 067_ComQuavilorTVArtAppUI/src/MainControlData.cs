namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// 'MainControl' class required data
    /// </summary>
    internal class MainControlData
    {
        /// <summary>
        /// Shared return policy; Exit reads IsLaunchedByCSFS from it to choose between lowering the
        /// window and other returns.
        /// </summary>
        public static MainControl.ReturnPolicyData ReturnData = new MainControl.ReturnPolicyData();
        public static bool IsNeededToastShow = true;
    }
}
