namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// LogTag class
    /// </summary>
	public static class LogTag
    {
        /// <summary>
        /// LogTag string
        /// </summary>
        public const  string Tag = "PISA_DOT_NET_IPC";
    }
}
