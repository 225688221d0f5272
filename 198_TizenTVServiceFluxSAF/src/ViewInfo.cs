/*
 * Pairs a CurrentViewInfo and a NavigateViewInfo, both created empty so callers can fill in fields
 * without null checks.
 */
using Tizen.TV.FLUX;
namespace Tizen.TV.Service.Flux.SAF
{
    public class ViewInfo
    {

        public CurrentViewInfo currentViewInfo;
        public NavigateViewInfo navigateViewInfo;
        public ViewInfo()
        {
            this.currentViewInfo = new CurrentViewInfo();
            this.navigateViewInfo = new NavigateViewInfo();
        }
    }
}
