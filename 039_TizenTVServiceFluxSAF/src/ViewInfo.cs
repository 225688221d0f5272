/*
 * Pairs a current-view object and a navigate-view object, both created with each instance.
 */
using Tizen.TV.FLUX;
using Tizen.NUI;


namespace Tizen.TV.Service.Flux.SAF
{
	public class ViewInfo
	{
		public CurrentViewInfo currentViewInfo = new CurrentViewInfo();
		public NavigateViewInfo navigateViewInfo = new NavigateViewInfo();
	}
}
