using static Tizen.TV.GarvoTix.DigitalButlerUtilAPI;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// <para>The SmartThings services can be performed by interacting with Digital Butler.</para>
    /// </summary>
    /// <remarks>
    /// restrictedUsage
    /// </remarks>
    public class DbFramework
    {
        /// <summary>
        /// <para>Initializes the Digital Butler framework.</para>
        /// <para>The app has privilege to use a Digital Butler to chain app or device.
        /// You must call the DbFramework.Initialize() API before using the SmartThings API.</para>
        /// </summary>
        /// <returns> true : successful, false : fail </returns>
        /// <feature>http://tizen.org/feature/smartthings</feature>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/smartthings</privilege>
        /// <since_tizen> 4 </since_tizen>
        public static bool Initialize()
        {
            // The shared singleton does the native call, so every caller hits the same framework
            // state.
            return DbFrameworkImpl.Instance.DbfInitialize();
        }

        /// <summary>
        /// <para>Finalizes the Digital Butler framework.</para>
        /// </summary>
        /// <returns> true : successful, false : fail </returns>
        /// <feature>http://tizen.org/feature/smartthings</feature>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/smartthings</privilege>
        /// <since_tizen> 4 </since_tizen>
        public static bool Finalize()
        {
            // Returns false for any native error code other than none.
            return DbFrameworkImpl.Instance.DbfFinalize();
        }
    }
}
