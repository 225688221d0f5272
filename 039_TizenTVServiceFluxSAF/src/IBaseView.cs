/*
 * Defines the view kinds and the lifecycle contract that views implement: render, show, hide,
 * destroy, resume and pause, each taking an optional ViewInfo.
 */
using Tizen.NUI;

namespace Tizen.TV.Service.Flux.SAF
{
	public enum ViewType
	{
		DEFAULT = 0,
		SUBVIEW,
		POPUPVIEW,

		/// <summary>
		/// MAX follows the three distinct kinds, so its value is 3.
		/// </summary>
		MAX,

		// Other names the apps give these kinds (099).
		ViewType_View = DEFAULT,
		VIEW_TYPE_CONTENT = DEFAULT,
		PopupView = POPUPVIEW,
		ePopUp = POPUPVIEW,
		FULL_POPUP = POPUPVIEW,
		OVERLAY = POPUPVIEW,
	}

	public interface IBaseView 
	{
		void RenderView(ViewInfo viewInfo = null);
		void ShowView(ViewInfo viewInfo = null);
		void HideView(ViewInfo viewInfo = null);
		void DestroyView(ViewInfo viewInfo = null);
		void ResumeView(ViewInfo viewInfo = null);
		void PauseView(ViewInfo viewInfo = null);
	}


}
