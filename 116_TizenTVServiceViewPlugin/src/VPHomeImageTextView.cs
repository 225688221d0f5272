/*
 * Extends the image preview plugin with a two-line text tile (title and subtitle) and an optional
 * progress bar, placed over the bottom-left of the main image. Create builds the tile and two fade
 * animations, then UpdateView reads the title, subtitle and extension block from the entity's UI
 * JSON, and Update repeats that read for new data. UpdateText and UpdateProgress write into the
 * shared tile and fields. TextTileVisibility decides from the focus state and the two display
 * modes whether the tile is shown. OnFocused fades text in and shows the progress bar, OnUnfocused
 * fades out text that is not always on, and Destroy queues disposal before calling the base.
 */
using System;
using System.Globalization;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// @EXCLUDE
    internal class VPHomeImageTextView : VPHomeImageView
    {
        /// <summary>
        /// Class id that Alloc passes to every instance it creates.
        /// </summary>
        public static readonly string CLASS_ID = "ImageTextPreview";
        /// <summary>
        /// Text returned by Doxygen().
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is base of ImageTilePreview";

        /// <summary>
        /// Fades the title element's opacity. Each focus change clears it first, so a new fade
        /// replaces one still running.
        /// </summary>
        protected FluxAnimation titleAni;
        protected FluxAnimation subtitleAni;

        /// <summary>
        /// Created in Create. UpdateText, UpdateProgress and UpdateView use it without a null
        /// check, so Create must run before them.
        /// </summary>
        protected TextTileDoubleLine textTile = null;
        protected Layout textTileLayout = null;

        /// <summary>
        /// Whether the current entity has a valid progress range. UpdateProgress sets it and
        /// OnFocused reads it, because the bar itself is only visible while focused.
        /// </summary>
        private bool showProgress = false;

        /// <summary>
        /// Raw title and subtitle from the UI JSON, set to empty rather than null by UpdateView.
        /// NeedDealWithTitle checks these, not the text actually shown.
        /// </summary>
        protected string imageTitle = null;
        protected string imageSubtitle = null;

        /// <summary>
        /// Progress bounds parsed from the extension block. They persist between updates, so a
        /// missing display_current or a failed parse leaves the previous value in place.
        /// </summary>
        private uint displayFrom = 0;
        private uint displayCurrent = 0;
        private uint displayUntil = 0;

        /// <summary>
        /// Display modes. The code compares them with "AlwaysOn" and "AccessibilityOnly", and
        /// UpdateView turns a blank mode into the default "HighlightedOnly".
        /// </summary>
        private string titleShowAttribute = "HighlightedOnly";
        private string subtitleShowAttribute = "HighlightedOnly";

        public VPHomeImageTextView(ViewPluginBase parent, string classId, string instanceId)
           : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTextView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            using (CheckTime checkTime = new CheckTime("Create"))
            {
                base.Create(myView, entity);
                checkTime.Check("textTile creation start");

                // Set LayoutView
                textTileLayout = new Layout(LayoutTypes.Vertical)
                {
                    UnitSize = viewSize
                };
                textTileLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.PolicyCustom;
                textTileLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.PolicyCustom;
                textTileLayout.LayoutParam.Align = Aligns.BottomLeft;
                // The layout goes into the base class's mainImageBox, so the bottom-left alignment
                // places the text over the foot of the image.
                mainImageBox.Add(textTileLayout);

                // Set TextTile
                textTile = new TextTileDoubleLine("C_TextTileDoubleLine_01", true)
                {
                    UnitSizeHeight = 12,
                    UnitSizeWidth = viewSize.Width,
                    CheckBoxVisibility = false,
                    Focusable = false,
                    ThemeBackgroundColorChip = "CC_BG260",
                };
                // The tile width follows viewSize.Width, and UpdateView resets it when viewSize
                // changes.
                textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.PolicyCustom;

                //MainTittle
                TextBox textElementTitle = textTile.GetElement("MainText") as TextBox;
                // Elements are looked up by name and styled only if found, so a missing "MainText"
                // element keeps its default styling without an error.
                if (textElementTitle != null)
                {
                    textElementTitle.ThemeTextColorChip = "CC_Basic1100";
                    textElementTitle.AutoScrollLoopDelay = 1;
                    textElementTitle.PointSize = Constant.T24;
                    textElementTitle.ThemeTextColorPreset = "CP_Info1100A";
                    textElementTitle.UnitSizeHeight = 5;
                    textElementTitle.OverflowOption = 4;
                }

                TextBox textElementSubtitle = textTile.GetElement("SubText1") as TextBox;
                if (textElementSubtitle != null)
                {
                    textElementSubtitle.ThemeTextColorPreset = "CP_Info1100A";
                    textElementSubtitle.ThemeTextColorChip = "CC_Basic1100";
                    textElementSubtitle.AutoScrollLoopDelay = 1;
                    textElementSubtitle.PointSize = Constant.T20;
                    textElementSubtitle.OverflowOption = 2;
                }

                Layout subTextLayout = textTile.GetElement("SubTextLayout") as Layout;
                if (subTextLayout != null)
                {
                    subTextLayout.UnitSizeHeight = 4;
                }

                textTileLayout.Add(textTile);

                // Both layouts are updated here and again at the end of UpdateView, after text and
                // size change.
                textTile.UpdateLayout();
                textTileLayout.UpdateLayout();

                checkTime.Check("textTile creation end");
                // Separate animations with the same duration and easing let title and subtitle
                // fade independently, each according to its own display mode.
                titleAni = new FluxAnimation(333)
                {
                    EndAction = Animation.EndActions.StopFinal,
                    DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0, 1)),
                };

                subtitleAni = new FluxAnimation(333)
                {
                    EndAction = Animation.EndActions.StopFinal,
                    DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0, 1)),
                };

                checkTime.Check("UpdateView start");
                // Runs last because UpdateView writes into the tile created above.
                UpdateView(entity);
            }
        }

        public override void Destroy()
        {
            FSLogger.DebugC($"Destroy {ClassID} - {InstanceID}");
            using (new CheckTime("Dispose:VPHomeImageTextView"))
            {
                // Disposal of the animations, tile and layout is queued through the event manager
                // at high priority. base.Destroy is called right after the send, not inside the
                // delegate.
                FSEventManager.Send<FSEventManager.Object>(
                    delegate {
                        using (new CheckTime("DisposeItem(EM)"))
                        {
                            EraseUtil.DisposeAndEraseAni(ref titleAni);
                            EraseUtil.DisposeAndEraseAni(ref subtitleAni);
                            EraseUtil.DisposeAndEraseComponent(ref textTile);
                            EraseUtil.DisposeAndEraseLayout(ref textTileLayout);
                        }
                    },
                    null,
                    FSEventManager.Priority.High);
                base.Destroy();
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");
            base.OnFocused(notifyEvent);

            // Clears any fade left over from the last unfocus before new fades are queued.
            titleAni.Clear();
            subtitleAni.Clear();

            // Nothing fades in when both title and subtitle are empty.
            if (NeedDealWithTitle())
            {
                TextTileVisibility();
                if (titleShowAttribute != "AccessibilityOnly")
                {
                    TextBox mainTextElement = textTile?.GetElement("MainText") as TextBox;
                    if (mainTextElement != null)
                    {
                        // Centres the title vertically when no subtitle will show, either because
                        // its mode hides it or it is blank. Otherwise the title is top-aligned
                        // above the subtitle.
                        if (subtitleShowAttribute == "AccessibilityOnly" ||
                            string.IsNullOrWhiteSpace(textTile.SubText1))
                        {
                            mainTextElement.VerticalAlign = VerticalAlignment.Center;
                        }
                        else
                        {
                            mainTextElement.VerticalAlign = VerticalAlignment.Top;
                        }

                        // Each element whose mode is not AccessibilityOnly gets focus and fades up
                        // to opacity 1.
                        mainTextElement.SetFocus();
                        titleAni.AnimateTo(mainTextElement, "Opacity", 1);
                        titleAni.Play();
                    }
                }

                if (subtitleShowAttribute != "AccessibilityOnly")
                {
                    TextBox subTextElement = textTile?.GetElement("SubText1") as TextBox;
                    if (subTextElement != null)
                    {
                        subTextElement.SetFocus();
                        subtitleAni.AnimateTo(subTextElement, "Opacity", 1);
                        subtitleAni.Play();
                    }
                }
            }

            // The progress bar follows showProgress from the last UpdateProgress, which hid the
            // bar if the view was unfocused at that time.
            if (textTile != null)
            {
                textTile.ProgressBarVisibility = showProgress;
                textTile.UpdateLayout();
            }
        }

        /// <summary>
        /// When focused, shows the tile if there is text and at least one mode is not
        /// AccessibilityOnly, and otherwise leaves visibility unchanged. When unfocused, shows the
        /// tile only if there is text and either mode is AlwaysOn, and otherwise hides it. Example:
        /// unfocused, title AlwaysOn and subtitle HighlightedOnly, so the tile stays shown and
        /// OnUnfocused fades only the subtitle.
        /// </summary>
        private void TextTileVisibility()
        {
            if (Focused)
            {
                if (NeedDealWithTitle())
                {
                    if (titleShowAttribute != "AccessibilityOnly"
                        || subtitleShowAttribute != "AccessibilityOnly")
                    {
                        textTile?.Show();
                    }
                }
            }
            else
            {
                if (NeedDealWithTitle()
                    && (titleShowAttribute == "AlwaysOn"
                        || subtitleShowAttribute == "AlwaysOn"))
                {
                    textTile?.Show();
                }
                else
                {
                    textTile?.Hide();
                }
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnUnfocused {ClassID} - {InstanceID}");
            base.OnUnfocused(selected, notifyEvent);

            TextTileVisibility();
            // When the unfocus comes with selected true, the progress bar and the text opacity
            // stay as they were.
            if (!selected)
            {
                if (textTile != null)
                {
                    textTile.ProgressBarVisibility = false;
                }

                if (NeedDealWithTitle())
                {
                    titleAni.Clear();
                    subtitleAni.Clear();
                    // An element in AlwaysOn mode keeps its opacity. Any other element loses focus
                    // and fades to 0.
                    if (titleShowAttribute != "AlwaysOn")
                    {
                        TextBox mainTextElement = textTile?.GetElement("MainText") as TextBox;
                        if (mainTextElement != null)
                        {
                            mainTextElement.KillFocus();
                            titleAni.AnimateTo(mainTextElement, "Opacity", 0);
                            titleAni.Play();
                        }
                    }

                    if (subtitleShowAttribute != "AlwaysOn")
                    {
                        TextBox subTextElement = textTile?.GetElement("SubText1") as TextBox;
                        if (subTextElement != null)
                        {
                            subTextElement.KillFocus();
                            subtitleAni.AnimateTo(subTextElement, "Opacity", 0);
                            subtitleAni.Play();
                        }
                    }
                }
            }
            textTile?.UpdateLayout();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
            base.Update(entity);

            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void UpdateView(Entity entity)
        {
            // Title and subtitle fall back to empty strings and blank display modes fall back to
            // HighlightedOnly, so later checks never see null for them.
            var jsonObj = JObject.Parse(entity?.CurrentElement?.UIJson);
            var extObj = jsonObj["extension"]?.ToObject<HomeExtension>();
            imageTitle = jsonObj["title"]?.ToString() ?? string.Empty;
            imageSubtitle = jsonObj["subtitle"]?.ToString() ?? string.Empty;
            titleShowAttribute = string.IsNullOrWhiteSpace(extObj?.title_display_mode) ? "HighlightedOnly" : extObj.title_display_mode;
            subtitleShowAttribute = string.IsNullOrWhiteSpace(extObj?.subtitle_display_mode) ? "HighlightedOnly" : extObj.subtitle_display_mode;

            // The fields above must be set before UpdateText, whose visibility check reads them.
            UpdateText();
            UpdateProgress(extObj);

            // Resizes the layout and the tile width only when viewSize no longer matches the
            // layout.
            if (textTileLayout.UnitSize != viewSize)
            {
                textTileLayout.UnitSize = viewSize;
                textTile.UnitSizeWidth = viewSize.Width;
            }

            textTile.UpdateLayout();
            textTileLayout.UpdateLayout();
        }

        private void UpdateText()
        {
            // An AccessibilityOnly mode blanks the visible text even when the JSON has a value.
            if (!String.IsNullOrWhiteSpace(imageTitle) && titleShowAttribute != "AccessibilityOnly")
            {
                textTile.MainText = imageTitle;
            }
            else
            {
                textTile.MainText = "";
            }

            if (!String.IsNullOrWhiteSpace(imageSubtitle) && subtitleShowAttribute != "AccessibilityOnly")
            {
                textTile.SubText1 = imageSubtitle;
            }
            else
            {
                textTile.SubText1 = "";
            }
            // Recomputes visibility for the new text, using the current focus state.
            TextTileVisibility();
        }

        private void UpdateProgress(HomeExtension extension)
        {
            // Progress applies only when is_progress is exactly the string "1" and both bounds are
            // present. display_current is optional.
            bool isProgress = extension?.is_progress == "1"
                && !string.IsNullOrEmpty(extension?.display_from) && !string.IsNullOrEmpty(extension?.display_until);

            uint percentage = 0;
            if (isProgress)
            {
                try
                {
                    displayFrom = uint.Parse(extension.display_from, NumberStyles.Any, CultureInfo.InvariantCulture);
                    displayUntil = uint.Parse(extension.display_until, NumberStyles.Any, CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(extension?.display_current))
                    {
                        displayCurrent = uint.Parse(extension.display_current, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception e)
                {
                    // A parse failure is only logged. The calculation below still runs with the
                    // bounds stored before, including the initial zeros.
                    FSLogger.Error(e);
                    FSLogger.ErrorC($"from-current-until = {extension?.display_from}-{extension?.display_current}-{extension?.display_until}");

                }
                // Truncated percentage of the way from display_from to display_until. Example:
                // from 1000, current 1500, until 2000 gives 500 / 1000 * 100 = 50. The subtraction
                // is unsigned, so current 900 with from 1000 wraps to 4294967196, giving about
                // 429496719 and the hide branch.
                percentage = (uint)(((displayCurrent - displayFrom) * 1d) / (displayUntil - displayFrom) * 100d);
                if (percentage >= 0 && percentage <= 100)
                {
                    showProgress = true;
                    FSLogger.DebugC($"Show progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {percentage}%");
                }
                else
                {
                    showProgress = false;
                    FSLogger.ErrorC($"Hide progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {percentage}%");
                }
            }
            else
            {
                showProgress = false;
                FSLogger.DebugC($"Hide progress 'is_progress' is NOT TRUE.");
            }

            // The bar gets a 0 to 100 scale and the percentage only when the progress is valid.
            // Otherwise its old values stay and it is hidden below.
            if (showProgress)
            {
                textTile.ProgressBarVisibility = true;
                textTile.ProgressBarMinValue = 0;
                textTile.ProgressBarMaxValue = 100;
                textTile.ProgressBarCurrentValue = (int)percentage;
            }
            // Final visibility is limited to the focused state, and OnFocused turns the bar on
            // later from showProgress.
            textTile.ProgressBarVisibility = showProgress && Focused;
        }

        /// <summary>
        /// Virtual check used before any title handling. Returns false only when both raw title and
        /// subtitle are empty, whatever the display modes are.
        /// </summary>
        protected virtual bool NeedDealWithTitle()
        {
            if (string.IsNullOrEmpty(imageTitle) && string.IsNullOrEmpty(imageSubtitle))
                return false;
            return true;
        }
    }
}
