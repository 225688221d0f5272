/*
 * Builds the settings list for emerging markets. It adds subtitle, caption and pip beyond the
 * common items, plus an audio-language item that passes three checks. The tuner check is public
 * and static so it can be used without an instance.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using System.Collections.Generic;

using Config = Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorEmerging : LayerListCreator
    {
        public override List<string> ComponentList()
        {
            FSLogger.DebugC("LayerListCreatorEmerging start");
            List<string> list = new List<string>();

            AddPrefixComponent(list);
            list.Add(CompSettingSleepTimer.CLASS_ID);
            AddPictureMode(list);
            AddLuxo(list, false);
            AddPictureSetup(list);
            AddBTDevice(list);
            list.Add(CompSettingSoundMode.CLASS_ID);
            list.Add(NETWORK_CLASS_ID);
            AddAITech(list);
            AddGameMode(list);
            AddGameScreenMonitorItems(list);
            AddFlexMoveScreen(list);
            AddSmartMonitorItems(list);
            AddUSBPortChangingSetupItems(list);
            AddPictureSize(list);
            // Subtitle and caption are added without conditions, while audio language sits between
            // them only when AddAudioLanguage allows it.
            list.Add("s/setting.layer.subtitle");
            AddAudioLanguage(list);
            list.Add("s/setting.layer.caption");
            // The returned flag is not needed here. When pip is added, hospitality mode still
            // removes it afterwards.
            AddPip(list);
            AddB2BTVItems(list);
            AddBizTVItems(list);
            AddPostfixComponent(list);
            RemoveUnsupportedItems(list);

            return list;
        }

        /// <summary>
        /// Checks run in order: ATSC region, then tuner support, then ATV-only. The first check
        /// that fails returns without adding anything.
        /// </summary>
        private void AddAudioLanguage(List<string> componentList)
        {
            if (CompSettingCommon.FlagATSC())
            {
                FSLogger.DebugC("ATSC region do not add audio language component");
                return;
            }

            if (!IsTunerSupport())
            {
                return;
            }

            if (FlagATVOnly())
            {
                FSLogger.DebugC("ATV Only do not add audio language component");
                return;
            }

            componentList.Add("s/setting.layer.audiolang");
        }

        /// <summary>
        /// True only when there are no digital tuners and at least one analog tuner. For example,
        /// DTV 0 and ATV 2 gives true. DTV 1 and ATV 2, or DTV 0 and ATV 0, gives false.
        /// </summary>
        private bool FlagATVOnly()
        {
            // The -1 start value is only an initializer, because the out parameter must be
            // assigned by the call.
            int numberOfDtv = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KeyNumOfDtv, out numberOfDtv);
            int numberOfAtv;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KeyNumOfAtv, out numberOfAtv);

            FSLogger.DebugC("KEY_NUM_OF_DTV: %d1 /KEY_NUM_OF_ATV: %d2", numberOfDtv, numberOfAtv);
            if (numberOfDtv == 0 && numberOfAtv != 0)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Falls back to true if reading the system feature throws, so the audio-language item is
        /// not dropped for that reason alone.
        /// </summary>
        public static bool IsTunerSupport()
        {
            bool isTunerSupport = true;
            try
            {
                isTunerSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
                FSLogger.DebugC("[rf_tuner_support|%s1]", isTunerSupport ? "T" : "F");
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("Exception:[IsTunerSupport] - %s1", e.Message);
                isTunerSupport = true;
            }

            return isTunerSupport;
        }
    }
}
