using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.GameBar;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace MSView.Controls.MoveToSoS.GameBar
{
    /// <summary>
    /// The picture's game mode as multi view sees it: whether it is on (the avoc game mode), and
    /// where the game bar shows its popup layout (top or bottom), which picks the ultrawide
    /// layout the game screen goes to.
    /// </summary>
    internal class MVGameModeControl : Singleton<MVGameModeControl>
    {
        private bool initialized = false;

        private MVGameModeControl()
        {
        }

        public void Initialzie()
        {
            initialized = true;
            FSLogger.Info("MVGameModeControl initialized, game mode " + (IsGameModeOn() ? "on" : "off"));
        }

        public void Terminate()
        {
            initialized = false;
        }

        /// <summary>True when the current picture's game mode is on.</summary>
        public bool IsGameModeOn()
        {
            if (Avocd.AvocGetGameMode(AvocSaveTypee.saveTypeCurrent, out AvocGameModee mode) != 0)
            {
                FSLogger.Error("Fail to get game mode");
                return false;
            }
            return mode == AvocGameModee.AVOCEX_GAME_ON;
        }

        /// <summary>The game bar's popup layout position; false when it shows none.</summary>
        public bool GetScreenPosition(out ScreenPositionType position)
        {
            return GameBarAPI.Instance().GetScreenPosition(out position) == 0;
        }
    }
}
