/*
 * Shows an edit-profile page with the signed-in account's icon, ID, names and birthday, and lets
 * the user change only the sign-in method (a two-item dropdown), the stay-signed-in checkbox and
 * the icon index. The constructor builds every control from a clone of LoginAccount and wires the
 * focus chain; _RenderView reformats the birthday and builds the layout only when a page parameter
 * is present. On Done, the current control states are compared with the clone, and any difference
 * is copied into a UserLoginDAO and saved through RequestManager. When a server payload is set, it
 * is sent before the local save. A success popup leaves the page; an error goes to errorHandler
 * and makes Done focusable again. Cancel and the back key open a discard popup whose Yes leaves
 * and whose No or back returns to the page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.AccountInfo;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.SSOServerResponse;
using CSAccount.Common_Util.Widget;
using CSAccount.Common_Util.Views;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using static CSAccount.Common_Util.Common_Data;
using static MyAccountTextResources.MyAccountTextResources.Resources;

namespace CSAccount.EditProfile
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eEditProfile, ModuleLauncher.EditProfile, PageTemplateType.StackUp1_2)]
    class EditProfile : FluxBaseView
    {
        public static ImageTileUnitSize ImageTileInEditProfile = new ImageTileUnitSize(29, 31, 18, 18, 0, 0);

        /// <summary>
        /// Item 0 is the _LOW resource string and item 1 the _HIGH one. The selected index is what
        /// Done compares and saves.
        /// </summary>
        private readonly SSODropdown methodDropdown;
        /// <summary>
        /// Working clone used as the baseline. Controls start from its AutoLogin and LoginMethod,
        /// and Done compares against its AutoLogin, LoginMethod and UserIconIndex. Its Birthday is
        /// overwritten with a display format in _RenderView, which is harmless because Done never
        /// compares Birthday.
        /// </summary>
        private Account userShowInfo = LoginAccount.Clone();
        private readonly SSOCheckBox staysigninCheck;
        private readonly SSOButtonText doneButton;
        private readonly SSOButtonText cancelButton;

        /// <summary>
        /// Created lazily by the first Done click that finds a difference, and not reset
        /// afterwards, so a later click reuses the same object.
        /// </summary>
        private UserLoginDAO infoSaveInLocal = null;                        //Account Info Should be updated in Local
        /// <summary>
        /// When non-null, Done sends this to the server first and runs the local save only after
        /// the server reports success.
        /// </summary>
        private UserInfoV4Response infoSaveInServer = null;                 //Account Info Should be updated in Server
        /// <summary>
        /// Starts as the default index and is replaced by the account's own index in _RenderView.
        /// If it was never replaced and the account's index differs from the default, Done counts
        /// that as a change.
        /// </summary>
        private string newIconIndex = Account.DEFAULT_ICON_INDEX;

        /// <summary>
        /// Evaluated once per page instance from the device country code. It decides in _RenderView
        /// whether the birthday shows only the year.
        /// </summary>
        private readonly bool isRussia = DeviceInfo.CountryCode == "RU";

        /// <summary>
        /// Stays true until the dropdown's FocusAction first runs. That run reads the long page
        /// summary and then clears the flag.
        /// </summary>
        private bool isFirstIn = true;

        public EditProfile()
        {
            SSOLogger.Start();
            // Checked in order: the UBD product check first, then screen-product support, else the
            // default string. The chosen resource is a format string that the next line fills with
            // the device type. It becomes the checkbox's TTS prefix and its subtitle on focus.
            string staySignInSubTitle = SSOUtil.IsUBDProduct() ? COM_SID_SELECT_OPTION_SING_IN_EACH_BD_UHD : (SSOUtil.IsScreenProductSupport() ? REP_DEVICE_SCREEN_SID_CCDEC_SELECT_OPTION_SING_IN_EACH : PJT_SID_SELECT_OPTION_SING_IN_EACH);
            staySignInSubTitle = string.Format(staySignInSubTitle, SSOUtil.GetDeviceType());
            string editreceiveemailsSubTitle = COM_SID_SELECT_OPTION_RECEIVE_EMIALS_SERVICE;

            List<string> dropdownList = new List<string>
            {
                TV_SID_ACCOUNT_CAOCT_ID_FOR_AUTO_LOGIN_LOW,
                TV_SID_ACCOUNT_CAOCT_ID_FOR_AUTO_LOGIN_HIGH
            };

            // Both buttons clear the subtitle on focus because the subtitle tracks the focused
            // control. Done runs the async save path.
            doneButton = new SSOButtonText("C_ButtonBasicText_01")
            {
                Text = COM_SID_DONE,
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                ClickAction = DoneButton_OnClickEvent,
                FocusAction = (View obj) => { SetFocusItem(obj); ChangeSubTitleForDummy(""); }
            };
            cancelButton = new SSOButtonText("C_ButtonBasicText_01")
            {
                Text = SID_CANCEL,
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                ClickAction = CancelButton_OnClickEvent,
                FocusAction = (View obj) => { SetFocusItem(obj); ChangeSubTitleForDummy(""); }
            };

            // Starts checked only when AutoLogin equals ISSO_AUTO_LOGIN_ON. Any other stored value
            // shows unchecked, and if left unchanged it is not counted as a difference at Done.
            staysigninCheck = new SSOCheckBox(new WidgetSize(82, 9), TV_SID_ACCOUNT_STAY_SIGNED_IN, userShowInfo.AutoLogin == Account.ISSO_AUTO_LOGIN_ON, "C_TextTileSingleLine_02")
            {
                TtsExtendPreText = staySignInSubTitle,
                FocusAction = (View obj) => { SetFocusItem(obj); ChangeSubTitleForDummy(staySignInSubTitle); }
            };

            // Initial index example: LoginMethod == SECURITY_HIGH gives 1. Any other value,
            // including unexpected ones, gives 0.
            methodDropdown = new SSODropdown(new WidgetSize(144, 9),
                                                dropdownList,
                                                userShowInfo.LoginMethod == SECURITY_HIGH ? 1 : 0,
                                                "C_ButtonDropdown_01")
            {
                StartPoint = new WidgetSize(0, 6),
                ListOptionTTS = (index, content) =>
                {
                    // Reads the guide, the option text and its 1-based position. Option index 0 is
                    // formatted into COM_IDS_CATEGORY_CALENDAR_BUTTON as "1", and index 1 as "2".
                    BaseView.TtsReader(COM_SID_POPUP_WIDGET_SHOW_GUIDE + ", " + content + ", " +
                                    string.Format(COM_IDS_CATEGORY_CALENDAR_BUTTON, (index + 1).ToString())
                                    );
                },
                FocusAction = MethodDropdownFocusAction
            };

            // Pointing right focus at the dropdown itself keeps focus in place when right is
            // pressed on it.
            methodDropdown.RightFocusableView = methodDropdown;
            // Manual chain: dropdown down to checkbox, checkbox down to Done, and Cancel up to
            // checkbox. No other directions are set here.
            FocusSet.SetWidgetFocusManual(methodDropdown, staysigninCheck, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(staysigninCheck, doneButton, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(cancelButton, staysigninCheck, View.FocusDirection.Up, false);
        }

        protected override void BackKeyEventHandler()
        {
            // The back key uses the same discard popup as Cancel. The flag only changes the KPI
            // value logged when Yes is chosen.
            ShowExitPopup(isClickByReturnKey: true);
        }

        /// <summary>
        /// Compares the three editable values with the baseline. Example: the baseline has
        /// AutoLogin ON and SECURITY_HIGH, the box is now unchecked and the dropdown stays at index
        /// 1. The first test differs, so the DAO gets ISSO_AUTO_LOGIN_OFF and eLoginMethod 1. When
        /// nothing differs, this method changes nothing and leaves infoSaveInLocal as it was.
        /// </summary>
        private void CheckToUpdateWhenClickDone()
        {
            SSOLogger.Start();

            if (staysigninCheck.Checked != (userShowInfo.AutoLogin == Account.ISSO_AUTO_LOGIN_ON) ||
                (methodDropdown.SelectedListItemIndex != (userShowInfo.LoginMethod == SECURITY_HIGH ? 1 : 0)) ||
                newIconIndex != userShowInfo.UserIconIndex)
            {
                SSOLogger.Info(string.Format("{0}, {1}", methodDropdown.SelectedListItemIndex, userShowInfo.LoginMethod));

                if (infoSaveInLocal == null)
                {
                    infoSaveInLocal = new UserLoginDAO();
                }

                // All four fields are written whenever any one differs, so the saved record
                // carries the full current state, not just the changed value.
                infoSaveInLocal.strIcon = newIconIndex;
                infoSaveInLocal.eAutoLoginOpt = staysigninCheck.Checked ? Account.ISSO_AUTO_LOGIN_ON : Account.ISSO_AUTO_LOGIN_OFF;
                // Dropdown index 0 is stored as 3 and any other index as 1.
                infoSaveInLocal.eLoginMethod = methodDropdown.SelectedListItemIndex == 0 ? 3 : 1;
                infoSaveInLocal.strAccountID = userShowInfo.LoginId;
            }
        }

        private void ShowSuccessedPopup()
        {
            // The popup's back event returns to the previous page for every back type, so both OK
            // and the back key leave the page.
            var successPopup = new PopupView(PopupLevel.P1_ERROR)
            {
                MessageText = TV_SID_YOUR_ACCOUNT_INFORMATION_HAS_BEEN_SUCCESSFULLY_UPDATED,
                ButtonText = new string[] { SID_OK },
                PopupBackEvent = (backType, popupInfo) => { SSOLogger.Info("PopupBackEventType.XF86Back"); BackToPrevPage(); }
            };
            successPopup.CreatePopup();
        }

        private void UpdateLocalUserInfoToDAO(UserLoginDAO infoSaveInLocal)
        {
            // Saves the DAO. The KPI status-change event is sent before the result is checked, so
            // it is logged for failed saves as well.
            string updateLocalResult = RequestManager.UpdateUserInfoInLocal(infoSaveInLocal);

            SSOKPILog.Instance.SendEventLog(KPIEventCategory.STATUS_CHANGE, string.Empty, infoSaveInLocal);

            SSOLogger.Info(updateLocalResult);
            ActionResultFromWrapper actionResult = ActionResultFromWrapper.GetResult(updateLocalResult);

            // Success only when the parsed result is exactly 0. A result that cannot be parsed
            // gives null, which is not 0 and falls to the error branch.
            if (actionResult?.result == 0)
            {
                ShowSuccessedPopup();
            }
            else
            {
                // Done was made unfocusable when it was clicked. Only error paths like this one
                // restore it, so the user can retry; on success the page leaves through the popup.
                doneButton.Focusable = true;
                errorHandler.ErrorHandler(string.Format("{0}", actionResult?.result), this);
            }
        }

        private void MethodDropdownFocusAction(View obj)
        {
            SSOLogger.Start();

            // The subtitle guide is set first and is also reused inside the first-time spoken
            // summary below.
            var dropDownGuide = COM_SID_CHANGE_UR_SIGN_IN_METHOD_BY_DROP_DOWN_MENU;
            ChangeSubTitleForDummy(dropDownGuide);
            SetFocusItem(obj);

            var listIndexString = COM_IDS_CATEGORY_CALENDAR_BUTTON;
            var TTS = string.Empty;

            // First focus reads the page title, the guide, ID, first and last name, birthday, the
            // sign-in method label and the current option. Later focuses read only the method
            // label, the current option and the index string.
            if (isFirstIn == true)
            {
                TTS = TV_SID_EDIT_PROFILE_KR_MODY + ", ";
                TTS += dropDownGuide + ", ";
                TTS += SID_ID + ", " + userShowInfo.LoginId + ", ";
                TTS += TV_FIRST_NAME + ", " + userShowInfo.FirstName + ", ";
                TTS += TV_LAST_NAME + ", " + userShowInfo.LastName + ", ";
                TTS += COM_SID_DATE_OF_BIRTH_KR_YEAR + ", " + userShowInfo.Birthday + ", ";
                TTS += COM_SID_SIGN_IN_METHOD + ", ";
                TTS += string.Format(COM_SID_POPUP_WIDGET_SHOW_GUIDE, "2") + ", ";
                TTS += methodDropdown.Text + ", ";
                TTS += listIndexString;


                // Cleared here so every later focus takes the short branch for the rest of this
                // page instance.
                isFirstIn = false;
            }
            else
            {
                TTS += COM_SID_SIGN_IN_METHOD + ", ";
                TTS += methodDropdown.Text + ", ";
                TTS += listIndexString;
            }

            BaseView.TtsReader(TTS);
        }

        private void ShowExitPopup(bool isClickByReturnKey = false)
        {
            // Initial focus sits on No, so an immediate OK press keeps the edits and stays on the
            // page.
            var exitPopup = new PopupView(PopupLevel.P1_WARRING)
            {
                MessageText = COM_SID_ACCOUNT_DISCARD_CHANGEDS_EDITING,
                ButtonText = new string[] { SID_YES, SID_NO },
                FocusedIndex = PopupButtonType.BUTTON_NO,
                PopupBackEvent = (backType, popupInfo) => {
                    // Button1 is the first entry of ButtonText, which is Yes.
                    if (PopupBack.IsButton1Click(backType))
                    {
                        SSOLogger.Info("PopupBackEventType.Button1Click");

                        // Logs RETURN when the popup came from the back key and BUTTON when it
                        // came from Cancel, then leaves without saving.
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.STATUS_CHANGE, isClickByReturnKey ? KPIConst.RETURN : KPIConst.BUTTON); 
                        BackToPrevPage();
                        return;
                    }

                    SSOLogger.Info("PopupBackEventType.XF86Back || Button2Click");
                    // No or back both return to the page through EnableAndSetLastFocus.
                    EnableAndSetLastFocus();
                },
            };
            exitPopup.CreatePopup();
        }

        private void CancelButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();

            // Focus is recorded on Cancel before it is made unfocusable while the popup is shown.
            // Returning to the page goes through the popup's No/back path.
            SetFocusItem(cancelButton);
            cancelButton.Focusable = false;
            ShowExitPopup(isClickByReturnKey: false);
        }

        /// <summary>
        /// Flow: disable Done, collect differences, leave at once if there is nothing to save,
        /// otherwise send the server payload first and then the local DAO.
        /// </summary>
        private async void DoneButton_OnClickEvent(object sender)
        {
            SSOLogger.Info(string.Empty);

            SetFocusItem(doneButton);
            // From here Done stays unfocusable. Only the error paths set it back.
            doneButton.Focusable = false;

            CheckToUpdateWhenClickDone();

            // Both payloads null means no difference was found, so the page closes without a popup
            // or a save.
            if (infoSaveInLocal == null && infoSaveInServer == null)
            {
                SSOLogger.Info("No data change, return");

                BackToPrevPage();
                return;
            }

            if (infoSaveInServer != null)
            {
                // No processing with DAO
                PlayLoading();

                // The event name is made unique with this view's viewID and passed to the server
                // request.
                var uniqueEventName = SSOUtil.GetUniqueEventName(SSOEvent.EVENT_UPDATE_USER_INFO_FINISH, this.viewID);
                string userInfoResult = await RequestManager.UpdateUserInfoInServer(infoSaveInServer, userShowInfo.AuthToken, uniqueEventName);
                // The loading indicator is stopped before the response is parsed, so it is removed
                // whatever the outcome.
                StopLoading(true);

                SSOLogger.Info("response from server : " + userInfoResult);

                var updateUserInfoResult = ResponseBase<UserInfoV4Response>.GetResult(userInfoResult);
                if (updateUserInfoResult != null)
                {
                    // On a "fail" status the error code is taken from the response. "-1" is used
                    // when Error or its Code is null.
                    if ("fail" == updateUserInfoResult.Stat)
                    {
                        doneButton.Focusable = true;
                        var msg = updateUserInfoResult.Error?.Code ?? "-1";
                        errorHandler.ErrorHandler(msg, this);
                        return;
                    }

                    SSOLogger.Info("Update user info in server succeeded");

                    // After server success, a pending local DAO is saved and its own result
                    // decides between the success popup and the error handler. Without a DAO,
                    // success is shown directly.
                    if (infoSaveInLocal != null)
                    {
                        UpdateLocalUserInfoToDAO(infoSaveInLocal);
                    }
                    else
                    {
                        ShowSuccessedPopup();
                    }
                }

                // This return keeps the local-only branch below from saving the same DAO a second
                // time.
                return;
            }

            if (infoSaveInLocal != null)
            {
                UpdateLocalUserInfoToDAO(infoSaveInLocal);
            }
        }

        /// <summary>
        /// Builds the body tree: the main layout holds a left block (icon and ID) and a right block
        /// (sign-in method row, stay-signed-in row, and a name and birthday row). Afterwards it
        /// adds Done and Cancel to the template's button area.
        /// </summary>
        private void RenderContentLayout()
        {
            SSOLogger.Start();
            //define main layout
            var mainLayout = new SSOLayout(SSOLayoutTypes.Flow, SSOResizePolicy.FIT_TO_CHILDREN, SSOResizePolicy.FIT_TO_CHILDREN, SSOAlignType.VERTICAL_CENTER, 0, new SSOPadding() { Left = 10, Right = 10 })
            {
                AutoResize = false
            };

            //define left block
            string nameLeftBlock = "layout1_3_1_1";
            // The left block starts at x 23 and is 33 wide, so it ends at x 56, exactly where the
            // right block starts.
            var leftBlock = new SSOLayout(SSOLayoutTypes.Flow, SSOResizePolicy.USE_OWN_SIZE, SSOResizePolicy.USE_OWN_SIZE, SSOAlignType.HORIZONTAL_LEFT, 1)
            {
                Name = nameLeftBlock,
                StartPoint = new WidgetSize(23, 18),
                WidgetSize = new WidgetSize(33, 35)
            };


            // The icon sits at x 5 with size 18 by 18. The ID text below starts at y 19, one unit
            // under the icon, spans the block's 33 width and ellipsizes long IDs.
            leftBlock.Add("iconTile", new SSOImageBox(needAlphaMask: true) { StartPoint = new WidgetSize(5, 0),
                                                ResourceUrl = userShowInfo.GetUserProfileImage(),
                                                WidgetSize = new WidgetSize(18, 18) });

            leftBlock.Add("ID", new SSOTextBox("C_TextBoxSingleLine_01", false)

            {
                Text = userShowInfo.LoginId,
                PointSize = 24,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                TextColorChip = OSDDefines.BASIC190,
                StartPoint = new WidgetSize(0, 19),
                WidgetSize = new WidgetSize(33, 5),
                MinWidgetSize = new WidgetSize(33, 5),
                MaxWidgetSize = new WidgetSize(33, 5),
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            // define right top box
            var rightTopBlock = new SSOLayout(
                                                SSOLayoutTypes.Flow,
                                                SSOResizePolicy.USE_OWN_SIZE,
                                                SSOResizePolicy.FIT_TO_CHILDREN,
                                                SSOAlignType.HORIZONTAL_CENTER,
                                                0,
                                                new SSOPadding() { Top = 4, Bottom = 9, Left = 5, Right = 5 }
                                            )
            {
                StartPoint = new WidgetSize(56, 5),
                Name = "layout1_3_1_2",
                WidgetSize = new WidgetSize(160, 62),
                MaxWidgetSize = new WidgetSize(160, 120),
                MinWidgetSize = new WidgetSize(MaxWidth_P, 62)
            };

            // Within this 19-high row the title is 5 high. The dropdown's StartPoint (0, 6) places
            // it from y 6 to 15.
            var signinMethodLayout = new SSOLayout(SSOLayoutTypes.Flow, SSOResizePolicy.FIT_TO_CHILDREN, SSOResizePolicy.USE_OWN_SIZE, SSOAlignType.CENTER, 1, new SSOPadding() { Left = 3 })
            {
                StartPoint = new WidgetSize(5, 0),
                WidgetSize = new WidgetSize(150, 19)
            };

            signinMethodLayout.Add("methodTitle", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = COM_SID_SIGN_IN_METHOD,
                PointSize = 24,
                TextColorChip = OSDDefines.BASIC190,
                WidgetSize = new WidgetSize(144, 5),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600
            });
            signinMethodLayout.Add("methodDropdown", methodDropdown);

            rightTopBlock.Add("signinMethodLayout", signinMethodLayout);

            // This row starts at y 19, directly under the 19-high method row, and is 9 high,
            // ending at 28. The user info row starts at y 30.
            rightTopBlock.Add("staySigninCheckLayout", new SSOLayout(SSOLayoutTypes.Flow,
                                                                    SSOResizePolicy.FIT_TO_CHILDREN,
                                                                    SSOResizePolicy.USE_OWN_SIZE,
                                                                    SSOAlignType.VERTICAL_TOP,
                                                                    1
                                                                    )
            {
                StartPoint = new WidgetSize(5, 19),
                WidgetSize = new WidgetSize(150, 9)
            }.Add("staysigninCheck", staysigninCheck));

            var userInfoLayout = new SSOLayout(SSOLayoutTypes.Flow,
                                                            SSOResizePolicy.FIT_TO_CHILDREN,
                                                            SSOResizePolicy.USE_OWN_SIZE,
                                                            SSOAlignType.VERTICAL_BOTTOM,
                                                            0
                                                          )
            {
                StartPoint = new WidgetSize(5, 30),
                WidgetSize = new WidgetSize(150, 21),
                MaxWidgetSize = new WidgetSize(150, 45),
                MinWidgetSize = new WidgetSize(109, 21)
            };


            // The first-name cell is 40 wide at x 0 and the last-name cell starts at x 42, leaving
            // a 2-unit gap. The whole name row is 87 wide, and the birthday cell starts at x 87
            // right after it.
            var userNameLayout = new SSOLayout(SSOLayoutTypes.Flow,
                                                    SSOResizePolicy.USE_OWN_SIZE,
                                                    SSOResizePolicy.USE_OWN_SIZE,
                                                    SSOAlignType.HORIZONTAL_CENTER,
                                                    2
                                                    )
            {
                StartPoint = new WidgetSize(0, 4),
                WidgetSize = new WidgetSize(87, 17)
            };

            //first
            var userLayoutIn1 = new SSOLayout(SSOLayoutTypes.Flow,
                                                SSOResizePolicy.USE_OWN_SIZE,
                                                SSOResizePolicy.USE_OWN_SIZE,
                                                SSOAlignType.HORIZONTAL_CENTER,
                                                1
                                                )
            {
                WidgetSize = new WidgetSize(40, 14),
                MaxWidgetSize = new WidgetSize(40, 14),
                MinWidgetSize = new WidgetSize(40, 14)
            };

            userLayoutIn1.Add("Title", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = TV_FIRST_NAME,
                PointSize = 24,
                TextColorChip = OSDDefines.BASIC190,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                WidgetSize = new WidgetSize(40, 5),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            // Each cell's title is 5 high and its content starts at y 6 with height 8. The content
            // ends at 14, the cell's fixed height.
            userLayoutIn1.Add("Content", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = userShowInfo.FirstName,
                PointSize = 28,
                TextColorChip = OSDDefines.BASIC1100,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                WidgetSize = new WidgetSize(40, 8),
                StartPoint = new WidgetSize(0, 6),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            //second
            var userLayoutIn2 = new SSOLayout(SSOLayoutTypes.Flow,
                                                SSOResizePolicy.USE_OWN_SIZE,
                                                SSOResizePolicy.USE_OWN_SIZE,
                                                SSOAlignType.HORIZONTAL_CENTER,
                                                1
                                                )
            {
                StartPoint = new WidgetSize(42, 0),
                WidgetSize = new WidgetSize(40, 14),
                MaxWidgetSize = new WidgetSize(40, 14),
                MinWidgetSize = new WidgetSize(40, 14)
            };

            userLayoutIn2.Add("Title", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = TV_LAST_NAME,
                PointSize = 24,
                TextColorChip = OSDDefines.BASIC190,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                WidgetSize = new WidgetSize(40, 5),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            userLayoutIn2.Add("Content", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = userShowInfo.LastName,
                PointSize = 28,
                TextColorChip = OSDDefines.BASIC1100,
                StartPoint = new WidgetSize(0, 6),
                WidgetSize = new WidgetSize(40, 8),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            userNameLayout.Add("Layout_FirstName", userLayoutIn1);
            userNameLayout.Add("Layout_LastName", userLayoutIn2);

            var userBirthdayLayout = new SSOLayout(SSOLayoutTypes.Flow, SSOResizePolicy.USE_OWN_SIZE, SSOResizePolicy.USE_OWN_SIZE, SSOAlignType.HORIZONTAL_CENTER, 1)
            {
                StartPoint = new WidgetSize(87, 4),
                WidgetSize = new WidgetSize(57, 17),
                MaxWidgetSize = new WidgetSize(57, 17),
                MinWidgetSize = new WidgetSize(57, 17)
            };

            userBirthdayLayout.Add("Title", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = COM_SID_DATE_OF_BIRTH_KR_YEAR,
                PointSize = 24,
                TextColorChip = OSDDefines.BASIC190,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                WidgetSize = new WidgetSize(57, 5),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            userBirthdayLayout.Add("Content", new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Text = userShowInfo.Birthday,
                PointSize = 28,
                TextColorChip = OSDDefines.BASIC1100,
                StartPoint = new WidgetSize(0, 6),
                WidgetSize = new WidgetSize(57, 8),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                OverflowOption = SSOTextOverflow.TEXT_ELLIPSIS
            });

            userInfoLayout.Add("userNameLayout", userNameLayout);
            userInfoLayout.Add("userBirthdayLayout", userBirthdayLayout);

            rightTopBlock.Add("userInfoLayout", userInfoLayout);

            //add element to mainLayout
            mainLayout.Add("layout1_3_1_1", leftBlock);
            mainLayout.Add("layout1_3_1_2", rightTopBlock);

            // Raises the method row above its sibling rows in drawing order.
            signinMethodLayout?.RaiseToTop();
            // The body is added before the buttons, which go in the order Done then Cancel.
            AddLayoutToTemplateBody(mainLayout);
            AddButtonInTemplateButton(doneButton, cancelButton);
        }

        /// <summary>
        /// Nothing is rendered when navigateInfo or its PageParam is null. The page data comes from
        /// the clone, not from PageParam.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();

            if (navigateInfo?.PageParam != null)
            {
                newIconIndex = userShowInfo.UserIconIndex;
                SSOLogger.Info(string.Format("Get use info succeeded : {0}", userShowInfo));

                if (isRussia)
                {
                    // ParseExact throws FormatException if Birthday does not match the server
                    // format exactly. When it does match, only the year is kept for display.
                    DateTime birthday = DateTime.ParseExact(userShowInfo.Birthday, SSOUtil.DATE_FORMATE_SERVER, CultureInfo.CurrentCulture);
                    userShowInfo.Birthday = string.Format("{0}", birthday.Year);
                }
                else
                {
                    // Outside Russia, the birthday is converted from the server format to the
                    // display format. Because Done never compares Birthday, this overwrite does
                    // not count as an edit.
                    userShowInfo.Birthday = SSOUtil.DateFormatChange(userShowInfo.Birthday, SSOUtil.DATE_FORMATE_SERVER, SSOUtil.DATE_FORMATE_SHOW);
                }

                RenderMainLayout();
                ShowView();
            }
        }

        protected override void _DestroyView()
        {
            SSOLogger.Start();
        }

        public override void ShowView()
        {
            SSOLogger.Start();

            // Focus is restored before the base class shows the view.
            EnableAndSetLastFocus();
            base.ShowView();
        }

        public override void PauseView()
        {
            SSOLogger.Start();

            // An open option list is closed before pausing, so it is not left showing while the
            // page is paused.
            if (methodDropdown.IsOptionShow)
            {
                methodDropdown.HideListOption();
            }

            base.PauseView();
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();

            // The same resource serves as both title arguments. The content is built next, then
            // the dropdown gets initial focus, and renderComplete is set only once all of that is
            // done.
            RenderTitleArea(TV_SID_EDIT_PROFILE_KR_MODY, TV_SID_EDIT_PROFILE_KR_MODY);
            RenderContentLayout();

            SetFocusItem(methodDropdown);
            renderComplete = true;
            SSOLogger.End();
        }

        protected override void ExitKeyClickExtendHandler()
        {
            // The exit key only logs EXIT here. Unlike back and Cancel, it shows no discard popup.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.STATUS_CHANGE, KPIConst.EXIT);
        }
    }
}
