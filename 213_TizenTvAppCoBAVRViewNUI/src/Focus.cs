/*
 * Tracks which button holds key focus and moves it left or right along
 * LayoutInfomation.Instance.ButtonList, skipping divider entries. Each move turns the old button
 * off and the new one on by calling OnSetFocus on its CustomButton, swapping its icon for
 * image-type buttons, and raising focus Out/On events through EventMgr. Button names are resolved
 * through ButtonDictionary's name table, so they must be registered there before focus is set. At
 * the ends of the list a move stays in place unless loopFocusFlag was set beforehand by
 * SetLoopFocus, in which case it wraps once.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Focus control
    /// </summary>
    internal class Focus
    {
        /// <summary>
        /// Name of the focused button as used in the name table; empty until SetFocus or
        /// SetFocusBtn runs.
        /// </summary>
        public string CurrentFocus { get; set; } = "";
        /// <summary>
        /// Set only by SetLoopFocus and cleared after each Left or Right move, so it affects at
        /// most one move.
        /// </summary>
        private bool loopFocusFlag = false;

        /// <summary>
        /// Re-fetches the button and, only for the three image button types, sets IconURL to
        /// iconPath when losing focus or iconPath1 when gaining it; other types keep their icon but
        /// still get UpdateLayout.
        /// </summary>
        protected void updateIconButton(string name, bool isFocusOn, string iconPath, string iconPath1)
        {
            ButtonInfo btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(name, false);
            if (btnInfo == null)
            {
                CommLogger.Error("Error Button Info!!");
                return;
            }

            CustomButton cbtn = (CustomButton)(btnInfo.btnObj);
            if (cbtn == null)
            {
                CommLogger.Error("Null object set!!");
                return;
            }

            // Colour 버튼을 제외한 나머지 버튼의 icon 변경
            if (btnInfo.type == ResourceDef.BtnTypeImgChg || btnInfo.type == ResourceDef.BtnTypeImgTitle
                || btnInfo.type == ResourceDef.BtnTypeImgCHTitle)
            {
                if (!isFocusOn)
                {
                    cbtn.IconURL = iconPath;
                }
                else
                {
                    cbtn.IconURL = iconPath1;
                }
            }

            cbtn.UpdateLayout();
        }

        /// <summary>
        /// Set color focus off
        /// </summary>
        public void killFocus()
        {
            CommLogger.Error(CurrentFocus ?? "");
            // Turns the focused button's visuals off but leaves CurrentFocus unchanged and raises
            // no focus event.
            if (string.IsNullOrWhiteSpace(CurrentFocus))
            {
                CommLogger.Error("Null button !!");
            }
            else
                updateFocusImg(CurrentFocus, false);
        }

        /// <summary>
        /// Update focus image
        /// </summary>
        /// <param name="isFocusOn">true: Focus On, false: Focus Off</param>
        private void updateFocusImg(string name, bool isFocusOn)
        {
            ButtonInfo btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(name, false);
            if (btnInfo == null)
            {
                CommLogger.Error("Error Button Info!!");
                return;
            }

            CustomButton cbtn = null;

            {
                cbtn = (CustomButton)(btnInfo.btnObj);
                if (cbtn != null)
                {
                    // The focus state is set on the button first; updateIconButton then changes
                    // the icon and relayouts.
                    cbtn.OnSetFocus(cbtn, isFocusOn);
                }
            }

            updateIconButton(name, isFocusOn, btnInfo.Image, btnInfo.FocImage);
        }

        private void SetFocus(string button)
        {
            if (button == null)
            {
                CommLogger.Error("Null button !!");
                return;
            }

            ButtonInfo btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(button, false);
            {
                // An unknown name falls back to LayoutInfomation.Instance.DefaultFocus, which then
                // becomes CurrentFocus. The previously focused button is not turned off here.
                if (btnInfo == null)
                {
                    btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(LayoutInfomation.Instance.DefaultFocus, false);
                    if (btnInfo == null)
                    {
                        CommLogger.Error("Check Focus Error!!");
                    }
                    else
                    {
                        updateFocusImg(LayoutInfomation.Instance.DefaultFocus, true);

                        // Focus in
                        EventMgr.Instance.OnFocusEvent(button, EventMgr.FocusState.On);
                        CurrentFocus = LayoutInfomation.Instance.DefaultFocus;
                    }
                }
                else
                {
                    updateFocusImg(button, true);

                    // Focus in
                    EventMgr.Instance.OnFocusEvent(button, EventMgr.FocusState.On);
                    CurrentFocus = button;
                }
            }
        }

        private string getLeftButton(string name)
        {
            // Returns null when the list is empty or starts with a divider.
            if (LayoutInfomation.Instance.ButtonList == null || LayoutInfomation.Instance.ButtonList.Count == 0
                || LayoutInfomation.Instance.ButtonList[0] == ResourceDef.Divider)
            {
                CommLogger.Error("Error button list!!");
                return null;
            }
            int index = LayoutInfomation.Instance.ButtonList.IndexOf(name);
            // A name absent from the list returns null.
            if (index < 0)
            {
                CommLogger.Error("Error Name " + name + "!!");
                return null;
            }
            // Steps back one place and skips a single divider; e.g. in [A, Divider, B], from B
            // index 2 gives 1, a divider, so 0, which is A.
            int btnIndex = index - 1;

            // 중간에 divider 가 없으면 이곳을 타지 않음
            if (btnIndex >= 0)
            {
                if (LayoutInfomation.Instance.ButtonList[btnIndex] == ResourceDef.Divider)
                {
                    btnIndex--;
                }
            }

            // Button list 보다 앞 index는 -1일 때 본 예외처리
            if (btnIndex == -1)
            {
                if (loopFocusFlag)
                    btnIndex = LayoutInfomation.Instance.ButtonList.Count - 1;
                else
                    btnIndex = 0;
            }

            string LeftName = LayoutInfomation.Instance.ButtonList[btnIndex];
            if (string.IsNullOrEmpty(LeftName))
            {
                CommLogger.Error("Error Name " + LeftName + "!!");
                return null;
            }

            return LeftName;
        }

        private string getRightButton(string name)
        {
            if (LayoutInfomation.Instance.ButtonList == null || LayoutInfomation.Instance.ButtonList.Count == 0)
            {
                CommLogger.Error("Error button list!!");
                return null;
            }
            // A list ending in a divider returns null.
            if (LayoutInfomation.Instance.ButtonList.Count > 0 && 
                LayoutInfomation.Instance.ButtonList[LayoutInfomation.Instance.ButtonList.Count - 1] == ResourceDef.Divider)
            {
                CommLogger.Error("Error button list!!");
                return null;
            }

                
                // A name not in the list gives IndexOf -1, so the search starts at index 0.
                int index = LayoutInfomation.Instance.ButtonList.IndexOf(name);
                // From A in [A, Divider, B]: index 1 is a divider, so 2, which is B.
                int btnIndex = index + 1;

                // 중간에 divider 가 없으면 이곳을 타지 않음
                if (btnIndex >= 0 && btnIndex < LayoutInfomation.Instance.ButtonList.Count)
                {
                    if (LayoutInfomation.Instance.ButtonList[btnIndex] == ResourceDef.Divider)
                    {
                        btnIndex++;
                    }
                }

                // Button list 보다 뒤 index는 버튼 개수일 때 본 예외처리 
                if (btnIndex >= LayoutInfomation.Instance.ButtonList.Count)
                {
                    if (loopFocusFlag)
                        btnIndex = 0;
                    else
                        btnIndex = LayoutInfomation.Instance.ButtonList.Count - 1;
                }

                string RightName = LayoutInfomation.Instance.ButtonList[btnIndex];
                if (string.IsNullOrEmpty(RightName))
                {
                    CommLogger.Error("Error Name " + RightName + "!!");
                    return null;
                }

                return RightName;
        }

        private void updateLeftFocus()
        {
            // Turns the old button off before the new one on; when the move stays in place, toName
            // equals CurrentFocus and the same button ends up focused again, with Out and On both
            // raised.
            string toName = getLeftButton(CurrentFocus);
            if (toName == null)
                return;

            // Off
            updateFocusImg(CurrentFocus, false);
            EventMgr.Instance.OnFocusEvent(CurrentFocus, EventMgr.FocusState.Out);

            // On
            updateFocusImg(toName, true);
            EventMgr.Instance.OnFocusEvent(toName, EventMgr.FocusState.On);
            CurrentFocus = toName;
        }

        private void updateRightFocus()
        {
            // Mirrors updateLeftFocus using getRightButton; a null target leaves focus and events
            // untouched.
            string toName = getRightButton(CurrentFocus);
            if (toName == null)
                return;

            // Off
            updateFocusImg(CurrentFocus, false);
            EventMgr.Instance.OnFocusEvent(CurrentFocus, EventMgr.FocusState.Out);

            // On
            updateFocusImg(toName, true);
            EventMgr.Instance.OnFocusEvent(toName, EventMgr.FocusState.On);
            CurrentFocus = toName;
        }

        /// <summary>
        /// Update Focus Btn
        /// </summary>
        /// <param name="mv">Move Left/Right</param>
        protected void MoveFocus(TypeDef.Move mv)
        {
            // Only Left and Right move focus; any other direction, including Up from FocusMgr,
            // logs an error and returns before ResetLoopFocus, so the loop flag is kept.
            if (TypeDef.Move.Left == mv)
            {
                updateLeftFocus();
                EventMgr.Instance.OnToggleUpdateEventHandler();
            }
            else if (TypeDef.Move.Right == mv)
            {
                updateRightFocus();
                EventMgr.Instance.OnToggleUpdateEventHandler();
            }
            else
            {
                CommLogger.Error("Direction error!!");
                return;
            }

            ResetLoopFocus();
        }

        /// <summary>
        /// Set Loop state
        /// </summary>
        protected void SetLoopFocus()
        {
            // Called on key release, so a move wraps only on a press that follows a release made
            // while focus sat on FirstBtn or LastBtn.
            if (CurrentFocus == LayoutInfomation.Instance.FirstBtn
                || CurrentFocus == LayoutInfomation.Instance.LastBtn)
            {
                loopFocusFlag = true;
            }
        }

        /// <summary>
        /// Reset Loop State
        /// </summary>
        protected void ResetLoopFocus()
        {
            if (loopFocusFlag)
            {
                loopFocusFlag = false;
            }
        }

        public void SetFocusBtn()
        {

            CommLogger.Error("SetFocsuBtn");
            string lay;
            string memory;
            // Restores the button remembered for the current view's file type, but only when the
            // stored layout matches ViewTypes.realPadType and is not the number-pin layout;
            // otherwise, including when nothing is stored, focus goes to DefaultFocus.
            string key = CheckApi.GetFileType(ViewTypes.viewType);
            if (KeyMemory.GetMemory(key, out lay, out memory))
            {
                CommLogger.Error(lay + ", " + memory);
                if (memory != null && lay != null && lay != ResourceDef.LayoutNumPin && ViewTypes.realPadType != null && lay == ViewTypes.realPadType)
                {
                    SetFocus(memory);
                    return;
                }
            }

            CommLogger.Error("SetFocsuBtn");
            SetFocus(LayoutInfomation.Instance.DefaultFocus);

        }
    }
}
