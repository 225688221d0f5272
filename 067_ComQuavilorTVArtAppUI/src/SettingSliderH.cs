/*
 * A horizontal slider bound to one picture setting, chosen by a SettingPictureModes value. The
 * constructor looks the mode up in a table that gives the setting ID, title text and track preset,
 * and subscribes to value and touch events. Refresh loads the minimum, maximum and current value
 * from DataAPI. Each value change writes back through DataAPI only when it differs from the stored
 * value, then hides the optional energy-regulation message and speaks the new value with TTS.
 * Dispose unsubscribes both handlers and releases the message.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class SettingSliderH : BasicSliderH
    {
        public string SettingID { get; }

        private readonly SettingPictureModes pictureMode;

        private TextBox energyRegulationMessage;

        /// <summary>
        /// Only the six modes in the table are accepted; any other mode makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public SettingSliderH(SettingPictureModes mode) : base("C_BasicSliderH_01")
        {
            // Maps each picture mode to its setting ID, title text and track preset name; red,
            // green and blue use the gain setting IDs.
            pictureModeToSliderHData = new Dictionary<SettingPictureModes, SettingSliderHData>
            {
                {
                    SettingPictureModes.Brightness,
                    new SettingSliderHData(SettingTypes.Brightness.ToString(), TextTypes.Brightness, SettingPreset.BrightnessTrack)
                },
                {
                    SettingPictureModes.Saturation,
                    new SettingSliderHData(SettingTypes.Saturation.ToString(), TextTypes.Saturation, SettingPreset.SaturationTrack)
                },
                {
                    SettingPictureModes.ColorTone,
                    new SettingSliderHData(SettingTypes.ColorTone.ToString(), TextTypes.ColorTone, SettingPreset.ColorToneTrack)
                },
                {
                    SettingPictureModes.Red,
                    new SettingSliderHData(SettingTypes.R_Gain.ToString(), TextTypes.RedTone, SettingPreset.RedToneTrack)
                },
                {
                    SettingPictureModes.Green,
                    new SettingSliderHData(SettingTypes.G_Gain.ToString(), TextTypes.GreenTone, SettingPreset.GreenToneTrack)
                },
                {
                    SettingPictureModes.Blue,
                    new SettingSliderHData(SettingTypes.B_Gain.ToString(), TextTypes.BlueTone, SettingPreset.BlueToneTrack)
                }
            };

            pictureMode = mode;

            var sliderHData = pictureModeToSliderHData[mode];
            SettingID = sliderHData.ID;
            Name = TextResourceHelper.GetText(sliderHData.TitleTextType);

            // Width may shrink from 99 down to 74 units; height is fixed at 10.
            UnitSize = new UnitSize(99, 10);
            MaximumUnitSize = new UnitSize(99, 10);
            MinimumUnitSize = new UnitSize(74, 10);
            TrackPreset = sliderHData.TrackPreset;
            IndicatorPreset = SettingPreset.CustomIndicator;
            // A step of 1 moves the value one whole unit per change.
            Step = 1;
            Focusable = true;
            ValueChangedEvent += ValueChangedEventHandler;
            TouchEvent += TouchEventHandler;
        }

        public void AddEnergyRegulationMessage()
        {
            // The message box may shrink to the same 74-unit minimum as the slider but can grow
            // wider, to 144 units.
            energyRegulationMessage = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "EnergyRegulationMessage_TextBox",
                UnitSize = new UnitSize(144, 12),
                MaximumUnitSize = new UnitSize(144, 12),
                MinimumUnitSize = new UnitSize(74, 12),
                UnitPadding = new Extents(2, 0, 0, 0),
                Text = TextResourceHelper.GetText(TextTypes.ChangingSettingImpactPower) + " " + TextResourceHelper.GetText(TextTypes.SelectButtonExitWithoutChanging),
                PointSize = Constant.T16,
                TextWeight = QuavilorOneWeight.QuavilorOneUI_400,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top
            };

            energyRegulationMessage.ThemeColor["TextColor"].ColorPreset = DesignColors.CP_Info1100;

            // The slider must already have a parent, because the message is added to that parent
            // rather than to the slider.
            GetParent().Add(energyRegulationMessage);
        }

        public void Refresh()
        {
            ArtLog.I($"Slider Name : {Name} , Picture mode : {pictureMode}");

            // If no info comes back, the slider keeps its previous range and value, but the
            // message is still shown.
            DataAPI.GetPictureSetting(pictureMode, out PictureSettingInfo info);
            if (info != null)
            {
                MinValue = info.MinValue;
                MaxValue = info.MaxValue;
                CurrentValue = info.CurrentValue;
            }

            // Brings back the message that a value change hid; if no message was added, nothing
            // happens.
            energyRegulationMessage?.Show();
        }

        public string GetCurrentVoiceValue()
        {
            string message = string.Empty;

            // Color tone is spoken as warm or cool text; any other mode is spoken as the plain
            // number, so 35 becomes "35".
            if (pictureMode == SettingPictureModes.ColorTone)
            {
                message = GetColorToneText();
            }
            else
            {
                message = CurrentValue.ToString();
            }

            return message;
        }

        public string GetEnergyRegulationMessage()
        {
            // Returns an empty string when no message was added.
            return energyRegulationMessage?.Text ?? string.Empty;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Handlers are detached before the base dispose so they cannot run on a disposed
            // slider.
            ValueChangedEvent -= ValueChangedEventHandler;
            TouchEvent -= TouchEventHandler;
            UIUtil.DisposeAndErase(ref energyRegulationMessage);
            base.Dispose(type);
        }

        private void ValueChangedEventHandler(object sender, ValueChangedArgs e)
        {
            ArtLog.I($"[{SettingID}] {CurrentValue}");

            // A value equal to the stored one is neither written nor spoken, so only a real change
            // reaches DataAPI and TTS.
            DataAPI.GetPictureSetting(pictureMode, out int prevValue);
            if (prevValue == CurrentValue)
            {
                return;
            }

            DataAPI.SetPictureSetting(pictureMode, CurrentValue);

            energyRegulationMessage?.Hide();
            string message = GetCurrentVoiceValue();
            TTSControl.Instance.Play(message, false);
        }

        private bool TouchEventHandler(object source, View.TouchEventArgs e)
        {
            // Returning true consumes every touch on the slider, so it does not pass on to parent
            // views.
            return true;
        }

        private string GetColorToneText()
        {
            // Examples: 0 gives the neutral text; 5 gives the warm text filled with "5"; -3 is
            // negated and gives the cool text filled with "3", because the text already names the
            // direction.
            int val = CurrentValue;
            if (val == 0)
            {
                return TextResourceHelper.GetText(TextTypes.CoolWarmZero);
            }
            else if (val > 0)
            {
                return string.Format(TextResourceHelper.GetText(TextTypes.WarmTone), val.ToString());
            }
            else
            {
                val = val * (-1);
                return string.Format(TextResourceHelper.GetText(TextTypes.CoolTone), val.ToString());
            }
        }

        private readonly Dictionary<SettingPictureModes, SettingSliderHData> pictureModeToSliderHData;

        /// <summary>
        /// Holds one table entry; its properties are read-only after construction.
        /// </summary>
        private class SettingSliderHData
        {
            public string ID { get; }
            public TextTypes TitleTextType { get; }
            public string TrackPreset { get; }

            public SettingSliderHData(string id, TextTypes titleTextType, string trackPreset)
            {
                ID = id;
                TitleTextType = titleTextType;
                TrackPreset = trackPreset;
            }
        };
    }
}
