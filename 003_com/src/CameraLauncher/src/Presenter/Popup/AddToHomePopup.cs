/*
 * Shows a dimmed popup that introduces one camera-based app with a title, icon, name and
 * description, plus Run app and Add to Home buttons and a do-not-show-again checkbox. The
 * constructor builds the view tree once; Show swaps in another CameraService and refreshes the
 * texts from its LabelName. Clicks launch the app, or add it to home when installed, and write the
 * checkbox state to a local file only when it is checked. Text-to-speech reads everything on the
 * first button focus change after each opening. Back or a primary touch release closes the popup
 * and restores earlier focus.
 */
using CameraLauncherTextResource.res;
using LitJson;
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using com.quavilor.tv.CameraLauncher;
using CameraLauncher.src.service;

namespace CameraLauncher.src.Presenter.Popup
{
    public class AddtoHomePopup : Component
    {
        /// <summary>
        /// View tree: popupLayout (root) holds popupBottom, whose custom area holds centerLayout;
        /// centerLayout holds centerHeadLayout (icon box and text box) above checkBoxLayout
        /// (checkbox tile).
        /// </summary>
        private Layout popupLayout = null;
        private Layout centerHeadLayout = null;
        private Layout centerLayout = null;
        private Layout rightTextBoxLayout = null;
        private Layout checkBoxLayout = null;
        private Layout leftImageBoxLayout = null;

        /// <summary>
        /// Supplies the popup title and the two buttons; button indices follow the ButtonType enum.
        /// </summary>
        private PopupBottom popupBottom = null;
        private ImageBox imageBox = null;
        /// <summary>
        /// The do-not-show-again checkbox; its Checked state decides whether a button click writes
        /// to the local file, and Hide clears it.
        /// </summary>
        private TextTileSingleLine textTileSingleLine;

        private TextBox appName;
        private TextBox appInformation;
        /// <summary>
        /// True until the first button focus change after construction or Hide; that first change
        /// reads the whole popup instead of just the button name.
        /// </summary>
        private bool isFirstEnter;

        /// <summary>
        /// View to refocus on close; captured in the constructor and again in each Show, so it
        /// refers to whatever had focus when the popup last opened.
        /// </summary>
        private View previousFocus = null;
        /// <summary>
        /// Source of every shown text, icon, id and launch option; all handlers read it when they
        /// run, so a later Show changes what they act on.
        /// </summary>
        private CameraService serviceData = null;
        /// <summary>
        /// Attached to popupLayout in RenderRootView and detached and disposed in DestroyView.
        /// </summary>
        private TapGestureDetector tapGestureDetector = null;

        public AddtoHomePopup(CameraService appData)
        {
            // Starts true so the first focus change reads the full message.
            isFirstEnter = true;
            serviceData = appData;
            // Captured before RenderRootView and RenderMainLayout run, so it refers to the view
            // that had focus before the popup existed.
            previousFocus = FocusManager.Instance.GetCurrentFocusView();
            // The root must exist first: RenderMainLayout adds popupBottom to popupLayout, and
            // leftImageBox reads serviceData.IconName, so serviceData must also be set by now.
            RenderRootView();
            RenderMainLayout();
        }
        /// <summary>
        /// Builds one comma-separated TTS string in the same order as the screen: category title,
        /// app name, description, checkbox label, then the Run app button. For "Google Meet" this
        /// is the video-call title, the Google Meet name, its description, then the two common
        /// parts. An unmatched LabelName skips the switch, so the string begins with a comma and
        /// only the common parts are read.
        /// </summary>
        private void ReadAllMessage()
        {
            string readText = "";
            switch (serviceData.LabelName)
            {
                case "Quavilor Video Call":
                    readText += Resources.TV_SID_CE_CCOCT_W7_VIDOE_CALL;
                    readText += ",";
                    readText += Resources.TV_SID_VC_CCAUG_SERVICE_NAME;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCOCT_EXPERIENCE_NEW_VIDEO_CALL_MSG;
                    break;
                case "Google Meet":
                    readText += Resources.TV_SID_CE_CCOCT_W7_VIDOE_CALL;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_GOOGLE_MEET;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_GOOGLE_MEET_IS_A_HIGH_QUALITY_VIDEO_CALLING_APP;
                    break;
                case "Multi View(Preset)":
                    readText += Resources.TV_SID_CE_CCOCT_W7_WORKOUT;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCSEP_MULTI_VIEW_PRESET;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CBNOV_CHECK_POSTURE_VIEWING_WORKOUT_CONTENT_KR_23;
                    break;
                case "Quavilor Health":
                    readText += Resources.TV_SID_CE_CCOCT_W7_WORKOUT;
                    readText += ",";
                    readText += Resources.TV_SID_HEALTH_CAFEB_QUAVILOR_HEATH;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_IMPROVE_WORKOUT_PERFORMANCE_FEEDBACK;
                    break;
                case "Goodoc":
                    readText += Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_GOODOC;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_MEET_YOUR_DOCTOR_ON_YOUR_TV;
                    break;
                case "HealthTap":
                    readText += Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_HEALTH_TAP;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_MEET_YOUR_DOCTOR_ON_YOUR_TV;
                    break;
                case "Health Monitor":
                    readText += Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                    readText += ",";
                    readText += Resources.TV_SID_SV_CCNOV_SCREENVITALS;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_CONVENIENTLY_CHECK_VITAL_SIGNS_WITH_CAMERA;
                    break;
                // Title and name use the same resource here, as in UpdatePopupInfo, so the gesture
                // word is spoken twice.
                case "Learn Gesture Functions":
                    readText += Resources.TV_SID_GESTURE;
                    readText += ",";
                    readText += Resources.TV_SID_GESTURE;
                    readText += ",";
                    readText += Resources.TV_SID_CE_CCAUG_RUN_FAVORITE_FEATURES_BY_USING_SIMPLE_GESTURES;
                    break;
            }

            // Common tail for every label: the checkbox text, then the Run app button, matching
            // the button focused on open.
            readText += ",";
            readText += Resources.TV_SID_CE_CCAUG_DO_NOT_SHOW_AGAIN;
            readText += ",";
            readText += Resources.TV_SID_CE_CCAUG_RUN_APP + " " + Resources.TV_SID_BUTTON;

            Singleton<TtsService>.GetInstance().TtsPlay(readText);
        }
        ~AddtoHomePopup()
        {
        }

        /// <summary>
        /// Replaces serviceData before UpdatePopupInfo so the new texts come from the new app.
        /// Focus is re-captured so closing returns to the view focused at this opening. Run app is
        /// refocused because the index may still point at Add to Home from a previous opening.
        /// </summary>
        public void Show(CameraService Apptype)
        {
            serviceData = Apptype;
            UpdatePopupInfo();
            previousFocus = FocusManager.Instance.GetCurrentFocusView();
            popupBottom.FocusedButtonIndex = (int)ButtonType.RunAppBtn;

            popupLayout.Show();
        }
        /// <summary>
        /// Resets the checkbox and the first-entry flag so the next Show starts unchecked and reads
        /// the whole message again. Focus is not restored here; the Back and touch handlers call
        /// ChangeFocusToPrevious after it.
        /// </summary>
        public void Hide()
        {
            textTileSingleLine.Checked = false;
            isFirstEnter = true;
            popupLayout.Hide();
        }
        private void RenderRootView()
        {
            // Root of the popup on the window's default layer; the dim background chip covers the
            // area behind the popup body.
            this.popupLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.ABSOLUTE)
            {
                Name = "addhome_popupLayout"
            };
            popupLayout.ThemeBackgroundColorChip = "CC_Dim50";
            popupLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UIComponent;
            popupLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UIComponent;
            popupLayout.LayoutParam.Align = Aligns.CENTER;

            popupLayout.LayoutParam.ExpandWidthToUIArea = true;

            // Back keys and touches on the root close the popup; these handlers are removed again
            // in DestroyKeyevent.
            popupLayout.KeyEvent += OnKeyEvent;
            popupLayout.TouchEvent += OnPopupLayoutTouchEvent;
            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.Attach(popupLayout);
        }
        /// <summary>
        /// ButtonCount 2 matches the two ButtonType values, with index 0 (RunAppBtn) and index 1
        /// (AddtoHomeBtn) labelled by SetButtonText.
        /// </summary>
        private void RenderMainLayout()
        {
            popupBottom = new PopupBottom("P_PopupLargeBottom_01")
            {
                Name = "addhome_popupBottom"
            };
            popupBottom.ButtonCount = 2;

            popupBottom.UnitSizeHeight = 97;
            popupBottom.UnitSizeWidth = 159;
            popupBottom.SetButtonText((int)ButtonType.RunAppBtn, Resources.TV_SID_CE_CCAUG_RUN_APP);
            popupBottom.SetButtonText((int)ButtonType.AddtoHomeBtn, Resources.COM_TV_SID_ADD_TO_HOME);
            popupBottom.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ConstrainByParent;
            popupBottom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ConstrainByParent;
            popupBottom.ButtonEvent += OnPopupButtonEvent;
            popupLayout.Add(popupBottom);

            // The center children must exist before UpdatePopupInfo, which writes to appName,
            // appInformation and imageBox.
            RenderCenterLayout();
            UpdatePopupInfo();
            popupLayout.UpdateLayout();
            // Run app gets initial focus, which ReadAllMessage's closing words also describe.
            popupBottom.FocusedButtonIndex = (int)ButtonType.RunAppBtn;
        }
        /// <summary>
        /// centerLayout fills popupBottom's custom area and stacks the head row (icon and texts)
        /// above the footer row (checkbox).
        /// </summary>
        private void RenderCenterLayout()
        {
            this.centerLayout = new Layout(LayoutTypes.ABSOLUTE)
            {
                Name = "addhome_centerLayout"
            };
            centerLayout.LayoutParam.Align = Aligns.CENTER;
            centerLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            centerLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;

            popupBottom.AddToCustom(centerLayout);


            RenderCenterHeadLayout();
            RenderCenterFooterLayout();
        }
        /// <summary>
        /// Horizontal row whose widths add up to its own: 8 left padding + 38 icon + 5 gap + 89
        /// text + 9 right padding = 149. Its height works the same way: 8 top padding + 38 row =
        /// 46.
        /// </summary>
        private void RenderCenterHeadLayout()
        {
            this.centerHeadLayout = new Layout(LayoutTypes.HLAYOUT)
            {
                Name = "addhome_centerHeadLayout"
            };
            centerHeadLayout.UnitSizeHeight = 46;
            centerHeadLayout.UnitSizeWidth = 149;
            centerHeadLayout.LayoutParam.ItemGap = 5;
            centerHeadLayout.LayoutParam.Padding.Top = 8;
            centerHeadLayout.LayoutParam.Padding.Left = 8;
            centerHeadLayout.LayoutParam.Padding.Right = 9;
            centerHeadLayout.LayoutParam.Rearrange = RearrangeRules.ALIGN_CENTER;

            centerHeadLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            centerHeadLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ConstrainByParent;
            centerLayout.Add(centerHeadLayout);

            RenderCenterLeftLayout();
            RenderCenterRightLayout();
        }


        /// <summary>
        /// 38 by 38 box for the app icon, the left item of the head row.
        /// </summary>
        private void RenderCenterLeftLayout()
        {
            this.leftImageBoxLayout = new Layout(LayoutTypes.ABSOLUTE)
            {
                Name = "addhome_leftImageBoxLayout"
            };
            leftImageBoxLayout.UnitSizeHeight = 38;
            leftImageBoxLayout.UnitSizeWidth = 38;
            leftImageBoxLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ConstrainByParent;
            leftImageBoxLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ConstrainByParent;

            centerHeadLayout.Add(leftImageBoxLayout);

            leftImageBox();
        }
        /// <summary>
        /// Sets the icon from serviceData.IconName at construction; UpdatePopupInfo sets it again
        /// for recognised labels. With the Relative policy, the corner radius values are fractions
        /// of the box size, not pixels.
        /// </summary>
        private void leftImageBox()
        {
            this.imageBox = new ImageBox()
            {
                Name = "addhome_leftImageBox"
            };

            imageBox.UnitSize = new UnitSize(38, 38);
            imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
            imageBox.CornerRadius = new Vector4(0.045454547f, 0.045454547f, 0.045454547f, 0.045454547f);
            imageBox.CornerRadiusPolicy = Tizen.NUI.VisualTransformPolicyType.Relative;

            imageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

            leftImageBoxLayout.Add(imageBox);

        }
        /// <summary>
        /// 89 units wide, the space left in the head row after the icon, gap and padding; holds the
        /// name above the description.
        /// </summary>
        private void RenderCenterRightLayout()
        {
            //Center right text layout
            this.rightTextBoxLayout = new Layout(LayoutTypes.ABSOLUTE)
            {
                Name = "addhome_rightTextBoxLayout"
            };
            rightTextBoxLayout.UnitSizeHeight = 38;
            rightTextBoxLayout.UnitSizeWidth = 89;
            rightTextBoxLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ConstrainByParent;
            rightTextBoxLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ConstrainBySibling;

            centerHeadLayout.Add(rightTextBoxLayout);

            RenderCenterRightUp();
            RenderCenterRightDown();
        }
        /// <summary>
        /// Creates the name box only while appName is null, so a second call never adds a second
        /// box; text is filled later by UpdatePopupInfo.
        /// </summary>
        private void RenderCenterRightUp()
        {
            if (appName == null)
            {
                appName = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "addhome_appName"
                };

                appName.UnitSize = new UnitSize(89, 10);
                appName.ThemeTextColorChip = "CC_Basic1100";
                appName.OverflowOption = 3;
                appName.PointSize = Constant.T44;
                appName.TextWeight = Constants.TEXT_FONTFAMILY_ONE600;
                appName.VerticalAlign = VerticalAlignment.Center;
                appName.HorizontalAlign = HorizontalAlignment.Begin;

                appName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                appName.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ConstrainByParent;

                rightTextBoxLayout.Add(appName);
            }
        }
        /// <summary>
        /// Description box, created only while appInformation is null; like appName, its text comes
        /// from UpdatePopupInfo.
        /// </summary>
        private void RenderCenterRightDown()
        {
            if (appInformation == null)
            {
                appInformation = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "addhome_appInformation"
                };

                appInformation.UnitSize = new UnitSize(89, 30);
                appInformation.ThemeTextColorChip = "CC_Basic170";
                appInformation.OverflowOption = 2;
                appInformation.PointSize = Constant.T24;
                appInformation.TextWeight = Constants.TEXT_FONTFAMILY_ONE400;
                appInformation.VerticalAlign = VerticalAlignment.Top;
                appInformation.HorizontalAlign = HorizontalAlignment.Begin;

                appInformation.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                appInformation.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ConstrainByParent;

                rightTextBoxLayout.Add(appInformation);
            }
        }
        /// <summary>
        /// Footer row, the same 149 width as the head row and centered under it.
        /// </summary>
        private void RenderCenterFooterLayout()
        {
            this.checkBoxLayout = new Layout(LayoutTypes.HLAYOUT)
            {
                Name = "addhome_checkBoxLayout"
            };
            checkBoxLayout.UnitSizeHeight = 12;
            checkBoxLayout.UnitSizeWidth = 149;
            checkBoxLayout.LayoutParam.Align = Aligns.CENTER;

            centerLayout.Add(checkBoxLayout);

            RenderFooter();
        }
        /// <summary>
        /// Builds the checkbox tile with its label and hides the tile's image. Keys (Return) and
        /// pointer execute both toggle Checked. Focus gained reads the label aloud.
        /// </summary>
        private void RenderFooter()
        {

            this.textTileSingleLine = new TextTileSingleLine("C_TextTileSingleLine_04", true)
            {
                Name = "addhome_textTileSingleLine"
            };

            textTileSingleLine.UnitSizeHeight = 9;
            textTileSingleLine.UnitSizeWidth = 40;
            textTileSingleLine.CheckBoxVisibility = true;
            textTileSingleLine.MainText = Resources.TV_SID_CE_CCAUG_DO_NOT_SHOW_AGAIN;

            // The inner elements are looked up by name and cast; each is styled only if it exists
            // with the expected type.
            var mainText = textTileSingleLine.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                mainText.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                mainText.TextWeight = Constants.TEXT_FONTFAMILY_ONE600;
                mainText.MinimumUnitSize = new UnitSize(27, 9);
                mainText.MaximumUnitSize = new UnitSize(122, 9);


            }

            var mainImage = textTileSingleLine.GetElement("MainImage") as ImageBox;
            if (mainImage != null)
            {
                mainImage.Hide();
            }

            textTileSingleLine.DefaultFocusMotionEnabled = true;
            textTileSingleLine.Focusable = true;
            // Starts unchecked; Hide resets it the same way on each close.
            textTileSingleLine.Checked = false;
            textTileSingleLine.KeyEvent += CheckBox_KeyEvent;
            textTileSingleLine.FocusGained += (object sender, EventArgs e) =>
            {
                Singleton<TtsService>.GetInstance().TtsPlay(Resources.TV_SID_CE_CCAUG_DO_NOT_SHOW_AGAIN);
            };
            textTileSingleLine.Execute += OnTextTileSingleLineExecute;

            checkBoxLayout.Add(textTileSingleLine);
        }

        /// <summary>
        /// Maps serviceData.LabelName to a title, name, description and icon. The guard skips the
        /// call before popupBottom exists. A label not listed leaves every field as it was, so the
        /// popup keeps the previous app's texts. An unlisted label at construction leaves the texts
        /// unset, while leftImageBox has already set the icon.
        /// </summary>
        public void UpdatePopupInfo()
        {
            if (popupBottom == null) return;
            switch (serviceData.LabelName)
            {
                case "Quavilor Video Call":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_VIDOE_CALL;
                        appName.Text = Resources.TV_SID_VC_CCAUG_SERVICE_NAME;
                        appInformation.Text = Resources.TV_SID_CE_CCOCT_EXPERIENCE_NEW_VIDEO_CALL_MSG;

                        // The icon path is rebuilt in every case, because Show may have swapped in
                        // a CameraService with a different IconName.
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "Google Meet":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_VIDOE_CALL;
                        appName.Text = Resources.TV_SID_CE_CCAUG_GOOGLE_MEET;
                        appInformation.Text = Resources.TV_SID_CE_CCAUG_GOOGLE_MEET_IS_A_HIGH_QUALITY_VIDEO_CALLING_APP;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "Multi View(Preset)":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_WORKOUT;
                        appName.Text = Resources.TV_SID_CE_CCSEP_MULTI_VIEW_PRESET;
                        appInformation.Text = Resources.TV_SID_CE_CBNOV_CHECK_POSTURE_VIEWING_WORKOUT_CONTENT_KR_23;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "Quavilor Health":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_WORKOUT;
                        appName.Text = Resources.TV_SID_HEALTH_CAFEB_QUAVILOR_HEATH;
                        appInformation.Text = Resources.TV_SID_CE_CCAUG_IMPROVE_WORKOUT_PERFORMANCE_FEEDBACK;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "Goodoc":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                        appName.Text = Resources.TV_SID_CE_CCAUG_GOODOC;
                        appInformation.Text = Resources.TV_SID_CE_CCAUG_MEET_YOUR_DOCTOR_ON_YOUR_TV;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "HealthTap":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                        appName.Text = Resources.TV_SID_CE_CCAUG_HEALTH_TAP;
                        appInformation.Text = Resources.TV_SID_CE_CCAUG_MEET_YOUR_DOCTOR_ON_YOUR_TV;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "Health Monitor":
                    {
                        popupBottom.TitleText = Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                        appName.Text = Resources.TV_SID_SV_CCNOV_SCREENVITALS;
                        appInformation.Text = Resources.TV_SID_CE_CCAUG_CONVENIENTLY_CHECK_VITAL_SIGNS_WITH_CAMERA;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
                case "Learn Gesture Functions":
                    {
                        popupBottom.TitleText = Resources.TV_SID_GESTURE;
                        appName.Text = Resources.TV_SID_GESTURE;
                        appInformation.Text = Resources.TV_SID_CE_CCAUG_RUN_FAVORITE_FEATURES_BY_USING_SIMPLE_GESTURES;
                        imageBox.ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, serviceData.IconName);
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs only when the sender is a PopupBase. ButtonIndex is cast directly to ButtonType, so
        /// index 0 is Run app and 1 is Add to Home. Other event types are ignored.
        /// </summary>
        private void OnPopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase popupBase = sender as PopupBase;
            if (popupBase != null)
            {
                if (e.EventType == PopupBase.EventTypes.ButtonClicked)
                {
                    ButtonClickedEvent((ButtonType)e.ButtonIndex);
                }
                else if (e.EventType == PopupBase.EventTypes.FocusChanged)
                {
                    ButtonFocusChangedEvent((ButtonType)e.ButtonIndex);
                }
            }
        }
        /// <summary>
        /// The two ifs are independent, but a single ButtonType can match only one.
        /// </summary>
        private void ButtonClickedEvent(ButtonType focusButton)
        {
            Log.Info("CameraLauncher", string.Format("ButtonClicked...focusbutton:{0}", focusButton));

            if (focusButton == ButtonType.RunAppBtn)
            {
                // The checkbox state is written only when checked; an unchecked click leaves any
                // stored value for this PackageId unchanged. The popup stays open after either
                // button; nothing here hides it.
                if (textTileSingleLine.Checked)
                {
                    Utils.SyncDataToLocalFile(serviceData.PackageId, textTileSingleLine.Checked);
                }
                KPISender.sendKPILogForSelectApp(serviceData.LabelName);
                RunApp();
            }

            // For Add to Home the KPI log comes before the file write, the reverse of the Run app
            // branch.
            if (focusButton == ButtonType.AddtoHomeBtn)
            {
                KPISender.sendKPILogForAddAppToHome(serviceData.LabelName);
                if (textTileSingleLine.Checked)
                {
                    Utils.SyncDataToLocalFile(serviceData.PackageId, textTileSingleLine.Checked);
                }
                // An installed app is pinned to home; otherwise LaunchApp is called with the
                // service data instead of adding it.
                bool IsinstallAppflag = IsInstalled();
                if (IsinstallAppflag)
                {
                    AddToHome();
                }
                else
                {
                    Singleton<AppLauncherService>.GetInstance().LaunchApp(this.serviceData);
                }
            }
        }
        /// <summary>
        /// The first focus change after construction or Hide reads the full popup through
        /// ReadAllMessage and clears the flag. Each later change reads only the newly focused
        /// button's name followed by the word for button.
        /// </summary>
        private void ButtonFocusChangedEvent(ButtonType focusButton)
        {
            Log.Info("CameraLauncher", string.Format("ButtonFocusChanged...focusButton:{0}", focusButton));
            if (isFirstEnter == true)
            {
                isFirstEnter = false;
                ReadAllMessage();
            }
            else
            {
                if (focusButton == ButtonType.RunAppBtn)
                {
                    Singleton<TtsService>.GetInstance().TtsPlay(Resources.TV_SID_CE_CCAUG_RUN_APP + " " + Resources.TV_SID_BUTTON);
                }
                if (focusButton == ButtonType.AddtoHomeBtn)
                {
                    Singleton<TtsService>.GetInstance().TtsPlay(Resources.COM_TV_SID_ADD_TO_HOME + " " + Resources.TV_SID_BUTTON);
                }
            }
        }

        /// <summary>
        /// WithMultiview picks the multiview launch, which takes only AppId; otherwise the whole
        /// CameraService goes to LaunchApp.
        /// </summary>
        private void RunApp()
        {
            Log.Info("CameraLauncher", "");
            if (this.serviceData.WithMultiview)
            {
                Singleton<AppLauncherService>.GetInstance().LaunchAppOnMultiview(this.serviceData.AppId);
            }
            else
            {
                Singleton<AppLauncherService>.GetInstance().LaunchApp(this.serviceData);
            }
        }
        /// <summary>
        /// Checks installation by PackageId, not AppId, and logs the result either way.
        /// </summary>
        public bool IsInstalled()
        {
            bool InstallByDefaultPacakage = AppManagerExtension.IsApplicationInstalled(serviceData.PackageId);
            if (InstallByDefaultPacakage != true)
            {
                Log.Info("CameraLauncher", "not install " + serviceData.PackageId + " this app,  just return!");
                return false;
            }
            else
            {
                Log.Info("CameraLauncher", "installed " + serviceData.PackageId + " this app.");
                return true;
            }
        }
        /// <summary>
        /// Order matters: the thumbnail file comes from the app info fetched by AppId, and the file
        /// name is then passed with AppId and AppGroup to AddToHome.
        /// </summary>
        private void AddToHome()
        {
            var appObj = Singleton<AddToHomeService>.GetInstance().GetAppInfo(serviceData.AppId);
            var fileName = Singleton<AddToHomeService>.GetInstance().GetDownloadAppThumbnail(appObj);
            Singleton<AddToHomeService>.GetInstance().AddToHome(serviceData.AppId, serviceData.AppGroup, fileName);

        }
        /// <summary>
        /// Does nothing when previousFocus is null, for example when nothing had focus when the
        /// popup opened.
        /// </summary>
        public void ChangeFocusToPrevious()
        {
            if (previousFocus != null) FocusManager.Instance.SetCurrentFocusView(previousFocus);
        }

        /// <summary>
        /// Acts on key-down only. XF86Back hides the popup, restores focus and returns true to
        /// consume the key. Every other key returns false and is left unhandled. The null check
        /// keeps Equals from running on a missing key name.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Error("CameraLauncher", string.Format("OnKeyEvent, key name: {0}", e.Key.KeyPressedName));
                if (e.Key.KeyPressedName != null && e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    Hide();
                    ChangeFocusToPrevious();

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true in every path, so touches on the root are always consumed. Input from any
        /// button other than the primary one is ignored. A primary release anywhere on the root
        /// closes the popup just as Back does.
        /// </summary>
        private bool OnPopupLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            Log.Info("CameraLauncher", $"1:{e.Touch.GetMouseButton(0)} 2:{e.Touch.GetState(0)}");
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                Hide();
                ChangeFocusToPrevious();
            }
            return true;
        }
        /// <summary>
        /// Return toggles the tile that raised the event. Back while checked unchecks it. The
        /// handler returns false, leaving the key unconsumed for other handlers.
        /// </summary>
        private bool CheckBox_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    var talkBackCheckBox = source as TextTileSingleLine;
                    if (talkBackCheckBox != null)
                    {
                        talkBackCheckBox.Checked = !talkBackCheckBox.Checked;
                    }

                }
                if (textTileSingleLine.Checked == true && e.Key.KeyPressedName == "XF86Back")
                {
                    this.textTileSingleLine.Checked = !this.textTileSingleLine.Checked;
                }
            }

            return false;
        }

        /// <summary>
        /// Toggles Checked on mouse or touch execution, the pointer counterpart of Return in
        /// CheckBox_KeyEvent.
        /// </summary>
        private void OnTextTileSingleLineExecute(object sender, Component.ExecuteEventArgs e)
        {
            Log.Info("CameraLauncher", "Mouse / Touch Excute CB for checkbox");
            var checkbox = sender as TextTileSingleLine;
            if (checkbox != null)
            {
                checkbox.Checked = !checkbox.Checked;
            }
        }

        /// <summary>
        /// Removes the root from the default layer before disposing it and then nulls the field;
        /// the null check makes a second call do nothing.
        /// </summary>
        private void DestroyPopupLayer()
        {
            Log.Info("CameraLauncher", "DestroyPopupLayer");
            if (popupLayout != null)
            {
                Window.Instance.GetDefaultLayer()?.Remove(popupLayout);
                popupLayout.Dispose();
                popupLayout = null;
            }
        }
        /// <summary>
        /// Dereferences popupLayout, popupBottom and textTileSingleLine without null checks, so it
        /// must run before those fields are destroyed; DestroyView calls it first.
        /// </summary>
        private void DestroyKeyevent()
        {
            Log.Info("CameraLauncher", "DestroyKeyevent");
            popupLayout.KeyEvent -= OnKeyEvent;
            popupLayout.TouchEvent -= OnPopupLayoutTouchEvent;
            popupBottom.ButtonEvent -= OnPopupButtonEvent;
            textTileSingleLine.KeyEvent -= CheckBox_KeyEvent;
            textTileSingleLine.Execute -= OnTextTileSingleLineExecute;
        }
        /// <summary>
        /// Tears down in order: handlers, then the gesture detector, then child views before their
        /// parents, with the root layer last. After this popupLayout is null, so Show, Hide and the
        /// handlers can no longer be used on this instance.
        /// </summary>
        public void DestroyView()
        {
            Log.Info("CameraLauncher", "DestroyView");
            DestroyKeyevent();
            if (tapGestureDetector != null)
            {
                tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
                Log.Info("CameraLauncher", "tapGestureDetector destroyed");
            }
            Utils.DestroyView(ref appName);
            Utils.DestroyView(ref appInformation);
            Utils.DestroyView(ref rightTextBoxLayout);
            Utils.DestroyView(ref leftImageBoxLayout);
            Utils.DestroyView(ref centerHeadLayout);
            Utils.DestroyView(ref centerLayout);
            Utils.DestroyView(ref textTileSingleLine);
            Utils.DestroyView(ref checkBoxLayout);
            Utils.DestroyView(ref popupBottom);
            DestroyPopupLayer();
        }

        /// <summary>
        /// Values double as PopupBottom button indices (RunAppBtn 0, AddtoHomeBtn 1), so their
        /// order must match the SetButtonText calls and ButtonCount.
        /// </summary>
        private enum ButtonType
        {
            RunAppBtn,
            AddtoHomeBtn,
        }
    }
}
