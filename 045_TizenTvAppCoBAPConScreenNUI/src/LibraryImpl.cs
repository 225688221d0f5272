/*
 * Supplies the library's timers, giving each GetTimer call a new CSTimerImpl for the requested
 * milliseconds.
 */
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.Tv.App.CoBA.PConScreen.Library;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class LibraryImpl : LibraryBase
    {
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimerImpl(ms);
        }
    }
}
