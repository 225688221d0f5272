/*
 * Setting accelerator element for game mode that holds one GameModeSettingMenuItem and builds its
 * UI JSON from ResourceGameMode. The dim flag is the inverse of the enable state passed at
 * construction or through UpdateEnable. Update rebuilds UIJson from that flag before the base
 * update, so an enable change appears only after the next Update.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class GameModeElement : SettingAcceleratorElementBase
    {
        private ResourceGameMode.UIType uiType;
        private bool flagDim = false;

        public GameModeElement(Component parent, ResourceGameMode.UIType type, bool enable) : base(parent)
        {
            this.Menu = new List<MenuItem>();

            this.Menu.Add(new GameModeSettingMenuItem(this, enable));

            this.uiType = type;

            this.flagDim = !enable;
        }

        public override void Update()
        {
            this.UIJson = UIData();

            base.Update();
        }
        public override void UpdateEnable(bool enable)
        {
            // The enable state is passed to the menu items before the dim flag is updated to match
            // it.
            this.UpdateMenu(enable);

            this.flagDim = !enable;
        }

        /// <summary>
        /// Only the GameMode_Game_Settings UI type queries game boost; every other type passes
        /// false.
        /// </summary>
        private string UIData()
        {
            switch (this.uiType)
            {
                case ResourceGameMode.UIType.GameMode_Game_Settings:
                    return ResourceGameMode.Data(this.uiType, this.flagDim, FlagGameModeBoost());

                default:
                    return ResourceGameMode.Data(this.uiType, this.flagDim, false);
            }
        }

        /// <summary>
        /// Gives true only when AvocGetGameBoost succeeds and reports on. A failed call or an
        /// exception is logged, and both give false.
        /// </summary>
        private bool FlagGameModeBoost()
        {
            using (new CheckDeadlock("FlagGameModeBoost"))
            {
                try
                {
                    Tizen.TV.System.Avoc.LibavocEnum.AvocSettingOnOffe gameBoost;
                    if (Tizen.TV.System.Avoc.Avocd.AvocGetGameBoost(out gameBoost) == Tizen.TV.System.Avoc.LibavocEnum.AvocErrore.AVOC_ERROR_OK)
                    {
                        FSLogger.Debug("AvocGetGameBoost: %s", gameBoost);

                        if (gameBoost == Tizen.TV.System.Avoc.LibavocEnum.AvocSettingOnOffe.AVOC_SETTING_ON)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        FSLogger.Error("AvocGetGameBoost is failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }
        }
    }
}
