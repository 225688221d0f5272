/*
 * Holds one input source's type, icon path, display name and device type, together with the
 * component that displays them. setItem stores the new values and pushes the icon and name to that
 * component. Because this is a struct, copies share the same baseLayout reference but keep
 * separate field values.
 */
using Com.Quavilor.TV.Wizard.Hotplug.Text;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.Constants;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIFW;
using XamlResourceUtility = Tizen.TV.UIFW.UIConfig.XamlResourceUtility;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.UIFW.UIConfig.ResourceUtility;
using Tizen.TV.Broadcast.Manager;

namespace Tizen.TV.Prism.Source
{
	public struct SourceLayout
	{
		public Component_L_FlexV_66676ED0 baseLayout;

		public int nSourceType;

		public string iconPath;

		public string sourceName;

		public int nDeviceType;

		/// <summary>
		/// Defaults: a new Relative layout, the HDMI icon, the name "Unknown" and device type -1.
		/// </summary>
		public SourceLayout(int _nSourceType)
		{
			baseLayout = new Component_L_FlexV_66676ED0(LayoutTypes.Relative);
			nSourceType = _nSourceType;
			iconPath = GetCommonResourcePath("i_icon_device_m_hdmi");
			sourceName = "Unknown";
			nDeviceType = -1;
		}

		public void showLoading()
		{
			FSLogger.Info("Source Layout Show Loading");
			baseLayout?.ShowLoading();
		}

		/// <summary>
		/// The iconPath parameter shadows the field, hence `this.iconPath` for the assignment.
		/// </summary>
		public void setItem(in int srcType, in string iconPath, in string name, in int devType)
		{
			FSLogger.Info("IconPath : " + iconPath + ", sourceName : " + name);
			nSourceType = srcType;
			this.iconPath = iconPath;
			sourceName = name;
			nDeviceType = devType;
			FSLogger.Info($"IconPath : {this.iconPath}, sourceName : {sourceName}, nDeviceType: {nDeviceType}");

			// For a default(SourceLayout), baseLayout is null, so these display updates are
			// skipped while the fields still change.
			baseLayout?.SetDeviceIconPath(iconPath);
			baseLayout?.SetSourceName(name);

		}
	}
}
