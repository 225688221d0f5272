namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// CoBA 1 app version: All apps will be launched by CoBA 1 API.
    /// CoBA 2 app version: All apps after 2020 model, apps will be up to version and apps launched by CoBA 2 API.
    /// With late binding, CoBA will work based on CoBA version and apps version.
    /// </summary>
    internal static class CoBAVersionManager
    {
        /// <summary>
        /// Selects which launch API generation the service uses, as described in the summary above.
        /// </summary>
        public enum Version
        {
            CoBA_1,
            CoBA_2
        }

        /// <summary>
        /// Starts at CoBA_1 on every process start and only changes when something assigns
        /// CoBAVersion; the value is not persisted.
        /// </summary>
        private static Version version = Version.CoBA_1;

        public static Version CoBAVersion
        {
            get { return version; }
            set { version = value; }
        }
    }
}
