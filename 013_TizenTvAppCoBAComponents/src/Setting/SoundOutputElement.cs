/*
 * Settings element for the current sound output that builds its sub-menu and its UI JSON from the
 * SoundOutputElementData passed in. Each Update regenerates the menu from the output type and
 * model name, then renders the UI through ResourceSoundOutput with the dim flag and a loading
 * flag. UpdateEnable only records the dim state, which takes effect at the next Update. For
 * multiroom outputs the loading flag comes from the authoring speaker status config rather than
 * from the caller.
 */
using System.Collections.Generic;

using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundOutputElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// This is the speaker status value from config that UIData treats as loading.
        /// </summary>
        private static readonly int MULTI_ROOM_SPEAKER_LOADING = 2;

        private SoundOutputElementCommon.SoundOutputElementData soundOutputElementData;

        private bool flagDim = false;

        public SoundOutputElement(Component parent, SoundOutputElementCommon.SoundOutputElementData data) : base(parent)
        {
            soundOutputElementData = data;
        }

        public override void Update()
        {
            GenerateMenu();
            UIJson = UIData(soundOutputElementData, flagDim);
            base.Update();
        }

        /// <summary>
        /// Unlike the parameterless override, this overload does not call base.Update(). For
        /// MultiroomLink outputs, UIData replaces the flagLoading argument.
        /// </summary>
        public void Update(bool flagLoading)
        {
            GenerateMenu();
            UIJson = UIData(soundOutputElementData, flagDim, flagLoading);
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }

        private void GenerateMenu()
        {
            bool btSupport = SoundOutputCommon.FlagSupportBt(false);

            // Menu is rebuilt on every call. It ends up null for output types other than
            // BluetoothHeadSet and MultiroomLink, and also for MultiroomLink when multiroom link
            // settings can't be entered.
            Menu = new List<MenuItem>();
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutputElementCommon.SoundOutput.BluetoothHeadSet:
                    {
                        Menu.Add(new DisconnectMenuItem(this, soundOutputElementData.deviceName));
                    }
                    break;

                case SoundOutputElementCommon.SoundOutput.MultiroomLink:
                    {
                        if (AcmApi.CanEnterMultiroomLinkSettings())
                        {
                            GenerateMultiRoomLinkMenu(btSupport);
                        }
                        else
                        {
                            Menu = null;
                        }
                    }
                    break;

                default:
                    {
                        Menu = null;
                    }
                    break;
            }
        }

        private void GenerateMultiRoomLinkMenu(bool btSupport)
        {
            FSLogger.DebugC($"soundOutputElementData.modelName: {soundOutputElementData.modelName}");

            // The listed models get both the disable and the edit surround entries. Any other
            // model name, including null, falls to default and gets only the setup entry.
            switch (soundOutputElementData.modelName)
            {
                case "M2":
                case "M3":
                case "M4":
                case "M5":
                case "S2":
                case "F2":
                    {
                        Menu.Add(new DisableSurroundMenuItem(this));
                        Menu.Add(new EditSurroundMenuItem(this));
                    }
                    break;

                default:
                    {
                        Menu.Add(new SetupSurroundMenuItem(this));
                    }
                    break;
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name; both callers pass that field.
        /// </summary>
        private string UIData(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData, bool dim, bool flagLoading = false)
        {
            FSLogger.DebugC($"soundOutputType: {FSLogger.GetEnumName(soundOutputElementData.soundOutputType)}");
            FSLogger.DebugC($"deviceName: {soundOutputElementData.deviceName}");
            FSLogger.DebugC($"modelName: {soundOutputElementData.modelName}");

            var inputData = new ResourceSoundOutput.InputData();
            inputData.uiType = SoundOutputElementCommon.GenerateUiType(soundOutputElementData);
            inputData.subtitle = SoundOutputElementCommon.GenerateSubtile(soundOutputElementData);
            inputData.flagLoading = flagLoading;

            // For MultiroomLink the caller's flagLoading is replaced: a stored speaker status of 2
            // sets loading to true, and any other value sets it to false.
            if (soundOutputElementData.soundOutputType == SoundOutputElementCommon.SoundOutput.MultiroomLink)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AUTHORING_MULTI_ROOM_SPEAKER_STATUS, out int speakerStatus);
                inputData.flagLoading = speakerStatus == MULTI_ROOM_SPEAKER_LOADING;
            }

            FSLogger.DebugC($"uiType: {FSLogger.GetEnumName(inputData.uiType)}");
            FSLogger.DebugC($"subtitle: {inputData.subtitle}");
            FSLogger.DebugC($"flagLoading: {(inputData.flagLoading ? "T" : "F")}");

            // The dim state travels as a separate argument, not inside InputData.
            return ResourceSoundOutput.Data(inputData, dim);
        }
    }
}
