using Interop;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// The DbFramework class.
    /// </summary>
    public class DbFramework
    {
        /// <summary>
        ///	initialize dbf internal logic
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>internally register parsing logic of digital-butler-framework</remarks>
        public static bool Initialize()
        {
            // Goes through the lazily created singleton. Every call reaches the native initialize
            // again, and nothing here stops it from being called twice.
            return DbFrameworkImpl.Instance.DbfInitialize();
        }

        /// <summary>
        ///	finalize dbf internal logic
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>unrigister some resource from digital-butler-framework</remarks>
        public static bool Finalize() 
        {
            // This is a static method that happens to be named Finalize. It returns true only when
            // the native call reports DBF_ERROR_NONE.
            return DbFrameworkImpl.Instance.DbfFinalize();
        }
    }
}
