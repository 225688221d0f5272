using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The quick-settings components whose files stand in this part (the setting package,
    /// com.quavilor.tv.coba.setting): the settings root s/setting, its layer and edit layer, the
    /// system settings entry and the layer's tiles. The part holds no factory of its own; the
    /// factory of the assembly it is built in (013's) adds them with its own.
    /// </summary>
    public static class SettingComponents
    {
        public static void Add(ComponentVersionManager cvm)
        {
            FSLogger.InfoC("Add Setting Components");
            cvm.Add(CompSetting.CLASS_ID, new ComponentAgent(CompSetting.Alloc));
            cvm.Add(CompSystemSetting.CLASS_ID, new ComponentAgent(CompSystemSetting.Alloc));
            cvm.Add(CompSettingLayer.CLASS_ID, new ComponentAgent(CompSettingLayer.Alloc));
            cvm.Add(CompSettingEditLayer.CLASS_ID, new ComponentAgent(CompSettingEditLayer.Alloc));
            cvm.Add(CompSettingPictureMode.CLASS_ID, new ComponentAgent(CompSettingPictureMode.Alloc));
            cvm.Add(CompSettingPictureSetup.CLASS_ID, new ComponentAgent(CompSettingPictureSetup.Alloc));
            cvm.Add(CompSettingPictureSize.CLASS_ID, new ComponentAgent(CompSettingPictureSize.Alloc));
            cvm.Add(CompSettingSoundMode.CLASS_ID, new ComponentAgent(CompSettingSoundMode.Alloc));
            cvm.Add(CompSettingSoundOutput.CLASS_ID, new ComponentAgent(CompSettingSoundOutput.Alloc));
            cvm.Add(CompSettingInputDevice.CLASS_ID, new ComponentAgent(CompSettingInputDevice.Alloc));
            cvm.Add(CompSettingMV.CLASS_ID, new ComponentAgent(CompSettingMV.Alloc));
            cvm.Add(CompSettingPip.CLASS_ID, new ComponentAgent(CompSettingPip.Alloc));
            cvm.Add(CompSettingMore.CLASS_ID, new ComponentAgent(CompSettingMore.Alloc));
            cvm.Add(CompSettingStoreDemo.CLASS_ID, new ComponentAgent(CompSettingStoreDemo.Alloc));
        }
    }
}
