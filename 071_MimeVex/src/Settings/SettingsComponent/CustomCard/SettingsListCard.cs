/*
 * Base rounded card for settings lists. Its static constructor maps three preset names to the
 * preset classes, which build the named element tree. Accessors reach those elements by name
 * through GetElement. UpdateNameAndIcon fills the text and one icon from a Device or a Scene. It
 * uses an animated FrameImageBox for ".json" paths and an ImageBox otherwise, and UpdateIcon
 * switches to a plain image. Back moves focus sideways, and Dispose unhooks the key handler and
 * disposes the icon.
 */
using System;
using System.Collections.Generic;
using ZenlaLix;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Utility;
using MimeVex.Settings.Utility;
using System.Globalization;

namespace MimeVex.Settings.SettingsComponent.CustomCard
{
    internal class SettingsListCard : RoundedCard
    {
        /// <summary>
        /// The single icon child of MainIconArea; each icon update removes and disposes the old one
        /// before adding a new one.
        /// </summary>
        private Component mainIcon = null;

        public Layout BaseLayout => GetElement("baseLayout") as Layout;

        private Layout MainIconArea => GetElement("mainIconArea") as Layout;

        public string MainText
        {
            // A missing text box reads as an empty string, and setting the text then does nothing.
            get => (GetElement("mainText") as TextBox)?.Text ?? string.Empty;
            set
            {
                if (GetElement("mainText") is TextBox textbox)
                {
                    textbox.Text = value;
                }
            }
        }

        public Layout ComponentArea => GetElement("componentArea") as Layout;

        /// <summary>
        /// Runs before the first instance is built, so all three preset names are registered before
        /// the base constructor uses one.
        /// </summary>
        static SettingsListCard()
        {
            PresetManager.RegisterPreset("C_SettingsListCard_01", typeof(Preset.SettingsListCardPreset01));
            PresetManager.RegisterPreset("C_SettingsListCard_02", typeof(Preset.SettingsListCardPreset02));
            PresetManager.RegisterPreset("C_SettingsListCard_03", typeof(Preset.SettingsListCardPreset03));
        }

        public SettingsListCard(string preset = "C_SettingsListCard_01") : base(preset, 2)
        {
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane220";
            MinimumUnitSize = new UnitSize(50, 13);
            // Width may range from 50 to 100 units while height stays fixed at 13.
            MaximumUnitSize = new UnitSize(100, 13);
            Focusable = true;

            KeyEvent += this.OnKeyEvent;
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Back moves focus toward the start side, left in left-to-right cultures and
                    // right in right-to-left ones, and the key is consumed.
                    FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? Tizen.NUI.BaseComponents.View.FocusDirection.Right : Tizen.NUI.BaseComponents.View.FocusDirection.Left);

                    return true;
                }
            }

            return false;
        }

        public void SetOverFlowOption(int overFlow)
        {
            if (GetElement("mainText") is TextBox textbox)
            {
                textbox.OverflowOption = overFlow;
            }
        }

        public void UpdateNameAndIcon(object data)
        {
            Logger.Start();

            string cardName = string.Empty;
            string icon_path = string.Empty;

            // A device without an animation icon falls back to the default icon path. A scene may
            // yield a null path. Any other data type leaves both name and path empty.
            if (data is Device deviceData)
            {
                cardName = deviceData.Name;
                icon_path = deviceData.IconInfo?.Icons?.AnimationIcon ?? GlobalImageResourceManager.GetDefaultIconPath();
                
            }
            else if (data is Scene sceneData)
            {
                cardName = sceneData.Name;
                icon_path = sceneData.SceneIcon?.IconPath;
            }

            Logger.Info($"cardName: {cardName} iconPath: {icon_path}");

            // An empty name keeps the previous text rather than clearing it.
            if (!string.IsNullOrEmpty(cardName))
            {
                MainText = cardName;
            }

            if (!string.IsNullOrEmpty(icon_path))
            {
                // The old icon is removed and disposed first, so the area never holds two icons.
                if (mainIcon != null)
                {
                    MainIconArea.Remove(mainIcon);
                    mainIcon.Dispose();
                    mainIcon = null;
                }

                // The match is on ".json" anywhere in the path. Such icons become animated frame
                // images that start on the frame at the "activate" marker, and only they get a
                // badge.
                if (icon_path.Contains(".json"))
                {
                    mainIcon = new FrameImageBox()
                    {
                        UnitSize = new UnitSize(9, 9),
                        JsonFilePath = icon_path,
                        LiteAnimationOff = true,
                        LoopCount = 0,
                        BorderWidth = 0,
                        CurrentFrameIndex = SettingsUtil.GetFrameByMarker(icon_path, "activate")
                    };
                    MainIconArea.Add(mainIcon);
                    AddBadge(data);
                    Logger.Info("Icon Path is " + (mainIcon as FrameImageBox)?.JsonFilePath);
                }
                else
                {
                    mainIcon = new ImageBox()
                    {
                        UnitSize = new UnitSize(9, 9),
                        ResourceUrl = icon_path,
                        BorderWidth = 0,
                    };

                    MainIconArea.Add(mainIcon);
                    Logger.Info("Icon Path is " + (mainIcon as ImageBox)?.ResourceUrl);
                }
            }

            UpdateLayout();

            Logger.End();
        }

        public void UpdateIcon(string iconPath)
        {
            // An existing ImageBox is reused by changing its URL. Anything else, including a frame
            // image and its badge, is replaced by a new ImageBox.
            if (mainIcon is ImageBox box)
            {
                box.ResourceUrl = iconPath;
            }
            else
            {
                if (mainIcon != null)
                {
                    MainIconArea.Remove(mainIcon);
                    mainIcon.Dispose();
                    mainIcon = null;
                }

                mainIcon = new ImageBox()
                {
                    UnitSize = new UnitSize(9, 9),
                    ResourceUrl = iconPath,
                    BorderWidth = 0,
                };

                MainIconArea.Add(mainIcon);
            }
            Logger.Info("Icon Path is " + (mainIcon as ImageBox)?.ResourceUrl);

            UpdateLayout();
            Logger.End();
        }

        private void AddBadge(object data)
        {
            // Only devices for which IsIROCFDevice is true get the 4×4 badge. It is a child of
            // mainIcon, anchored to its bottom-left corner.
            if (data is Device deviceData && deviceData.IsIROCFDevice())
            {
                Logger.Info("Add ir badge icon");
                ImageBox badge = new ImageBox()
                {
                    ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_device_badge_ir_light.svg"),
                    UnitSizeWidth = 4,
                    UnitSizeHeight = 4,
                    ParentOrigin = PivotPoint.BottomLeft,
                    PivotPoint = PivotPoint.BottomLeft,
                    PositionUsesPivotPoint = true
                };

                mainIcon.Add(badge);
                badge?.Show();
            }
        }

        protected override void Dispose(bool disposing)
        {
            this.KeyEvent -= this.OnKeyEvent;

            // mainIcon is passed by reference to the shared disposal helper before the base card
            // is disposed.
            SettingsUtil.DisposeAndErase(ref mainIcon);

            base.Dispose(disposing);
        }
    }
}
