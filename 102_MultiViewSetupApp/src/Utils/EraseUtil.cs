using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.Utils
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    internal class EraseUtil
    {

    }
}
