namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Newtonsoft.Json;
    using Tizen.Tv.App.CoBA.Components.Hotel;

    /// <summary>
    /// Resources of the PIP tile (CompSettingPip): its texts, read through ResourceSettingHelper
    /// (the setting's text library, 183), and its preview JSON for Off and On.
    /// </summary>
    public sealed class ResourcePip
    {
        public enum UIType
        {
            Off,
            On,
        }

        public enum TextType
        {
            MenuTitle,
            DisableTitle,
            DisableContent,
            DisableToast,
        }

        /// <summary>An unknown type gives an empty string.</summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.MenuTitle:
                    return ResourceSettingHelper.Text("TV_SID_PIP_SETUP");
                case TextType.DisableTitle:
                    return ResourceSettingHelper.Text("COM_SID_PIP");
                case TextType.DisableContent:
                    return ResourceSettingHelper.Text("TV_SID_PIP_IS_NOT_AVAILABLE");
                case TextType.DisableToast:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                default:
                    return "";
            }
        }

        /// <summary>The PIP tile's preview: title PIP, subtitle Off or On, dimmed when flagDim.</summary>
        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview res = new ResourcePreview();
            res.title = ResourceSettingHelper.Text("COM_SID_PIP");
            res.extension.dim = flagDim;
            if (type == UIType.On)
            {
                res.subtitle = ResourceSettingHelper.Text("SID_ON_KR_VOICE");
                res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/pip_on.json");
                res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/pip_on.json");
            }
            else
            {
                res.subtitle = ResourceSettingHelper.Text("SID_OFF_KR_VOICE");
                res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/pip_off.json");
                res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/pip_off.json");
            }
            return JsonConvert.SerializeObject(res);
        }
    }
}
