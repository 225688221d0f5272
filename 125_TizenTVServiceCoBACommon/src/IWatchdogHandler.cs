/*
 * Handler interface with a single OnDeadlock callback and no parameters.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    ///!< IWatchdogHandler Interface
    public interface IWatchdogHandler {
        void OnDeadlock();
    }
}
