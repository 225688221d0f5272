/*
 * Registers and unregisters the settings panel's voice commands when focus voice commands are
 * switched on or off. SetCompVoiceCommand walks the visible children of the setting layer child
 * and, against each child, registers a focus command plus any menu-select commands that child
 * reports. InitializeVoiceCommand fills voiceCommandList once. SetToastVoiceCommand then registers
 * or unregisters every entry of that list as a toast command against one shared target id, passing
 * each entry's flag along.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Component implementation for CompSetting
    /// </summary>
    public partial class CompSetting
    {
        /// <summary>
        /// Set all component voice command : once focused or unfocused
        /// </summary>
        private void SetCompVoiceCommand(bool flagRegister)
        {
            // Get SettingLayer Component
            Component settingLayer = base.Child(CompSettingLayer.CLASS_ID);
            // Without the setting layer there are no children to attach commands to, so the method
            // does nothing on either pass.
            if (settingLayer == null)
            {
                FSLogger.ErrorC("settingLayer is null");
                return;
            }

            // Get all childs of SettingLayer Component
            var childList = settingLayer.ChildAll();
            if (childList == null)
            {
                FSLogger.ErrorC("settingLayer child is null");
                return;
            }

            // Iterate childs
            foreach (Component comp in childList)
            {
                // Hidden children are skipped on both the register and the unregister pass.
                if (!comp.Visible)
                {
                    continue;
                }

                // The null-conditional calls leave focusCommandId and menuList null when the child
                // is not a CompSettingAcceleratorBase, and the menu loops below are then skipped.
                // flagRegister is also handed to VoiceMenuCommandSid, so the accelerator knows
                // which pass is asking for the list.
                var settingAccelerator = comp as CompSettingAcceleratorBase;
                string focusCommandId = settingAccelerator?.VoiceSelectCommandSid();
                List<string> menuList = settingAccelerator?.VoiceMenuCommandSid(flagRegister);
                // Both branches pass the same ids, action, target and flag. An unregister pass
                // therefore mirrors the earlier register pass for children that are still visible.
                if (flagRegister)
                {
                    VoiceManager.GetInstance().RegisterVoiceCommand(focusCommandId, VCAction.FOCUS, comp, false);
                    if (menuList != null)
                    {
                        foreach (string menu in menuList)
                        {
                            VoiceManager.GetInstance().RegisterVoiceCommand(menu, VCAction.TARGET_MENU_SELECT, comp, false);
                        }
                    }
                }
                else
                {
                    VoiceManager.GetInstance().UnregisterVoiceCommand(focusCommandId, VCAction.FOCUS, comp, false);
                    if (menuList != null)
                    {
                        foreach (string menu in menuList)
                        {
                            VoiceManager.GetInstance().UnregisterVoiceCommand(menu, VCAction.TARGET_MENU_SELECT, comp, false);
                        }
                    }
                }
            }
        }

        private void InitializeVoiceCommand()
        {
            // Each toast voice id maps to the flag later passed as the last argument of
            // Register/UnregisterVoiceCommand, and only the custom notice entry carries true.
            // Dictionary.Add throws on a key that is already present, so this must run once per
            // instance; SetEventHandlers calls it from Run.
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_PICTURE_MODE), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_SOUND_MODE), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_SUBTITLE), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_AUDIO_OUTPUT), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_BLUETOOTH), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_GAME_MODE), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_VISION_INTELLIGENCE), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_POWER_SAVING), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_MRU), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_BOTTONAVIGATION), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_ACR), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_ALLSETTING), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SELECT_CUSTOM_NOTICE), true);
        }

        /// <summary>
        /// Set all component voice command : once focused or unfocused
        /// </summary>
        private void SetToastVoiceCommand(bool flagRegister)
        {
            // Every entry shares this single target id. The key is the command and the value is
            // passed through unchanged, so unregistering uses the same flag that registering did.
            string targetId = ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_TOAST_TARGET);
            foreach (KeyValuePair<string, bool> target in voiceCommandList)
            {
                if (flagRegister)
                {
                    VoiceManager.GetInstance().RegisterVoiceCommand(target.Key, VCAction.TOAST, targetId, target.Value);
                }
                else
                {
                    VoiceManager.GetInstance().UnregisterVoiceCommand(target.Key, VCAction.TOAST, targetId, target.Value);
                    }
            }
        }
    }
}
