/*
 * Shows a one-button information popup that lists the details of a media item, or of a DMR music
 * parameter set, and reads the same details aloud through text-to-speech. RenderView takes the
 * popup parameter from the navigation info and attaches the key handler. RenderContentView fills
 * the shared string fields, either from a content model through Judge or from a JSON object
 * through JudgeDmrMusic. It then calls one Create...Infor method by item type, which appends rows
 * to customerLayout through setEachItemInfor or SetPvrItemInfor and builds the spoken text from
 * those same fields. The fields must therefore be filled before any row or voice text is built.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

using TextResources;
using ResourcesMyContents = TextResources.TextResources;

using View = Tizen.NUI.BaseComponents.View;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIControls.Interfaces;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Derives from MCBasePopupView and uses its basePopup and baseBgLayout members. The string
    /// fields below hold per-popup values that the row builders and voice text read, so they must
    /// be filled before any Create...Infor call.
    /// </summary>
    internal class MCInfoPopupView : MCBasePopupView
    {
        // popupParam
        private BasePopupPara popupParam = null;

        /// <summary>
        /// Vertical box placed in the popup's custom area. Every row and the synopsis block are
        /// appended here in call order, so the on-screen order of rows follows the order of the
        /// builder calls.
        /// </summary>
        private Layout customerLayout;
        /// <summary>
        /// Replaced by each row builder call, so only the most recently added row stays referenced
        /// here. Earlier rows remain owned by customerLayout.
        /// </summary>
        private Layout itemBg;
        /// <summary>
        /// Display strings filled by Judge or JudgeDmrMusic. The text " - " marks a value that is
        /// missing, empty or zero.
        /// </summary>
        private string title;
        private string format;
        private string location;
        private string artist;
        private string album;
        private string genre;
        private string create;
        private string size;
        /// <summary>
        /// Path of the quality icon chosen in Judge. An empty string means no icon, and the
        /// recording layouts then show a text-only quality row instead of text plus image.
        /// </summary>
        private string hdIconPath = "";
        private string resolution;
        private string duration;
        private string channel;
        /// <summary>
        /// Spoken form of the size, built by FormatSizeForTTS. It is kept apart from the displayed
        /// size text because the voice text uses this one.
        /// </summary>
        private string ttsStrSize;
        /// <summary>
        /// Formatted text of item.Date. It is computed before Judge runs because Judge copies it
        /// into create when the date is non-zero.
        /// </summary>
        private string strData;

        /// <summary>
        /// Quality value copied from the item in Judge. It decides which icon path is used.
        /// </summary>
        private MCCommonDefine.VideoHDValue hdValue;
        
        /// <summary>
        /// Last assembled text-to-speech string. Each Create/Render method overwrites it just
        /// before calling MCTts.Play.
        /// </summary>
        private string voiceText = "";

        /// <summary>
        /// Wrapper taken from popupParam.Param. Its ItemData gives the content model that drives
        /// every non-DMR layout.
        /// </summary>
        private MCContentBaseModel itemBase = null;
        private MCContentModel item = null;
        /// <summary>
        /// Vertical container for the guidance row and synopsis text. It is built only for DTV
        /// recordings.
        /// </summary>
        private Layout synopsis;
        private Layout contentTextContainer;
        /// <summary>
        /// Stays null unless a DTV recording has a non-empty synopsis. DestroyView hands it to
        /// ComponentDispose.
        /// </summary>
        private TextArea SynopsisText;

        public MCInfoPopupView()
        {
            // Construction only logs. Layouts and fields are set later, when the view is rendered.
            MCLogger.E("construct");

        }

        /// <summary>
        /// Called when this view is initialized
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("");

            // With a null viewInfo, popupParam keeps its current value, which is null on first
            // use, and rendering goes on to the base class.
            if (viewInfo != null)
            {
                MCLogger.E("viewInfo is not null");
                // get param from viewInfo
                popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
                // A parameter that is not a BasePopupPara ends rendering here. Neither
                // base.RenderView nor the key handler hookup runs in that case.
                if (popupParam == null)
                {
                    MCLogger.E("null popupParam, return");
                    return;
                }
            }

            // The base render runs first, and baseBgLayout is checked only afterwards, before the
            // key handler is attached to it.
            base.RenderView(viewInfo);

            //set key event
            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent += OnKeyEvent;
            }
        }

        /// <summary>
        /// Called when this view is destroyed
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            // Tear-down mirrors RenderView: the key handler is removed, the synopsis text area is
            // released, then the base view is destroyed.
            MCLogger.E("");

            //Unset key event
            baseBgLayout.KeyEvent -= OnKeyEvent;

            // Releases the synopsis text area created in RenderDTVCommonInfor. On other layouts
            // SynopsisText is still null when it is passed here.
            MCUtility.GetInstance().ComponentDispose(SynopsisText);

            // Passes null to the base rather than the received viewInfo.
            base.DestroyView(null);
        }

        /// <summary>
        /// FLux set focus rule handle
        /// </summary>
        protected override void SetFocusRule()
        {
            // Focus goes to the first button, which is the OK button set up in RenderButtonView.
            MCLogger.E("set focus on button");

            if (basePopup != null)
            {
                MCLogger.E("set focus button index to 0");
                // Index 0 is valid because RenderButtonView sets ButtonCount to 1 before calling
                // this.
                basePopup.FocusedButtonIndex = 0;
            }
        }

        /// <summary>
        /// Handler of key press event
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Returns true when the event is handled. Back is acted on at press; every other key
            // acts at release.
            MCLogger.E("key name: " + e.Key.KeyPressedName + "Key.State " + e.Key.State);

            // On key down, only Back is acted on: it navigates back through the router and
            // consumes the event. Other keys pressed down fall through to false.
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("keyName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    MCRouter.GetInstance().Back();
                    return true;
                }
            }
            else if(e.Key.State == Key.StateType.Up)
            {
                // Any key other than Back, on release, calls StartTimer with 60000 and consumes
                // the event. Releasing Back is not consumed.
                if(e.Key.KeyPressedName != "XF86Back")
                {
                    StartTimer(60000);
                    return true;
                }
            }
            // Reached for Back release, non-Back key down, and any key state other than Down or
            // Up.
            return false;
        }

        /// <summary>
        /// flux button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only a BUTTON_CLICKED event on button index 0 (the single OK button) closes the
            // popup, through the router's Back. Other event types and indices are ignored.
            MCLogger.E("ButtonClicked");

            if (e.EventType == PopupBase.EventTypes.BUTTON_CLICKED)
            {
                if (e.ButtonIndex == 0)
                {
                    MCRouter.GetInstance().Back();
                }
            }
        }

        /// <summary>
        /// Create content area
        /// </summary>
        protected override void RenderContentView()
        {
            // Builds the custom content area, fills the fields for the item or DMR data, then
            // appends the rows for the item's type.
            MCLogger.E("");

            // show custom layout, hide text label --> GetElement("LabelName")
            basePopup.GetElement("Message").Hide();

            // The Message label is hidden before this, so the custom layout takes its place in the
            // popup body.
            customerLayout = new Layout(LayoutTypes.SIMPLE_VBOX);

            // this name is get by tts in
            customerLayout.Name = "InfoPopupLayout";
            // Fills the parent in both directions with no side padding and no gap, so each row
            // sits directly below the previous one.
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.MIDDLE;
            customerLayout.LayoutParam.Padding.Left = 0;
            customerLayout.LayoutParam.Padding.Right = 0;
            customerLayout.LayoutParam.ItemGap = 0;

            // Added to the popup before any rows exist; rows appended later by the builders appear
            // inside it.
            basePopup.AddToCustom(customerLayout);

            // A DMR info popup carries a JsonData object in Param. Every other popup type carries
            // an MCContentBaseModel.
            if (popupParam.Type != MCCommonDefine.PopupType.DmrInforPopup)
            {
                // check item and item type
                itemBase = popupParam.Param as MCContentBaseModel;
                // Either null check returns with the custom layout attached but empty, so no rows
                // and no speech are produced.
                if (itemBase == null)
                {
                    MCLogger.E("null content base model, return");
                    return;
                }
                item = itemBase.ItemData;
                if (item == null)
                {
                    MCLogger.E("null content model, return");
                    return;
                }

                // item.Date is taken as seconds since the Unix epoch. The epoch (a DateTime of
                // unspecified kind, which ToLocalTime treats as UTC) is shifted to local time,
                // then the seconds are added. For example, a Date of 86400 gives one day after the
                // epoch in local time.
                double value = item.Date;
                DateTime standardTime = new DateTime(1970, 1, 1);
                standardTime = standardTime.ToLocalTime();
                standardTime = standardTime.AddSeconds(value);
                strData = MCUtility.GetInstance().GetDateText(standardTime);

                // Judge must follow the strData computation because it copies strData into create.
                Judge(item);

                // Dispatch by media type. A type matched by none of these branches adds no rows
                // and plays no speech.
                if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo || item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto)
                {
                    CreatePhotoInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
                {
                    CreateMusicInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo || item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
                {
                    CreateVideoInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
                {
                    // UHD video reuses the ordinary video layout.
                    MCLogger.E("Show UHD infor window, some infor is null");
                    CreateVideoInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)
                {
                    // Recordings take the item itself because they read program, channel and
                    // synopsis data that Judge does not copy.
                    CreateRecorderInfor(item);
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemApk)
                {
                    CreateApkInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemWps)
                {
                    CreateWpsInfor();
                }
            }
            else
            {
                // The DMR path always uses the music layout. If the parameter is not JsonData, the
                // fields keep their earlier values (null on first use) and the rows are still
                // built.
                MCLogger.E("Check dmr parameter infor");
                JudgeDmrMusic(popupParam.Param);
                CreateMusicInfor();
            }

            MCLogger.E("update parent layout");
        }

        /// <summary>
        /// Create button view
        /// </summary>
        protected override void RenderButtonView()
        {
            // Sets up a single OK button, then applies the focus rule that points at it.
            MCLogger.E("");

            if (basePopup != null)
            {
                MCLogger.E(" set button count and set focus rule");
                basePopup.ButtonCount = 1;
                basePopup.SetButtonText(0, ResourcesMyContents.Resources.COM_SID_OK);
                SetFocusRule();
            }
        }

        /// <summary>
        /// Copies item data into the display fields. Empty strings and zero numbers become " - ",
        /// except size, which becomes "0B". The quality value is mapped to an icon path.
        /// </summary>
        private void Judge(MCContentModel item)
        {
            if (item == null)
            {
                MCLogger.I("error : null item, return");
                return;
            }
            if (string.IsNullOrEmpty(item.DisplayName))
            {
                title = " - ";
            }
            else
            {
                title = item.DisplayName;

            }
            if (string.IsNullOrEmpty(item.Artist))
            {
                artist = " - ";
            }
            else
            {
                artist = item.Artist;

            }
            if (string.IsNullOrEmpty(item.Album))
            {
                album = " - ";
            }
            else
            {
                album = item.Album;
            }
            // A Date of 0 is treated as unset, so the precomputed strData is used only for
            // non-zero dates.
            if (item.Date != 0)
            {
                create = strData;
            }
            else
            {
                create = " - ";
            }
            if (string.IsNullOrEmpty(item.Format))
            {
                format = " - ";
            }
            else
            {
                format = item.Format;
            }
            // A non-zero byte count becomes display text plus a spoken form. A zero size shows
            // "0B", and its spoken form comes from the string "0".
            if (item.Size != 0)
            {
                size = MCUtility.GetInstance().ConvertSizeToText(item.Size);
                // add for "2KB" tts
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS(item.Size.ToString());
            }

            else
            {
                size = "0B";
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS("0");
            }


            // add for "2KB" tts
            MCLogger.E(" ...... infor popup ttsStrSize = [" + ttsStrSize + "]");

            // Both dimensions must be non-zero. For example, Width 1920 and Height 1080 give
            // "1920X1080", while a zero in either dimension gives " - ". The product computed
            // first is only a non-null placeholder before this test.
            resolution = Convert.ToString(item.Height * item.Width);
            if (resolution != null && (item.Height != 0 && item.Width != 0))
            {
                resolution = item.Width + "X" + item.Height;
            }
            else
            {
                resolution = " - ";
            }
            // A non-zero duration is formatted by GetTimeString with the flag false. A zero
            // duration shows " - ".
            if (item.Duration != 0)
            {
                duration = MCUtility.GetInstance().GetTimeString(item.Duration, false);
            }
            else
            {
                duration = " - ";
            }
            if (string.IsNullOrEmpty(item.ChannelNum))
            {
                channel = " - ";
            }
            else
            {
                channel = item.ChannelNum;
            }

            // Only HD, SD and UHD map to an icon. Any other value clears hdIconPath, which makes
            // the recording layouts show the text-only quality row.
            hdValue = item.Hd;
            MCLogger.E(" Judge hdValue = " + hdValue);
            if (hdValue == MCCommonDefine.VideoHDValue.HD)
            {
                hdIconPath = MCResourceController.GetCommonResourcePath("i_icon_info_hd");
            }
            else if (hdValue == MCCommonDefine.VideoHDValue.SD)
            {
                hdIconPath = MCResourceController.GetCommonResourcePath("i_icon_info_sd");
            }
            else if (hdValue == MCCommonDefine.VideoHDValue.UHD)
            {
                hdIconPath = MCResourceController.GetCommonResourcePath("i_icon_info_uhd");
            }
            else
            {
                hdIconPath = "";
            }
            if (string.IsNullOrEmpty(item.Genre))
            {
                genre = " - ";
            }
            else
            {
                genre = item.Genre.ToString();
            }
        }

        /// <summary>
        /// judge DmrMusic
        /// </summary>
        private void JudgeDmrMusic(object obj)
        {
            // Fills the same fields as Judge from a JSON object, reading keys Title, Artist,
            // Album, LastSaved, Format, Size, Duration and Genre. A non-JsonData argument returns
            // with the fields untouched.
            JsonData dmrParam = obj as JsonData;
            if (dmrParam == null)
            {
                MCLogger.I("error : null dmrParam, return");
                return;
            }
            MCLogger.I(string.Format("dmrParam = [{0}]", dmrParam));
            // Each value is converted with ToString, and an empty result becomes " - ". Unlike
            // Judge, LastSaved and Duration are shown exactly as received, without date or time
            // formatting.
            if (string.IsNullOrEmpty(dmrParam["Title"].ToString()))
            {
                title = " - ";
            }
            else
            {
                title = dmrParam["Title"].ToString();
            }
            if (string.IsNullOrEmpty(dmrParam["Artist"].ToString()))
            {
                artist = " - ";
            }
            else
            {
                artist = dmrParam["Artist"].ToString();
            }
            if (string.IsNullOrEmpty(dmrParam["Album"].ToString()))
            {
                album = " - ";
            }
            else
            {
                album = dmrParam["Album"].ToString();
            }
            if (!string.IsNullOrEmpty(dmrParam["LastSaved"].ToString()))
            {
                create = dmrParam["LastSaved"].ToString();
            }
            else
            {
                create = " - ";
            }
            if (string.IsNullOrEmpty(dmrParam["Format"].ToString()))
            {
                format = " - ";
            }
            else
            {
                format = dmrParam["Format"].ToString();
            }
            // Size is parsed as a long with the invariant culture, so a value such as "2048"
            // becomes 2048 for ConvertSizeToText. The raw string goes unchanged to
            // FormatSizeForTTS. An empty value shows "0B".
            if (!string.IsNullOrEmpty(dmrParam["Size"].ToString()))
            {
                size = MCUtility.GetInstance().ConvertSizeToText(long.Parse(dmrParam["Size"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture));
                // add for "2KB" tts
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS(dmrParam["Size"].ToString());
            }
            else
            {
                size = "0B";
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS("0");
            }

            // add for "2KB" tts
            MCLogger.E(" dmr ttsStrSize = [" + ttsStrSize + "]");

            if (!string.IsNullOrEmpty(dmrParam["Duration"].ToString()))
            {
                duration = dmrParam["Duration"].ToString();
            }
            else
            {
                duration = " - ";
            }
            if (string.IsNullOrEmpty(dmrParam["Genre"].ToString()))
            {
                genre = " - ";
            }
            else
            {
                genre = dmrParam["Genre"].ToString();
            }
            MCLogger.I(" genre = [" + genre + "]");
        }

        /// <summary>
        /// Get the location
        /// </summary>
        /// <returns>The location</returns>
        private string getLocation()
        {
            // Builds the location text from the device name and the global folder path stack, then
            // joins them with separators that depend on device type and the IsReversed flag.
            Stack<string> myStack = new Stack<string>();
            string location = "";
            string strName = MCLaunchParamters.GetInstance().DeviceName;
            // The array is sized from GetPathStackDepth. Stack.CopyTo needs it to hold every stack
            // element and writes them top first, so index 0 is the most recently pushed folder.
            string[] strFolderPath = new string[MCGlobal.GetInstance().GetPathStackDepth()];

            myStack = MCGlobal.GetInstance().GetPathStack();
            myStack.CopyTo(strFolderPath, 0);

            // DLNA devices skip the folder path entirely and show only the device name.
            if (MCLaunchParamters.GetInstance().DeviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
            {
                // Reversed order lists folders from the top of the stack down, then the device
                // name, with "<" separators. For example, folders A then B pushed on device Dev
                // give "B / A / Dev", which becomes "B < A < Dev".
                if (MCGlobal.GetInstance().IsReversed == true)
                {
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        strName = " - ";
                    }
                    else
                    {
                        strName = MCLaunchParamters.GetInstance().DeviceName;
                    }
                    for (int i = 0; i < strFolderPath.Length; i++)
                    {
                        MCLogger.E("folder depth[ " + i + "] " + strFolderPath[i]);
                        location += strFolderPath[i];
                        location += " / ";
                    }
                    location += strName;

                    location = replaceAll(location, "/", "<");
                }
                else
                {
                    MCLogger.E("DeviceName = [" + MCLaunchParamters.GetInstance().DeviceName + "]");

                    // In normal order, an empty device name returns " - " at once, without any
                    // folders.
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        location = " - ";
                        return location;
                    }
                    location = MCLaunchParamters.GetInstance().DeviceName;
                    // Walks from the bottom of the stack upward, after the device name. The same
                    // A, B and Dev give "Dev / A / B", which becomes "Dev > A > B".
                    for (int i = strFolderPath.Length - 1; i >= 0; i--)
                    {
                        MCLogger.E("InfoPopupView : depth[ " + i + "] " + strFolderPath[i]);

                        location += " / ";
                        location += strFolderPath[i];
                    }

                    location = replaceAll(location, "/", ">");

                    MCLogger.E("location = [" + location + "]");
                }
            }
            else
            {
                // Returns the device name unchanged, without the " - " substitution used in the
                // other branches.
                location = MCLaunchParamters.GetInstance().DeviceName;
            }
            return location;
        }

        /// <summary>
        /// Replace location split char to remove "/"
        /// </summary>
        /// <returns>The trimmed string with each run of "/" replaced by s2.</returns>
        private string replaceAll(string s, string s1, string s2)
        {
            // A null input gives a single space. Otherwise the text is trimmed and each run of one
            // or more "/" becomes s2, so "Dev // A" with ">" gives "Dev > A". Slashes inside
            // folder names are replaced too.
            if (s == null)
            {
                return " ";
            }

            return Regex.Replace(s.Trim(), @"\/+", s2);
        }

        /// <summary>
        /// Create Photo Infor
        /// </summary>
        public void CreatePhotoInfor()
        {
            // Photo rows are title, created, format, size, resolution and location. The spoken
            // text uses ttsStrSize instead of the displayed size.
            MCLogger.E("");
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_TITLE, title);
            setEachItemInfor(ResourcesMyContents.Resources.TV_SID_CREATED, create);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_RESOLUTION, resolution);
            // Add Location
            CreatInfoLocation();
            // Reads the location field, so CreatInfoLocation must run before this. The text pairs
            // each label with its value, separated by commas, and ends with the button text and
            // the button word.
            voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                + ResourcesMyContents.Resources.COM_SID_TITLE + ", "
                + title + ", "
                + ResourcesMyContents.Resources.TV_SID_CREATED + ", "
                + create + ", "
                + ResourcesMyContents.Resources.COM_SID_FORMAT + ", "
                + format + ", "
                + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                + ttsStrSize + ", "
                + ResourcesMyContents.Resources.COM_SID_RESOLUTION + ", "
                + resolution + ", "
                + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                + location + ", "
                + basePopup.GetButtonText(0) + ", "
                + ResourcesMyContents.Resources.TV_SID_BUTTON;

            // play tts
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Create Apk Infor
        /// </summary>
        public void CreateApkInfor()
        {
            // Apk rows match the photo rows without resolution. The speech follows the same order.
            MCLogger.E("");
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_TITLE, title);
            setEachItemInfor(ResourcesMyContents.Resources.TV_SID_CREATED, create);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            // Add Location
            CreatInfoLocation();

            voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                + ResourcesMyContents.Resources.COM_SID_TITLE + ", "
                + title + ", "
                + ResourcesMyContents.Resources.TV_SID_CREATED + ", "
                + create + ", "
                + ResourcesMyContents.Resources.COM_SID_FORMAT + ", "
                + format + ", "
                + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                + ttsStrSize + ", "
                + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                + location + ", "
                + basePopup.GetButtonText(0) + ", "
                + ResourcesMyContents.Resources.TV_SID_BUTTON;
            // play tts
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Create Wps Infor
        /// </summary>
        public void CreateWpsInfor()
        {
            // Wps rows are title, created, size and location. The spoken text also includes the
            // format label and value.
            MCLogger.E("");
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_TITLE, title);
            setEachItemInfor(ResourcesMyContents.Resources.TV_SID_CREATED, create);
            setEachItemInfor(ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            // Add Location
            CreatInfoLocation();

            voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                + ResourcesMyContents.Resources.COM_SID_TITLE + ", "
                + title + ", "
                + ResourcesMyContents.Resources.TV_SID_CREATED + ", "
                + create + ", "
                + ResourcesMyContents.Resources.COM_SID_FORMAT + ", "
                + format + ", "
                + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                + ttsStrSize + ", "
                + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                + location + ", "
                + basePopup.GetButtonText(0) + ", "
                + ResourcesMyContents.Resources.TV_SID_BUTTON;
            // play tts
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Create Music Infor
        /// </summary>
        public void CreateMusicInfor()
        {
            // Used for music items and for every DMR popup. Rows are title, artist, album, genre,
            // duration, last saved, format, size and location.
            MCLogger.E("Create Music Infor");
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_TITLE, title);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_ARTIST, artist);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_ALBUM, album);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_GENRE, genre);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_DURATION, duration);
            setEachItemInfor(ResourcesMyContents.Resources.TV_SID_LAST_SAVED_NOT, create);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            // Add Location
            CreatInfoLocation();
            voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                + ResourcesMyContents.Resources.COM_SID_TITLE + ", "
                + title + ", "
                + ResourcesMyContents.Resources.COM_SID_ARTIST + ", "
                + artist + ", "
                + ResourcesMyContents.Resources.COM_SID_ALBUM + ", "
                + album + ", "
                + ResourcesMyContents.Resources.COM_SID_GENRE + ", "
                + genre + ", "
                + ResourcesMyContents.Resources.COM_SID_DURATION + ", "
                + duration + ", "
                + ResourcesMyContents.Resources.TV_SID_LAST_SAVED_NOT + ", "
                + create + ", "
                + ResourcesMyContents.Resources.COM_SID_FORMAT + ", "
                + format + ", "
                + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                + ttsStrSize + ", "
                + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                + location + ", "
                + basePopup.GetButtonText(0) + ", "
                + ResourcesMyContents.Resources.TV_SID_BUTTON;
            // play tts
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Create Video Infor
        /// </summary>
        public void CreateVideoInfor()
        {
            // Used for video, 360 video and UHD video. Rows are title, duration, last saved,
            // format, size, resolution and location.
            MCLogger.E("Create Video Infor");

            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_TITLE, title);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_DURATION, duration);
            setEachItemInfor(ResourcesMyContents.Resources.TV_SID_LAST_SAVED_NOT, create);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            setEachItemInfor(ResourcesMyContents.Resources.COM_SID_RESOLUTION, resolution);
            // Add Location
            CreatInfoLocation();
            voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                + ResourcesMyContents.Resources.COM_SID_TITLE + ", "
                + title + ", "
                + ResourcesMyContents.Resources.COM_SID_DURATION + ", "
                + duration + ", "
                + ResourcesMyContents.Resources.TV_SID_LAST_SAVED_NOT + ", "
                + create + ", "
                + ResourcesMyContents.Resources.COM_SID_FORMAT + ", "
                + format + ", "
                + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                + ttsStrSize + ", "
                + ResourcesMyContents.Resources.COM_SID_RESOLUTION + ", "
                + resolution + ", "
                + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                + location + ", "
                + basePopup.GetButtonText(0) + ", "
                + ResourcesMyContents.Resources.TV_SID_BUTTON;
            // play tts
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Create Info Location
        /// </summary>
        private void CreatInfoLocation()
        {
            // Stores the location in the field, not a local, because the voice text built
            // afterwards reads it from there.
            location = getLocation();
            setEachItemInfor(ResourcesMyContents.Resources.SID_LOCATION_GUIDE, location);
        }

        /// <summary>
        /// Create Recorder Infor
        /// </summary>
        public void CreateRecorderInfor(MCContentModel item)
        {
            // Only a TvMode exactly equal to "ATV" uses the analog layout. Every other value,
            // including a different letter case, goes to the DTV layout.
            if (item.TvMode.Equals("ATV"))
            {
                MCLogger.E("ChannelType = 1, ATV info");
                RenderATVCommonInfor();
            }
            else
            {
                MCLogger.E("ChannelType = 2, DTV info");
                RenderDTVCommonInfor(item);
            }

        }

        /// <summary>
        /// Render DTV File Recording infor
        /// </summary>
        private void RenderDTVCommonInfor(MCContentModel item)
        {
            // Builds the recording rows: one joined info line, quality, size and location. These
            // are followed by an optional guidance row and synopsis text, and the speech mirrors
            // that content.
            MCLogger.E("");

            MCLogger.E("hdValue = " + hdValue + "  hdIconPath = " + hdIconPath);

            string dispInfo, ttsHdQualityInfo;
            // Kept in a local, so the location field used by the other layouts is not changed
            // here.
            string TempLocation = getLocation();
            DateTime newTimeStamp;

            // ModifiedMonth must be exactly eight digits in year, month, day order. Any other
            // shape makes ParseExact throw a FormatException before any row is added.
            newTimeStamp = DateTime.ParseExact(item.ModifiedMonth, "yyyyMMdd", global::System.Globalization.CultureInfo.CurrentCulture);

            //Title, TV mode, signal type, channel number/name, date
            dispInfo = item.ProgramTitle
                + "  |  "
                + item.TvMode
                + "  |  "
                + item.SignalType
                + "  |  "
                + item.ChannelNum
                + "  |  "
                + item.ChannelName
                + "  |  "
                + MCUtility.GetInstance().GetDateText(newTimeStamp);

            // Program title, TV mode, signal type, channel number, channel name and date share one
            // row, separated by "  |  ".
            SetPvrItemInfor(dispInfo);

            // With no icon path, the quality row shows the label followed by " -". Otherwise it
            // shows the label followed by the icon image, drawn by SetPvrItemInfor from
            // hdIconPath.
            if (string.IsNullOrEmpty(hdIconPath))
            {
                MCLogger.E("hdIconPath is null");
                ttsHdQualityInfo = ResourcesMyContents.Resources.TV_SID_QUALITY + " -";
                SetPvrItemInfor(ttsHdQualityInfo);
            }
            else
            {
                ttsHdQualityInfo = ResourcesMyContents.Resources.TV_SID_QUALITY;
                SetPvrItemInfor(ttsHdQualityInfo, true);

            }


            // Shows the displayed size text. The speech below uses ttsStrSize instead.
            SetPvrItemInfor((ResourcesMyContents.Resources.TV_SID_SIZE_COLON + " " + size));
            SetPvrItemInfor((ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ": " + TempLocation));

            //set synopsis
            synopsis = new Layout(LayoutTypes.SIMPLE_VBOX);
            synopsis.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // The synopsis block is added after the rows, so it appears below them. Its height is
            // fixed by POPUP_SYNOPSIS_HEIGHT.
            synopsis.UnitSizeHeight = MCOSDDefines.POPUP_SYNOPSIS_HEIGHT;
            synopsis.LayoutParam.Padding.Left = 2;
            synopsis.LayoutParam.ItemGap = 0;
            customerLayout.Add(synopsis);

            MCLogger.E("item.Guidance: " + item.Guidance);
            MCLogger.E("item.Synopsis: " + item.Synopsis);

            // The guidance row, a 3 by 3 icon plus a text box, is created only for a non-empty
            // Guidance. The row is updated once both children are added.
            if (item.Guidance == null || item.Guidance == "")
            {
                MCLogger.E("item.Guidance is null");
            }
            else
            {
                contentTextContainer = new Layout(LayoutTypes.FIXED_HBOX);
                contentTextContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                contentTextContainer.LayoutParam.Align = Aligns.VCENTER;
                contentTextContainer.LayoutParam.ItemGap = 2;
                contentTextContainer.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
                synopsis.Add(contentTextContainer);

                ImageBox imgBox = new ImageBox(MCResourceController.GetCommonResourcePath("i_icon_info_guidance"));
                imgBox.BackgroundColor = Color.Transparent;
                imgBox.UnitSize = new UnitSize(3, 3);
                contentTextContainer.Add(imgBox);

                TextBox textBoxC = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(MCOSDDefines.POPUP_CONTENT_WIDTH, MCOSDDefines.POPUP_ITEM_HEIGHT),
                    VerticalAlign = VerticalAlignment.Center,
                    Text = item.Guidance,
                    PointSize = Constant.T24,
                    ThemeTextColorPreset = "CP_Info1100",
                };
                contentTextContainer.Add(textBoxC);
                contentTextContainer. Update();
            }

            // The synopsis text area is created only for a non-empty Synopsis. It scrolls one step
            // at a time and keeps its natural height inside the fixed-height container.
            if (item.Synopsis == null || item.Synopsis == "")
            {
                MCLogger.E("item.Synopsis is null");
            }
            else
            {
                //set content information
                SynopsisText = new TextArea("C_TextArea_02");
                SynopsisText.Text = item.Synopsis;
                SynopsisText.ScrollType = TextArea.ScrollTypes.SINGLE_STEP;
                SynopsisText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                SynopsisText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;

                // The text element may be null, so the point size is set only when it exists.
                if (SynopsisText.GetTextElement() != null)
                {
                    SynopsisText.GetTextElement().PointSize = Constant.T24;
                }
                synopsis.Add(SynopsisText);
            }

            // Turns the display separators into commas for speech. For example, "News  |  DTV"
            // becomes "News, DTV".
            string VoiceString = dispInfo.Replace("  |  ", ", ");

            //play Dynamic Voice
            if (string.IsNullOrEmpty(item.Synopsis))
            {
                voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                    + VoiceString + ", "
                    + ttsHdQualityInfo + ", "
                    + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                    + ttsStrSize + ", "
                    + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                    + TempLocation + ", "
                    + item.Guidance + ", "
                    + basePopup.GetButtonText(0) + ", "
                    + ResourcesMyContents.Resources.TV_SID_BUTTON;
            }
            else
            {
                voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                    + VoiceString + ", "
                    + ttsHdQualityInfo + ", "
                    + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                    + ttsStrSize + ", "
                    + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                    + TempLocation + ", "
                    + item.Guidance + ", "
                    + SynopsisText.Text + ", "
                    + basePopup.GetButtonText(0) + ", "
                    + ResourcesMyContents.Resources.TV_SID_BUTTON;
            }

            //play tts
            MCTts.Play(voiceText);
        }


        /// <summary>
        /// Render ATV File Recording infor
        /// </summary>
        private void RenderATVCommonInfor()
        {
            // Analog recordings show title, date, quality, size and location. They use the title
            // and create fields from Judge rather than program or channel data.
            MCLogger.I("");

            string ttsHdQualityInfo;
            string TempLocation = getLocation();

            //Title, Date
            SetPvrItemInfor((ResourcesMyContents.Resources.COM_SID_TITLE + ": " + title));
            SetPvrItemInfor((ResourcesMyContents.Resources.COM_SID_DATE + ": " + create));

            // Same quality rule as the DTV layout: text with " -" when there is no icon path,
            // otherwise the label plus the icon.
            if (string.IsNullOrEmpty(hdIconPath))
            {
                MCLogger.E("hdIconPath is null");
                ttsHdQualityInfo = ResourcesMyContents.Resources.TV_SID_QUALITY + " -";
                SetPvrItemInfor(ttsHdQualityInfo);
            }
            else
            {
                ttsHdQualityInfo = ResourcesMyContents.Resources.TV_SID_QUALITY;
                SetPvrItemInfor(ttsHdQualityInfo, true);

            }
            SetPvrItemInfor((ResourcesMyContents.Resources.TV_SID_SIZE_COLON + " " + size));
            SetPvrItemInfor((ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ": " + TempLocation));

            //play Dynamic Voice
            voiceText = ResourcesMyContents.Resources.COM_TEXT_INFORMATION_P + ", "
                + ResourcesMyContents.Resources.COM_SID_TITLE + ", "
                + title + ", "
                + ResourcesMyContents.Resources.COM_SID_DATE + ", "
                + create + ", "
                + ttsHdQualityInfo + ", "
                + ResourcesMyContents.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", "
                + ttsStrSize + ", "
                + ResourcesMyContents.Resources.SID_LOCATION_GUIDE + ", "
                + TempLocation + ", "
                + basePopup.GetButtonText(0) + ", "
                + ResourcesMyContents.Resources.TV_SID_BUTTON;
            //play Dynamic Voice                     
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// The setPvrItemInfor function set the pvr infor
        /// </summary>
        /// <param name="Info">infor</param>
        /// <param name="showimage">showimage</param>
        public void SetPvrItemInfor(string Info, bool showimage = false)
        {
            // Appends one full-width row to customerLayout. With showimage true, the text box is
            // sized to the measured text width at T32 so the quality icon sits right after it. The
            // icon is read from hdIconPath, so Judge must run first.
            MCLogger.E("");
            MCLogger.E("dispInfo: " + Info);
            itemBg = new Layout(LayoutTypes.FIXED_HBOX) { Name = "itemLayout" };
            itemBg.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
            itemBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            itemBg.LayoutParam.ItemGap = 0;
            itemBg.LayoutParam.Padding.Left = 1;
            customerLayout.Add(itemBg);

            if (showimage)
            {
                int width = MCUtility.GetInstance().GetTextWidth(Info, Constant.T32);
                TextBox text = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(width, MCOSDDefines.POPUP_ITEM_HEIGHT),
                    Text = Info,
                    ThemeTextColorPreset = "CP_Info1100",
                    TextWeight = "QuavilorOneUI_400",
                    PointSize = Constant.T32,
                };
                itemBg.Add(text);

                ImageBox imgbox = new ImageBox(hdIconPath);
                imgbox.ScaleType = ImageBox.ScaleTypes.STRETCH_XY;
                // The icon is a square, with POPUP_COLON_WIDTH used for both width and height.
                imgbox.UnitSize = new UnitSize(MCOSDDefines.POPUP_COLON_WIDTH, MCOSDDefines.POPUP_COLON_WIDTH);
                itemBg.Add(imgbox);
            }
            else
            {
                // Without an image, the single text box stretches to fill the row's width.
                TextBox text = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT,
                    Text = Info,
                    ThemeTextColorPreset = "CP_Info1100",
                    TextWeight = "QuavilorOneUI_400",
                    PointSize = Constant.T32,
                };
                text.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                itemBg.Add(text);
            }
        }

        /// <summary>
        /// The setEachItemInfor function set the popup info
        /// </summary>
        /// <param name="Info">infor</param>
        /// <param name="dispInfo">display infor</param>
        public void setEachItemInfor(string Info, string dispInfo)
        {
            // Appends one row of three text boxes to customerLayout: the label, a localized colon
            // and the value. Their weights come from POPUP_TITLE_WIDTH, POPUP_COLON_WIDTH and
            // POPUP_CONTENT_WIDTH, and the value is aligned to the start.
            MCLogger.E("dispInfo: " + dispInfo);
            itemBg = new Layout(LayoutTypes.FIXED_HBOX) { Name = "itemLayout" };
            itemBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            itemBg.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
            // Children are arranged from left to right in the order added, so the label comes
            // before the colon and the colon before the value.
            itemBg.LayoutParam.Rearrange = RearrangeRules.TO_RIGHT;
            itemBg.LayoutParam.Padding.Left = 0;
            itemBg.LayoutParam.ItemGap = 0;
            customerLayout.Add(itemBg);

            TextBox titleBox = new TextBox("C_TextBoxSingleLine_01");
            titleBox.Text = Info;
            titleBox.TextWeight = "QuavilorOneUI_500";
            titleBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            titleBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            titleBox.LayoutParam.Weight = MCOSDDefines.POPUP_TITLE_WIDTH;
            itemBg.Add(titleBox);

            TextBox midBox = new TextBox("C_TextBoxSingleLine_01");
            midBox.Text = ResourcesMyContents.Resources.COM_SID_COLON;
            midBox.TextWeight = "QuavilorOneUI_500";
            midBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            midBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            midBox.LayoutParam.Weight = MCOSDDefines.POPUP_COLON_WIDTH;
            itemBg.Add(midBox);

            TextBox dispBox = new TextBox("C_TextBoxSingleLine_01");
            dispBox.Text = dispInfo;
            dispBox.TextWeight = "QuavilorOneUI_500";
            dispBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            dispBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            dispBox.LayoutParam.Weight = MCOSDDefines.POPUP_CONTENT_WIDTH;
            dispBox.HorizontalAlign = HorizontalAlignment.Begin;
            itemBg.Add(dispBox);
        }
    }
}
