/*
 * Menu item that opens game mode settings from the accelerator; Update refreshes its title from
 * ResourceGameMode.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class GameModeSettingMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public GameModeSettingMenuItem(Element parent, bool enable)
        {
            this.parent = parent;

            ID = "GameModeSetting";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourceGameMode.Text(ResourceGameMode.TextType.Menu_GameModeSetting);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_QUICKSETTINGS_GO_TO_GAMEMODE_SETTINGS";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // The KPI menu select is sent before the disable check, so it is recorded even when
            // only a message is shown.
            KPIManager.SendMenuSelect(this, this.parent);

            if (GameModeCommon.ShowDisableInfomation())
            {
                return;
            }

            // The launch target is the first enabled flag in the order game mode setting, auto
            // game mode, game mode. The last is used when neither of the first two is enabled. For
            // example, with setting disabled and auto enabled, the auto page opens.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_SETTING, out bool gameModeSettingEnable) && gameModeSettingEnable)
            {
                CompSettingCommon.LaunchSettingApp(CompSettingEnableChecker.GAME_MODE_SETTING, CompSettingCommon.RelocateType.None, false);
            }
            else if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_AUTO, out bool gameModeAutoEnable) && gameModeAutoEnable)
            {
                CompSettingCommon.LaunchSettingApp(CompSettingEnableChecker.GAME_MODE_AUTO, CompSettingCommon.RelocateType.None, false);
            }
            else
            {
                CompSettingCommon.LaunchSettingApp(CompSettingEnableChecker.GAME_MODE, CompSettingCommon.RelocateType.None, false);
            }            
        }
    }
}
