/*
 * A 28x28 quick-setting tile that stacks three parts: an arrow indicator above it, an
 * ImageTileBottom showing the title, and a small icon placed inside the tile's "AdditionalInfo2"
 * element. BindData stores the item's menu flag and its focused and unfocused images, then picks
 * one of two icon modes: JSON frame animation on settingIcon, or plain image URLs on
 * imageTileBasic. The focus handlers read that stored state, so BindData should run before focus
 * changes. On focus gain or loss the view swaps the icon frame or image, sets the tile's focus to
 * match and, unless edit mode is on, shows or hides the indicator with one shared animation.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource;
using Tizen.NUI;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Views
{
    class QuickSettingIconView : Component
    {
        private FrameImageBox indicator;
        /// <summary>
        /// One animation object is reused by ShowIndicator and HideIndicator. Each clears it before
        /// adding new tracks, so a show and a hide never run at once.
        /// </summary>
        private readonly FluxAnimation indicatorAnimation = null;
        private FrameImageBox settingIcon;
        private ImageTileBottom imageTile;
        private bool isMenuSupported = false;
        private readonly ImageTileBasic imageTileBasic;
        /// <summary>
        /// Set by BindData when the focused image is a ".json" file. When true, focus changes move
        /// settingIcon's frame index instead of swapping image URLs.
        /// </summary>
        private bool isJsonAnimationSupported = false;
        private string strFocusedIcon = string.Empty;
        private string strUnfocusedIcon = string.Empty;
        private bool isEditModeEnabled = false;

        public QuickSettingIconView()
        {
            isEditModeEnabled = false;
            UnitSize = new UnitSize(28,28);

            // With a TopCenter parent origin and a BottomCenter pivot, the arrow's bottom edge
            // sits on the tile's top edge, shifted 3 units left. It is turned 90 degrees about Z
            // and starts fully transparent.
            indicator = new FrameImageBox
            {
                Name = "Indicator",
                UnitSize = new UnitSize(4,4),
                UnitPositionX = -3,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                PivotPoint = Tizen.NUI.PivotPoint.BottomCenter,
                PositionUsesPivotPoint = true,
                //Getting images from Resource manager instead of from the json file
                FolderPath = Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource.GUIResourceManager.GetImagePath(Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource.GUIResourceManager.Images.Arrow),
                Orientation = new Rotation(new Radian(new Degree(90.0f)), PositionAxis.Z),
                Opacity = 0.0f
            };
            Add(indicator);
            indicator.Hide();
            // Per-state opacity: 0 in Normal and 1 in NormalFocused, on top of the explicit
            // Opacity animation.
            indicator.State.ChangeStatePropertyValue(StateUtility.Normal, "Opacity", 0.0f);
            indicator.State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Opacity", 1.0f);

            indicatorAnimation = new FluxAnimation(333) { EndAction = Animation.EndActions.Cancel };

            imageTile = new ImageTileBottom("C_ImageTileBottom_06")
            {
                Name = "ImageTile",
                UnitSize = new UnitSize(28, 28),
                BackgroundColor = Color.Transparent,
                Focusable = false,
            };
            // A transparent background in every state keeps the tile from painting its own focus
            // background.
            imageTile.State.ChangeStatePropertyValue(StateUtility.StateAll, "BackgroundColor", Color.Transparent);

            // Both element lookups are null-checked, so a style without "TextTile" or "MainText"
            // simply skips the ellipsis setup.
            TextTileBase textTileBase = imageTile.GetElement("TextTile") as TextTileBase;
            if (textTileBase != null)
            {
                TextBox mainText = textTileBase.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    // Reset textbox
                    mainText.OverflowOption = TextBox.TextOverflowOption.ellipsis;
                    mainText.AutoScrollLoopDelay = 1.0f;
                }
            }

            settingIcon = new FrameImageBox
            {
                Name = "SettingIcon",
                UnitSize = new UnitSize(12, 12),
                Focusable = false,
            };
            // If "AdditionalInfo2" is missing, imageTileBasic stays null and settingIcon is never
            // attached. Every later use of imageTileBasic is guarded for this case.
            imageTileBasic = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
            if (imageTileBasic != null)
            {
                imageTileBasic.Focusable = false;
                imageTileBasic.UnitSize = new UnitSize(12, 12);
                imageTileBasic.Add(settingIcon);
            }

            // Need to reset the size. MainText is longer than element size.
            imageTile.UpdateLayout();
            Add(imageTile);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The child views are disposed before the base class is disposed.
            QuickSettingUtil.DisposeAndErase(ref settingIcon);
            QuickSettingUtil.DisposeAndErase(ref imageTile);
            QuickSettingUtil.DisposeAndErase(ref indicator);
            base.Dispose(type);
        }

        public void BindData(QuickSettingItemData objData)
        {
            isMenuSupported = objData.IsMenuPresent;
            strFocusedIcon = objData.FocusedImage;
            strUnfocusedIcon = objData.NormalImage;
            imageTile.MainText = objData.Title ?? string.Empty;
            // Example: "icon.json" turns on JSON mode, showing frame 0 and clearing the main
            // image. "icon.png", or a blank value, hides settingIcon and shows the unfocused image
            // instead.
            if(!string.IsNullOrWhiteSpace(objData.FocusedImage) && objData.FocusedImage.EndsWith(".json"))
            {
                isJsonAnimationSupported = true;
                settingIcon.JsonFilePath = objData.FocusedImage;
                settingIcon.CurrentFrameIndex = 0;
                settingIcon.Show();
                if (imageTileBasic != null)
                {
                    imageTileBasic.MainImageResourceURL = string.Empty;
                }
            }
            else
            {
                isJsonAnimationSupported = false;
                settingIcon.Hide();
                if (imageTileBasic != null)
                {
                    imageTileBasic.MainImageResourceURL = strUnfocusedIcon;
                }
            }
        }

        public override void OnFocusGained()
        {
            Logger.Debug("Main Text: " + imageTile.MainText);
            // The indicator only appears when the item has a menu and edit mode is off. In every
            // other case it is hidden.
            if (isMenuSupported && !isEditModeEnabled)
            {
                indicator.Show();
                indicator.RaiseToTop();
                indicator.Play();
                ShowIndicator();
            }
            else
            {
                // Indicator is used to play the JSON as singleton. So show/hide when need to
                indicator.Hide();
            }

            if (isJsonAnimationSupported)
            {
                // In JSON mode, frame 60 is the focused look and frame 0 (set in OnFocusLost) is
                // the unfocused look.
                settingIcon.CurrentFrameIndex = 60;
            }
            else
            {
                if (imageTileBasic != null)
                {
                    imageTileBasic.MainImageResourceURL = strFocusedIcon;
                }
            }
            // Need this lines to set properly
            imageTile.Selected = false;
            imageTile.SetFocus();

            // Need to reset the size. MainText is longer than element size.
            imageTile.UpdateLayout();
            base.OnFocusGained();
        }

        public override void OnFocusLost()
        {
            Logger.Debug("Main Text: " + imageTile.MainText);
            // When there is no menu, or edit mode is on, the indicator is left as it is here;
            // OnFocusGained has already hidden it in those cases.
            if (isMenuSupported && !isEditModeEnabled)
            {
                // Indicator is used to play the JSON as singleton. So show/hide when need to
                indicator.Hide();
                HideIndicator();
            }

            if (isJsonAnimationSupported)
            {
                settingIcon.CurrentFrameIndex = 0;
            }
            else
            {
                if (imageTileBasic != null)
                {
                    imageTileBasic.MainImageResourceURL = strUnfocusedIcon;
                }
            }
            // Need this lines to set properly
            imageTile.Selected = false;
            imageTile.KillFocus();

            // Need to reset the size. MainText is longer than element size.
            imageTile.UpdateLayout();
            base.OnFocusLost();
        }

        private void ShowIndicator()
        {
            indicatorAnimation.Clear();
            // The arrow moves to Y -2 over the range 0..333, while the fade to opacity 1 starts
            // later, over 83..333. Both end at the animation's 333 length.
            indicatorAnimation.AnimateTo(indicator, "UnitPositionY", -2, 0, 333, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0f, 1f)));
            indicatorAnimation.AnimateTo(indicator, "Opacity", 1.0f, 83, 333, new AlphaFunction(new Vector2(0.5f, 0f), new Vector2(0.7f, 1f)));
            indicatorAnimation.Play();
        }

        private void HideIndicator()
        {
            indicatorAnimation.Clear();
            // The arrow moves down to Y 3 over 0..333, but the fade to 0 finishes by 217, so it
            // vanishes before the move completes.
            indicatorAnimation.AnimateTo(indicator, "UnitPositionY", 3, 0, 333, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0f, 1f)));
            indicatorAnimation.AnimateTo(indicator, "Opacity", 0.0f, 0, 217, new AlphaFunction(new Vector2(0.19f, 1f), new Vector2(0.22f, 1f)));
            indicatorAnimation.Play();
        }

        #region Properties
        /// <summary>
        /// Setting true changes only the flag. Setting false runs the same indicator show or hide
        /// path as OnFocusGained, whether or not the view has focus.
        /// </summary>
        public bool IsEditModeEnabled { 
            get {
                return isEditModeEnabled;
             } 
            set {
                isEditModeEnabled = value;
                if(!isEditModeEnabled)
                {
                    if(isMenuSupported)
                    {
                        indicator.Show();
                        indicator.RaiseToTop();
                        indicator.Play();
                        ShowIndicator();
                    }
                    else
                    {
                        // Indicator is used to play the JSON as singleton. So show/hide when need to
                        indicator.Hide();
                    }
                }
            } 
        }
        #endregion
    }
}
