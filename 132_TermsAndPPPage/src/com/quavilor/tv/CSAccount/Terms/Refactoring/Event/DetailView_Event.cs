/*
 * Static handlers for a terms detail popup that link a title list, a scrollable text box and a
 * checkbox tile. Every handler uses the static fields textBoxContents, detailView_Popup or
 * titleList without a null check, so the fields a handler uses must be set before its event can
 * fire. Focus or a click in the title list changes the text box content and speaks the tile text.
 * Keys and the mouse wheel in the text box page its content or send focus back to the title list.
 * Handlers share the Common_Component.ttsText buffer: each one appends to it, speaks it and then
 * clears it.
 */
using System;
using CSAccount.Common_Util;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSAccount.Terms.Refactoring.Common;
using MyAccountTextResources;
using TermsAndPPPage;
using com.quavilor.tv.CSAccount.Terms.Refactoring.View;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.Event
{
    public static class DetailView_Event
    {
        public static Common_Component.TextBoxContents textBoxContents;
        public static global::CSAccount.Common_Util.Widget.SSOPopupBottom detailView_Popup;
        public static ListV titleList;

        /// <summary>
        /// The last known focus position is kept here so that an event whose item index is -1 can
        /// be sent back to the item that last had focus.
        /// </summary>
        private static int currentGroupIndex = 0;
        private static int currentItemIndex = 0;

        /// <summary>
        /// Stays true until the first click on a loaded tile, so the title and item count are added
        /// to the spoken text only once.
        /// </summary>
        public static bool isFirstEnter = true;

        public static void OnTitleListEvent(object sender, ListBase.ListEventArgs e)
        {
            SSOLogger.Start($"{e.EventType}");

            ListV listV = sender as ListV;

            if(!(listV is null))
            {
                // The item index can be -1. Only a non-negative index replaces currentItemIndex.
                listV.GetFocusedItemIndex(out int groupIndex, out int intemIndex);

                if(intemIndex >= 0)
                {
                    currentItemIndex = intemIndex;
                }
                

                // The group index is saved only when an item loses focus.
                if (e.EventType == ListBase.ListEventType.ItemUnfocused)
                {
                    SSOLogger.Info($"save latest groupIndex : {groupIndex} && itemIndex : {intemIndex}");
                    currentGroupIndex = groupIndex;
                }
                else
                {
                    SSOLogger.Info($"groupIndex : {groupIndex} && itemIndex : {intemIndex}");

                    // For index -1 the remembered item is used instead. Unless Is24TV is true,
                    // focus is also moved back to the remembered group and item.
                    if(intemIndex == -1)
                    {
                        SSOLogger.Info("Current Item Index is : " + currentItemIndex.ToString());
                        intemIndex = currentItemIndex;

                        if (!global::CSAccount.Common_Util.SSOUtil.Is24TV())
                        {
                            listV.SetFocusTo(currentGroupIndex, currentItemIndex);
                        }
                    }
                }

                SSOLogger.Err(
                    "title list event type : " + e.EventType.ToString());

                // The content is updated on a click when the comparison is true, or on focus when
                // it is false. For example, ItemFocused with a true result skips the update and
                // the speech.
                bool isCompareIndex = textBoxContents.CompareTitleListIndex(intemIndex);

                if (isCompareIndex && e.EventType == ListBase.ListEventType.ItemClicked ||
                    !isCompareIndex && e.EventType == ListBase.ListEventType.ItemFocused)
                {
                    textBoxContents.UpdateTextBoxContents(intemIndex);

                    // Group 0 is fixed here. If the tile view is not loaded, the cast gives null
                    // and nothing is spoken.
                    TextTileSingleLine textTile = listV.GetLoadedItemView(0, intemIndex) as TextTileSingleLine;

                    // Once isFirstEnter is false, the tile text is appended to whatever is already
                    // in the buffer, spoken, and then the buffer is cleared.
                    if (textTile != null && !isFirstEnter)
                    {
                        Common_Component.ttsText += textTile.MainText;
                        Common_Data.StartTts(Common_Component.ttsText);
                        Common_Component.ttsText = string.Empty;
                    }

                    // This block can run only while isFirstEnter is true, and then the block above
                    // was skipped, so each event speaks at most once. While isFirstEnter is true,
                    // focus events speak nothing.
                    if (textTile != null && e.EventType == ListBase.ListEventType.ItemClicked && isFirstEnter)
                    {
                        SetTtsText();
                        Common_Component.ttsText += textTile.MainText;
                        Common_Data.StartTts(Common_Component.ttsText);
                        Common_Component.ttsText = string.Empty;
                        isFirstEnter = false;
                    }
                }
            }

            SSOLogger.End();
        }

        public static void SetTtsText()
        {
            SSOLogger.Start();
            TermsAndPPPage.IViewPresenter presenter = DetailView.GetViewPresenter();
            // The spoken prefix has the form "title, " followed by the presenter count and the
            // items resource text. If the presenter is null, the count part is empty but the
            // resource text is still added.
            Common_Component.ttsText = DetailView.DetailView_LargePopup.TitleText + ", ";
            Common_Component.ttsText += presenter?.GetPresenterCount() + MyAccountTextResources.MyAccountTextResources.Resources.COM_TV_SID_ITEMS_KR_TTS_ACCESSIBILITY;
            SSOLogger.End();
        }

        /// <summary>
        /// Returns true only for Up, which moves focus to the title item that matches the current
        /// content. Return toggles the checkbox but still returns false.
        /// </summary>
        public static bool CheckBoxTileKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            SSOLogger.Start();
            TextTileSingleLine textTileSingleLine = source as TextTileSingleLine;

            if (!(textTileSingleLine is null) && e.Key.State == Key.StateType.Down)
            {
                string keyName = e.Key.KeyPressedName;
                SSOLogger.Info("Pressed Key : " + keyName);

                if (string.Equals(keyName, "Return"))
                {
                    if (textTileSingleLine.Checked == true)
                    {
                        SSOLogger.Err("checkbox state is false");
                        textTileSingleLine.Checked = false;
                    }
                    else
                    {
                        SSOLogger.Err("checkbox state is true");
                        textTileSingleLine.Checked = true;
                        // Checking the box also sets the popup's focused button index to 0.
                        detailView_Popup.FocusedButtonIndex = 0;
                    }
                    
                }
                else if (string.Equals(keyName, "Up"))
                {
                    titleList.SetFocusTo(0, textBoxContents.GetTitleListIndex());
                    titleList.UpdateLayout();
                    SSOLogger.End();
                    return true;
                }
            }

            SSOLogger.End();

            // There's no navigation.

            return false;
        }

        /// <summary>
        /// On focus gain, the whole text of the box is spoken through the shared buffer, and the
        /// buffer is cleared afterwards.
        /// </summary>
        public static void TextBoxContents_FocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            TextBox textBox = (TextBox)sender;
            textBoxContents.TextBoxContents_FocusGained();
            Common_Component.ttsText = textBox.Text;
            Common_Data.StartTts(Common_Component.ttsText);
            Common_Component.ttsText = string.Empty;
            SSOLogger.End();
        }

        public static void TextBoxContents_FocusLosted(object sender, EventArgs e)
        {
            SSOLogger.Start();
            textBoxContents.TextBoxContents_FocusLosted();
            SSOLogger.End();
        }

        /// <summary>
        /// Left always consumes the key. For Down and Up, the result of PageDown or PageUp decides
        /// whether the key is consumed. Other keys return false.
        /// </summary>
        public static bool TextBoxContents_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            SSOLogger.Start();

            SSOLogger.Err($"textBoxContents_KeyEvent Pressed Key : {e.Key.KeyPressedName}");

            if (e.Key.State == Key.StateType.Down)
            {
                string keyName = e.Key.KeyPressedName;

                if (string.Equals(keyName, "Left"))
                {
                    titleList.SetFocusTo(0, textBoxContents.GetTitleListIndex());
                    return true;
                }
                else if (string.Equals(keyName, "Down"))
                {
                    return textBoxContents.PageDown();
                }
                else if (string.Equals(keyName, "Up"))
                {
                    return textBoxContents.PageUp();
                }
                SSOLogger.End();
            }

            SSOLogger.End();
            // There's no navigation.

            return false;
        }

        /// <summary>
        /// A mouse execute takes the same path as a focus gain, so clicking the box also speaks its
        /// text.
        /// </summary>
        public static void TextBoxContents_MouseExecute(object sender)
        {
            SSOLogger.Start();
            TextBox textBox = (TextBox)sender;
            textBoxContents.TextBoxContents_FocusGained();
            Common_Component.ttsText = textBox.Text;
            Common_Data.StartTts(Common_Component.ttsText);
            Common_Component.ttsText = string.Empty;
            SSOLogger.End();
        }

        /// <summary>
        /// Only mouse-wheel events are handled, and any other wheel type returns false.
        /// </summary>
        public static bool TextBoxContents_MouseWheelEvent(object source, Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            if (!(e is null))
            {
                if (e.Wheel?.Type == Tizen.NUI.Wheel.WheelType.MouseWheel)
                {
                    // A Z value of -1 pages up. Every other Z value pages down.
                    if (e?.Wheel.Z == -1)
                    {
                        //Up
                        SSOLogger.Err("Wheel Up!");
                        return textBoxContents.PageUp();
                    }
                    else
                    {
                        //Down
                        SSOLogger.Err("Wheel Down!");
                        return textBoxContents.PageDown();
                    }
                }
            }

            return false;
        }
    }
}
