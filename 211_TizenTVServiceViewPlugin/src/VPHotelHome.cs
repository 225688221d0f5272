/*
 * Builds a hotel home banner tile and keeps it current: a background image, a greeting title, a
 * subtitle, an information button, a time and date pair, and a logo icon. Create builds the
 * widgets, starts a 3000 ms timer that calls UpdateClock, then calls UpdateView. Update calls
 * UpdateView again with each new entity. UpdateView parses the entity's UI JSON and turns its
 * "extra_data" object into UIData through the GetUIData chain. It then anchors the widgets for
 * left-to-right or right-to-left layout, fills in text and images, and sizes the title and
 * subtitle from the info and logo flags. UpdateView writes infoVisibility, iconVisibility and
 * isRTL, and UpdateClock reads isRTL when placing the date.
 */
using System;
using System.Runtime.Loader;
using System.IO;
using System.Linq;
using System.Globalization;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using static Tizen.TV.Service.CoBA.BPI.BPIEvent;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Application.Utility;

using Tizen.NUI;
using Tizen.NUI.Binding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Constant = Tizen.TV.FLUX.Component.Constant;
using Component = Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Every layout value below is in the FLUX unit grid used by UnitPosition and UnitSize.
    /// Positions on the right side are negative offsets from a top-right anchor.
    /// </summary>
    internal class VPHotelHome : ViewPluginBase
    {
        public static readonly string CLASS_ID = "HotelHomeViews";
        public static readonly int VERSION = 1;
        public static readonly string DOXYGEN = "Viewplugin for HotelHomeView";

        private bool infoVisibility = false;
        private bool iconVisibility = false;
        private string logoIcon;
        private string focusedBGIcon;
        private string unFocusedBGIcon;
        private bool isRTL = false;
        /// <summary>
        /// The flag is an instance field, so it stops repeat loads only within a single instance.
        /// Each newly constructed instance starts at false and loads again.
        /// </summary>
        private bool assemblyLoad = false;
        private void LoadAssembly()
        {
            if (!assemblyLoad)
            {
                string path = DEF.SHARED_LIB_PATH + "/";
                FSLogger.Debug("Load dll path : " + path);
                // No exception handling surrounds this load, so a missing or unloadable file
                // throws out of the constructor.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + "HotelHomeTextResource.dll");
                assemblyLoad = true;
            }
        }

        /// <summary>
        /// The tile is 229 by 31 units both when created and when unfocused. Every vertical
        /// position later adds posY, which lifts all content 3 units.
        /// </summary>
        protected static readonly int width = 229;
        protected static readonly int height = 31;
        protected static readonly int posY = -3;
        protected static readonly int rightSideGap = 0;
        private static readonly int leftPadding = 6;
        private static readonly int rightPadding = 6;
        private static readonly int clockTopPadding = 4;

        private static readonly int gapTitleAndSubtitle = 1;
        private static readonly int gapSubtitleAndInformation = 2;

        private static readonly int titleFontSize = Constant.T44;
        private static readonly int subtitleFontSize = Constant.T24;
        private static readonly int informationFontSize = Constant.T28;
        private static readonly int clockFontSize = Constant.T24;
        private static readonly int iconSize = 17;

        private static readonly int titleYPosWithInfo = 3;
        private static readonly int titleYPosWithOutInfo = 8;
        private static readonly int titleYPosGapWithOutSub = 4;

        private static readonly int titleHeight = 8;
        private static readonly int subtitleHeight = 5;
        private static readonly int timeHeight = 5;
        private static readonly int dateHeight = 5;

        /// <summary>
        /// With rightSideGap 0 and rightPadding 6 this is -6, meaning 6 units in from the right
        /// edge when the anchor is top-right. The right-to-left branches negate it to +6 from the
        /// left edge.
        /// </summary>
        private static readonly int timeXPosTopRight = -rightSideGap - rightPadding;
        private static readonly int gapTimeAndDate = 1;

        private static readonly int gapIconAndTop = 11;
        private static readonly int iconXPosTopRight = -rightSideGap - rightPadding;

        protected static readonly float focusScaleRatio = 1.0f;

        /// <summary>
        /// Short widths of 165 leave room beside the text for the logo or the information button.
        /// Long widths of 204 are used when that space is free.
        /// </summary>
        private static readonly int titleWidthShort = 165;
        private static readonly int subTitleWidthShort = titleWidthShort;
        private static readonly int titleWidthLong = 204;
        private static readonly int subTitleWidthLong = titleWidthLong;

        /// <summary>
        /// The information button keeps this 48 by 9 size. The right-to-left layout also subtracts
        /// the width from its x position.
        /// </summary>
        private static readonly int unfocusedInfoSizeWidth = 48;
        private static readonly int unfocusedInfoSizeHeight = 9;

        /// <summary>
        /// Creates its library timer with 3000 and starts it right away, so the clock begins
        /// refreshing as soon as the object is built. hView is the view whose UpdateClock runs on
        /// each tick.
        /// </summary>
        private class UpdateClockTimer : ITimer
        {
            public CSTimer timer = null;
            public VPHotelHome hView = null;
            public UpdateClockTimer(VPHotelHome view)
            {
                hView = view;
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(3000);
                timer.SetHandler(this);
                timer.Start();
                FSLogger.Debug("UpdateClockTimer - start");
            }
            ~UpdateClockTimer()
            {
            }

            /// <summary>
            /// Refreshes the owning view's time and date on each tick and returns true.
            /// </summary>
            public bool OnTimer()
            {
                hView.UpdateClock();
                FSLogger.Debug("UpdateClockTimer - OnTimer");
                return true;
            }
        }
        protected Component.ImageBox background = null;
        protected Component.TextBox title = null;
        protected Component.TextBox subTitle = null;
        protected Component.ButtonBasicText information = null;
        protected Component.TextBox time = null;
        protected Component.TextBox date = null;
        protected Component.ImageBox icon = null;
        /// <summary>
        /// This is the only reference the view keeps to the clock timer. Destroy uses it to stop
        /// ticking.
        /// </summary>
        private UpdateClockTimer clockTimer = null;

        public VPHotelHome(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("Creating VPHotelHome for HotelHomeViews");
            LoadAssembly();
        }

        /// <summary>
        /// Static factory, marked new to hide the base Alloc. It always passes CLASS_ID as the
        /// class id, so instances are registered as "HotelHomeViews".
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPHotelHome(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// base.Create runs first so the base view is ready before any child is added. The widgets
        /// are created with their styles but not yet positioned, because UpdateView sets the
        /// anchors and positions for the current text direction.
        /// </summary>
        public override void Create(FluxView myFluxView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myFluxView, entity);

            NoScale = true;
            SetDefalutFocus();

            // The background is the first child added and fills the parent. Its anchors are set
            // again in UpdateView.
            background = new Component.ImageBox("C_ImageBox_01")
            {
                PositionUsesPivotPoint = true,
                PivotPoint = Position.PivotPointTopLeft,
                ParentOrigin = Position.ParentOriginTopLeft,
                UnitPosition = new UnitPosition(0, posY),
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            myFluxView.Add(background);

            title = new Component.TextBox("C_TextBoxSingleLine_01")
            {
                PositionUsesPivotPoint = true,
                PointSize = titleFontSize,
                TextWeight = CustomFontWeight.QuavilorOneUI_700,
                ThemeTextColorPreset = CustomTextColor.CP_Info1100,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeHeight = titleHeight,
                OverflowOption = (int)Component.TextBox.Overflows.WordWrap,
            };
            myFluxView.Add(title);

            subTitle = new Component.TextBox("C_TextBoxMultiLine_01")
            {
                PositionUsesPivotPoint = true,
                MultiLine = false,
                PointSize = subtitleFontSize,
                TextWeight = CustomFontWeight.QuavilorOneUI_600,
                ThemeTextColorPreset = CustomTextColor.CP_Info1100,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeHeight = subtitleHeight,
                OverflowOption = (int)Component.TextBox.Overflows.WordWrap,
            };
            myFluxView.Add(subTitle);

            // The information button is the only focusable child here. Focus on the tile is
            // forwarded to it in OnFocused.
            information = new Component.ButtonBasicText("C_ButtonBasicText_01")
            {
                Focusable = true,
                UnitSize = new UnitSize(unfocusedInfoSizeWidth, unfocusedInfoSizeHeight),
            };
            information.UpdateLayout();
            myFluxView.Add(information);

            // The time starts with the current time string. Only its height is fixed here, so its
            // unit width may be 0, and UpdateClock has to allow for that when placing the date.
            time = new Component.TextBox("C_TextBoxSingleLine_01")
            {
                PositionUsesPivotPoint = true,
                PointSize = clockFontSize,
                TextWeight = CustomFontWeight.QuavilorOneUI_600,
                ThemeTextColorPreset = CustomTextColor.CP_Info1100,
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
                Text = Util.GetTimeString(),
                UnitSizeHeight = timeHeight,
                OverflowOption = (int)Component.TextBox.Overflows.WordWrapAndDotdotdot,
            };
            myFluxView.Add(time);

            date = new Component.TextBox("C_TextBoxSingleLine_01")
            {
                PositionUsesPivotPoint = true,
                PointSize = clockFontSize,
                TextWeight = CustomFontWeight.QuavilorOneUI_400,
                ThemeTextColorPreset = CustomTextColor.CP_Info1100,
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
                Text = Util.GetDateString(),
                UnitSizeHeight = dateHeight,
                OverflowOption = (int)Component.TextBox.Overflows.WordWrapAndDotdotdot,
            };
            myFluxView.Add(date);

            icon = new Component.ImageBox("C_ImageBox_01")
            {
                PositionUsesPivotPoint = true,
                UnitSize = new UnitSize(iconSize, iconSize),
                ScaleType = Component.ImageBox.ScaleTypes.FitCenter,
            };
            myFluxView.Add(icon);

            // Sets the same 229 by 31 size that UnfocusedUnitSize reports, with NoScale set and
            // focusScaleRatio at 1.0.
            myFluxView.UnitSize = new UnitSize(width, height);

            // The timer starts only after every widget exists. UpdateView then fills the content,
            // and also calls UpdateClock when an extension is present.
            clockTimer = new UpdateClockTimer(this);

            UpdateView(entity);
        }

        /// <summary>
        /// The timer is stopped before the widgets are disposed, so no tick runs UpdateClock while
        /// they are being torn down. UpdateClock also checks time and date for null.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            if (clockTimer != null)
            {
                clockTimer.timer?.Stop();
                clockTimer = null;
            }

            EraseUtil.DisposeAndErase(ref background);
            EraseUtil.DisposeAndErase(ref icon);
            EraseUtil.DisposeAndErase(ref information);
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref subTitle);
            EraseUtil.DisposeAndErase(ref time);
            EraseUtil.DisposeAndErase(ref date);

            base.Destroy();
        }

        /// <summary>
        /// Hide and Show only log; visibility of the parts is driven by UpdateView.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("Hide " + ClassID + " - " + InstanceID + " ");
        }

        public override void Show()
        {
            FSLogger.Debug("Show " + ClassID + " - " + InstanceID);

        }

        /// <summary>
        /// Same size as the focused state, because the tile does not scale on focus.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return new UnitSize(width, height);
        }

        /// <summary>
        /// After the base focus handling, keyboard focus moves into the information button.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            information.SetFocus();
        }

        /// <summary>
        /// Clears both focus and the selected state of the information button. UpdateView also
        /// calls this at its end to reset the button after new content.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
            FSLogger.Debug("HotelHomeView OnUnfocused, Enter");
            information.KillFocus();
            information.Selected = false;
        }

        /// <summary>
        /// Both branches only log the visibility flag. The only state change is marking the
        /// information button as selected.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();

            FSLogger.Debug("OnSelected " + ClassID + " - " + InstanceID + " ");

            FSLogger.Debug("HotelHomeView OnClicked, Enter");

            if (infoVisibility == true)
            {
                FSLogger.Debug(string.Format("HotelHomeView OnClicked, infoVisibility : {0} ", infoVisibility));
            }
            else
            {
                FSLogger.Debug(string.Format("HotelHomeView OnClicked, infoVisibility : {0} ", infoVisibility));
            }

            information.Selected = true;
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// If the UI JSON is null or malformed, JObject.Parse throws; the exception is logged and
        /// the method returns without touching any widget. The same early return happens when the
        /// JSON's extra_data type is not CLASS_ID.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            JObject jobject = null;
            try
            {
                jobject = JObject.Parse(entity?.CurrentElement?.UIJson);
            }
            catch (Exception e)
            {
                FSLogger.Debug("VPHotelHome.m_UpdateView : UI JSON could not be parsed - " + e.Message);
            }
            if (jobject == null)
            {
                FSLogger.Debug("VPHotelHome.m_UpdateView : uiJobject is null");
                return;
            }

            UIData uidata = GetUIData(jobject);
            FSLogger.Debug(string.Format("UpdateView uidata = {0}", uidata));

            if (uidata == null)
            {
                FSLogger.Debug("VPHotelHome.m_UpdateView : uidata is null");
                return;
            }

            // The information row sits below the title and subtitle: 3 + 8 + 1 + 5 + 2 = 19, so
            // with posY it is drawn at y 16.
            int informationYPos = titleYPosWithInfo + titleHeight + gapTitleAndSubtitle + subtitleHeight + gapSubtitleAndInformation;
            isRTL = SystemProperty.Instance.UIDirection == UIDirection.RTL;
            FSLogger.Debug(string.Format("UpdateView isRTL - {0}", isRTL));
            // For right-to-left layout, the left-side parts anchor top-right and use negative x,
            // and the clock and icon anchor top-left. For example, the information button goes to
            // -0 - 6 - 48 = -54, time to -0 - (-6) = 6, and icon to -(-6) = 6.
            if (isRTL == true)
            {
                background.PivotPoint = Position.PivotPointTopRight;
                background.ParentOrigin = Position.PivotPointTopRight;

                title.PivotPoint = Position.PivotPointTopRight;
                title.ParentOrigin = Position.PivotPointTopRight;

                subTitle.PivotPoint = Position.PivotPointTopRight;
                subTitle.ParentOrigin = Position.PivotPointTopRight;

                information.PivotPoint = Position.PivotPointCenter;
                information.ParentOrigin = Position.PivotPointTopRight;
                information.UnitPosition = new UnitPosition(-rightSideGap - leftPadding - unfocusedInfoSizeWidth, informationYPos + posY);

                time.PivotPoint = Position.PivotPointTopLeft;
                time.ParentOrigin = Position.PivotPointTopLeft;
                time.UnitPosition = new UnitPosition(-rightSideGap - timeXPosTopRight, clockTopPadding + posY);

                date.PivotPoint = Position.PivotPointTopLeft;
                date.ParentOrigin = Position.PivotPointTopLeft;

                icon.PivotPoint = Position.PivotPointTopLeft;
                icon.ParentOrigin = Position.PivotPointTopLeft;
                icon.UnitPosition = new UnitPosition(-iconXPosTopRight, gapIconAndTop + posY);
            }
            else
            {
                background.PivotPoint = Position.PivotPointTopLeft;
                background.ParentOrigin = Position.PivotPointTopLeft;

                title.PivotPoint = Position.PivotPointTopLeft;
                title.ParentOrigin = Position.ParentOriginTopLeft;

                subTitle.PivotPoint = Position.PivotPointTopLeft;
                subTitle.ParentOrigin = Position.PivotPointTopLeft;

                // The information button uses a center pivot in both directions, so its x and y
                // place the button's center, not its corner.
                information.PivotPoint = Position.PivotPointCenter;
                information.ParentOrigin = Position.PivotPointTopLeft;
                information.UnitPosition = new UnitPosition(leftPadding, informationYPos + posY);

                time.PivotPoint = Position.PivotPointTopRight;
                time.ParentOrigin = Position.PivotPointTopRight;
                time.UnitPosition = new UnitPosition(timeXPosTopRight, clockTopPadding + posY);

                date.PivotPoint = Position.PivotPointTopRight;
                date.ParentOrigin = Position.PivotPointTopRight;

                icon.PivotPoint = Position.PivotPointTopRight;
                icon.ParentOrigin = Position.PivotPointTopRight;
                icon.UnitPosition = new UnitPosition(iconXPosTopRight, gapIconAndTop + posY);
            }

            // The title is the greeting for the current hour, not text from the JSON. The subtitle
            // is the JSON welcome_text.
            title.Text = uidata.Title;
            subTitle.Text = uidata.SubTitle;

            // UIData built by the GetUIData chain always carries an Extension, so this block runs
            // on every update that gets this far.
            Extension extension = uidata.Extension;
            if (extension != null)
            {
                UpdateClock();

                logoIcon = extension.Logo;

                information.Text = extension.InfoTitle;

                infoVisibility = extension.IsInfoVisible;

                iconVisibility = extension.IsLogoVisible;
                icon.ResourceUrl = logoIcon;
            }

            // Focused and unfocused backgrounds hold the same path. Only the unfocused one is
            // applied here.
            focusedBGIcon = uidata.FocusedBGIcon;
            unFocusedBGIcon = uidata.UnfocusedBGIcon;
            background.ResourceUrl = uidata.UnfocusedBGIcon;

            int titleYPos;
            int titleWidth;
            int subTitleWidth;

            // Info shown: the title goes to y 3 with width 165, and the subtitle is 165 with a
            // logo or 204 without. Info hidden: the title goes to y 8, or 12 when the subtitle is
            // empty, and both widths are 165 with a logo or 204 without. Example: info hidden and
            // empty subtitle gives a title y of 12 + (-3) = 9.
            if (infoVisibility == true)
            {
                titleYPos = titleYPosWithInfo;
                information.Show();
                titleWidth = titleWidthShort;
                if (iconVisibility == true)
                {
                    icon.Show();
                    subTitleWidth = subTitleWidthShort;
                }
                else
                {
                    icon.Hide();
                    subTitleWidth = subTitleWidthLong;
                }
            }
            else
            {
                titleYPos = titleYPosWithOutInfo;
                // With no subtitle, the title moves down 4 units to fill the empty row below it.
                if (subTitle.Text == null || subTitle.Text.Length <= 0)
                {
                    titleYPos += titleYPosGapWithOutSub;
                }
                information.Hide();
                if (iconVisibility == true)
                {
                    icon.Show();
                    titleWidth = titleWidthShort;
                    subTitleWidth = subTitleWidthShort;
                }
                else
                {
                    icon.Hide();
                    titleWidth = titleWidthLong;
                    subTitleWidth = subTitleWidthLong;
                }
            }

            // In right-to-left layout the title and subtitle sit 6 units in from the right edge.
            // The subtitle starts 9 units (8 + 1) below the title's y.
            if (isRTL == true)
            {
                title.UnitPosition = new UnitPosition(-rightSideGap - leftPadding, titleYPos + posY);
                subTitle.UnitPosition = new UnitPosition(-rightSideGap - leftPadding, titleYPos + titleHeight + gapTitleAndSubtitle + posY);
            }
            else
            {
                title.UnitPosition = new UnitPosition(leftPadding, titleYPos + posY);
                subTitle.UnitPosition = new UnitPosition(leftPadding, titleYPos + titleHeight + gapTitleAndSubtitle + posY);
            }

            title.UnitSize = new UnitSize(titleWidth, titleHeight);
            subTitle.UnitSize = new UnitSize(subTitleWidth, subtitleHeight);

            // Called after every content change so the information button never keeps stale focus
            // or selection. It also runs the base unfocus handling with event notification
            // enabled.
            OnUnfocused(false, true);
        }

        /// <summary>
        /// "%H" formats the local hour as 0 to 23. If parsing fails, hour stays 0, which selects
        /// the morning text. Hours 0 to 11 give morning, 12 to 19 afternoon, and 20 to 23 evening;
        /// for example, 19 gives afternoon and 20 gives evening.
        /// </summary>
        private string GetWelcomeMessage()
        {
            int hour = 0;

            string time = DateTime.Now.ToString("%H", CultureInfo.InvariantCulture);
            int.TryParse(time, NumberStyles.Any, CultureInfo.InvariantCulture, out hour);
            string text;
            if (hour >= 0 && hour < 12)
            {
                text = ResourceHelper.Text("TV_SID_HOTEL_GOOD_MORNING");
            }
            else if (hour >= 12 && hour < 20)
            {
                text = ResourceHelper.Text("TV_SID_HOTEL_GOOD_AFTERNOON");
            }
            else
            {
                text = ResourceHelper.Text("TV_SID_HOTEL_GOOD_EVENING");
            }
            return text;
        }

        /// <summary>
        /// Returns null unless extra_data.type equals CLASS_ID, so a missing extra_data or another
        /// type leaves the view unchanged. The extra_data object is serialized back to a string and
        /// then deserialized into Extra.
        /// </summary>
        private UIData GetUIData(JObject jobject)
        {
            FSLogger.Debug(string.Format("VPHotelHome.GetUIData jobject = {0}", jobject));

            if (jobject == null)
            {
                FSLogger.Debug("VPHotelHome.GetUIData : jobject is null");
                return null;
            }

            string type = jobject["extra_data"]?.Value<string>("type");
            if (type != CLASS_ID)
            {
                FSLogger.Debug("VPHotelHome.GetUIData : type is not " + CLASS_ID);
                return null;
            }

            string extradata = jobject.Value<JObject>("extra_data")?.ToString();
            FSLogger.Debug("VPHotelHome.GetUIData extradata = " + extradata);

            if (string.IsNullOrWhiteSpace(extradata))
            {
                FSLogger.Debug("VPHotelHome.GetUIData : extradata is null or whitespace");
                return null;
            }

            Extra extraObject = JsonConvert.DeserializeObject<Extra>(extradata);
            return GetUIDataFromObject(extraObject);
        }

        /// <summary>
        /// A null Extra falls back to empty text, an empty logo and info hidden. The logo counts as
        /// present only when logo_url is non-null and non-empty; for example, an empty string hides
        /// the icon and, when info is hidden, widens the title to 204.
        /// </summary>
        private UIData GetUIDataFromObject(Extra extraObject)
        {
            string welcome_text = string.Empty;
            string logo_url = string.Empty;
            bool info_visibility = false;

            if (extraObject != null)
            {
                welcome_text = extraObject.welcome_text;
                logo_url = extraObject.logo_url;
                info_visibility = extraObject.info_enabled;
            }
            bool bHasBrandLogo;
            if (logo_url == null || logo_url.Length <= 0)
            {
                bHasBrandLogo = false;
            }
            else
            {
                bHasBrandLogo = true;
            }

            UIData uidata = GetUIData(welcome_text, logo_url, bHasBrandLogo, info_visibility);
            FSLogger.Debug(string.Format("UIDefaultData uidata : {0}", uidata));

            return uidata;
        }

        /// <summary>
        /// Builds the view model from the parsed values. The greeting, the information label and
        /// the background path come from resources and app data rather than the JSON.
        /// </summary>
        private UIData GetUIData(string welcome_text, string logo_url, bool logo_visibility, bool info_visibility)
        {
            string path = DEF.HOME_APP_DATA_DIRECTORY + "image/";

            UIData uidata = new UIData();
            uidata.Type = "HotelAppPreview";
            uidata.Title = GetWelcomeMessage();
            uidata.SubTitle = welcome_text;

            uidata.FocusedBGIcon = path + DEF.APPPREVIEW_BANNER_BG;
            uidata.UnfocusedBGIcon = path + DEF.APPPREVIEW_BANNER_BG;

            Extension extension = new Extension();
            extension.IsLogoVisible = logo_visibility;
            extension.IsInfoVisible = info_visibility;
            extension.Time = Util.GetTimeString();
            extension.Date = Util.GetDateString();
            extension.Logo = logo_url;
            extension.InfoTitle = ResourceHelper.Text("TV_SID_HMSCLOUD_INFORMATION");
            uidata.Extension = extension;

            return uidata;
        }

        /// <summary>
        /// Places the date on the same row as the time, just left of it in left-to-right layout.
        /// When the time's unit width is 0, the distance is estimated as 1.5 units per character:
        /// for "10:30", (int)7.5 = 7 gives -6 - 7 - 1 = -14.
        /// </summary>
        private void UpdateClock()
        {
            if (time != null && date != null)
            {
                String timeStr = Util.GetTimeString();
                String dateStr = Util.GetDateString();

                int cnt = timeStr.Length;

                time.Text = timeStr;
                date.Text = dateStr;

                int dateXPos = timeXPosTopRight - (int)(1.5 * cnt) - gapTimeAndDate;

                // When the time has a real unit width it replaces the estimate; for example, a
                // width of 20 gives -6 - 20 - 1 = -27.
                if (time.UnitSize.Width != 0)
                {
                    dateXPos = timeXPosTopRight - time.UnitSize.Width - gapTimeAndDate;
                }

                // In right-to-left layout the date anchors top-left and the offset is negated, so
                // -14 becomes 14 units from the left edge.
                if (isRTL == true)
                {
                    date.UnitPosition = new UnitPosition(-rightSideGap - dateXPos, clockTopPadding + posY);
                }
                else
                {
                    date.UnitPosition = new UnitPosition(dateXPos, clockTopPadding + posY);
                }
            }
        }
    };
}
