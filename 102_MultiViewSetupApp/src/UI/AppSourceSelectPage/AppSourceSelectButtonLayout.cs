/*
 * A horizontal row of Previous, Next and Save buttons that steps through choosing a source for
 * each screen and then saves the result. On a context change from AppSourceSelectPageContext, the
 * row shows Prev and Next, enables them based on the current screen and its selection, and hides
 * Save. When a step finishes, it hides Next, shows Save and moves focus to it. PresetSaver sets
 * whether Save is enabled through its name-availability event and reports the save result. A
 * button acts on a one- or two-tap gesture or when its state becomes NormalFocused, and Dispose
 * removes every subscription the constructor and Initialize made.
 */
using MultiScreen.Controls;
using MultiViewSetupApp.Utils;
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.Uix.Tts;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using TextResources = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    class AppSourceSelectButtonLayout : Layout
    {
        private ButtonBasicText PrevButton;
        private ButtonBasicText NextButton;
        private ButtonBasicText SaveButton;
        private TapGestureDetector tapGestureDetector;
        /// <summary>
        /// Set by OnStepFinished just before it moves focus to Save, so the focus gain that follows
        /// skips the spoken button name once.
        /// </summary>
        private bool SaveButtonFocusFirstGained = false;

        public AppSourceSelectButtonLayout() : base(LayoutTypes.Horizontal)
        {
            this.Name = "AppSourceSelectButtonLayout";

            Initialize();

            // These singletons outlive this view, so Dispose must remove each handler or they
            // would keep calling a disposed layout.
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange += OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished += OnStepFinished;
            Singleton<PresetSaver>.GetInstance().OnAvailableSaveDataName += AvailableSaveDataNameEventCb;
        }

        protected override void Dispose(DisposeTypes type)
        {
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange -= OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished -= OnStepFinished;
            Singleton<PresetSaver>.GetInstance().OnAvailableSaveDataName -= AvailableSaveDataNameEventCb;

            if (PrevButton != null)
            {
                PrevButton.StateChangedEvent -= OnButtonStateChanged;
                PrevButton.FocusGained -= OnFocusGained;
            }
            if (NextButton != null)
            {
                NextButton.StateChangedEvent -= OnButtonStateChanged;
                NextButton.FocusGained -= OnFocusGained;
            }
            if (SaveButton != null)
            {
                SaveButton.StateChangedEvent -= OnButtonStateChanged;
                SaveButton.FocusGained -= OnFocusGained;
            }

            // Detaches the gesture detector before the buttons are disposed, so no tap is
            // delivered for a disposed view.
            DisableTapGesture();

            EraseUtil.DisposeAndErase(ref PrevButton);
            EraseUtil.DisposeAndErase(ref NextButton);
            EraseUtil.DisposeAndErase(ref SaveButton);

            base.Dispose(type);
        }

        private void Initialize()
        {
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Center;
            LayoutParam.ItemGap = 1;
            LayoutParam.Rearrange = RearrangeRules.Centered;

            // All three buttons share one style and size. They are told apart later only by Name,
            // so the names must stay distinct.
            PrevButton = new ButtonBasicText("C_ButtonBasicText_01");
            PrevButton.Name = "PrevButton";
            PrevButton.UnitSize = new UnitSize(38, 9);
            PrevButton.Text = TextResources.Resources.COM_SID_PREVIOUS;
            PrevButton.StateChangedEvent += OnButtonStateChanged;
            PrevButton.FocusGained += OnFocusGained;

            NextButton = new ButtonBasicText("C_ButtonBasicText_01");
            NextButton.Name = "NextButton";
            NextButton.UnitSize = new UnitSize(38, 9);
            NextButton.Text = TextResources.Resources.COM_BUTTON_NEXT;
            NextButton.StateChangedEvent += OnButtonStateChanged;
            NextButton.FocusGained += OnFocusGained;

            SaveButton = new ButtonBasicText("C_ButtonBasicText_01");
            SaveButton.Name = "SaveButton";
            SaveButton.UnitSize = new UnitSize(38, 9);
            SaveButton.Text = TextResources.Resources.COM_SID_SAVE;
            SaveButton.StateChangedEvent += OnButtonStateChanged;
            SaveButton.FocusGained += OnFocusGained;

            Add(PrevButton);
            Add(NextButton);
            Add(SaveButton);

            // Runs after the buttons are created and added, because the detector attaches to each
            // of them.
            EnableTapGesture();
        }

        private void PlayTTSButtonName(ButtonBasicText button)
        {
            // Example: the Save button is spoken as its label, then a comma, then the localized
            // word for button.
            var buttonTTS = button.Text + ", " + TextResources.Resources.COM_TV_SID_BUTTON;
            Singleton<TTSWraper>.GetInstance().Play(buttonTTS, TTSWraper.ContentPosition.Total);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            ButtonBasicText button = sender as ButtonBasicText;
            if (button != null)
            {
                // Only the focus set by OnStepFinished is silent. The flag is cleared here, so any
                // later focus on Save speaks its name again.
                if(button.Name == SaveButton.Name && SaveButtonFocusFirstGained)
                {
                    SaveButtonFocusFirstGained = false;
                }
                else
                {
                    PlayTTSButtonName(button);
                }
            }
        }

        private void EnableTapGesture()
        {
            FSLogger.Error("EnableTapGesture");

            tapGestureDetector = new TapGestureDetector();
            // Allows up to two taps, and OnButtonExecute accepts a count of 1 or 2, so both single
            // and double taps run the action.
            tapGestureDetector.SetMaximumTapsRequired(2);
            tapGestureDetector.Attach(PrevButton);
            tapGestureDetector.Attach(NextButton);
            tapGestureDetector.Attach(SaveButton);
            tapGestureDetector.Detected += OnButtonExecute;
        }

        private void DisableTapGesture()
        {
            FSLogger.Error("DisableTapGesture");

            tapGestureDetector.Detected -= OnButtonExecute;
            tapGestureDetector.DetachAll();
        }

        private void OnButtonExecute(object source, TapGestureDetector.DetectedEventArgs e)
        {
            ButtonBasicText button = e.View as ButtonBasicText;
            if (button != null)
            {
                // Disabled buttons ignore taps even while visible, as Prev is on the main screen.
                if (button.Disabled == false && (e.TapGesture.NumberOfTaps == 1 || e.TapGesture.NumberOfTaps == 2))
                {
                    FSLogger.Error(string.Format("{0} is clicked [{1}] times.", button.Name, e.TapGesture.NumberOfTaps));

                    OnButtonPressed(button);
                }
            }
        }

        private void OnButtonPressed(ButtonBasicText button)
        {
            // Buttons are matched by their Name string, not by reference.
            if (button.Name == PrevButton.Name)
            {
                // The second argument is Save's visibility, which is true from OnStepFinished
                // until the next context change hides Save.
                Singleton<AppSourceSelectPageContext>.GetInstance().UnSelectItem(false, SaveButton.Visibility, true);
            }
            else if (button.Name == NextButton.Name)
            {
                Singleton<AppSourceSelectPageContext>.GetInstance().SelectItem(null);
            }
            else if (button.Name == SaveButton.Name)
            {
                // Subscribes just before each request, and OnSaveSuccess unsubscribes itself once
                // the result arrives.
                Singleton<PresetSaver>.GetInstance().OnSaveSuccess += OnSaveSuccess;
                Singleton<PresetSaver>.GetInstance().RequestSave();
            }
        }

        private void OnButtonStateChanged(object sender, ButtonBase.StateChangedArgs e)
        {
            ButtonBasicText button = sender as ButtonBasicText;
            // A state change named NormalFocused runs the same action as a tap, through the same
            // OnButtonPressed dispatch.
            if (button != null && e.StateName == "NormalFocused")
            {
                FSLogger.Error("OnButtonStateChanged[" + button.Name + "] " + e.StateName);

                OnButtonPressed(button);
            }
        }

        /// <summary>
        /// Returns true whenever Save is shown, whether or not it is disabled.
        /// </summary>
        public bool IsSaveButtonEnable()
        {
            return SaveButton.Visibility;
        }

        private void UpdateSaveButtonStatus(bool IsAvailable)
        {
            // Disabled and Focusable are always set as a pair here, as they are for Prev and Next,
            // so a button that can't act can't take focus.
            if (IsAvailable)
            {
                SaveButton.Disabled = false;
                SaveButton.Focusable = true;
            }
            else
            {
                SaveButton.Disabled = true;
                SaveButton.Focusable = false;
            }
        }

        private void OnSaveSuccess(bool success)
        {
            FSLogger.Error(string.Format("OnSaveSuccess {0}", success));

            Singleton<PresetSaver>.GetInstance().OnSaveSuccess -= OnSaveSuccess;
            // On success a toast is shown and the multi-view is launched. On failure the context
            // is asked to unselect with all three flags false.
            if (success)
            {
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResources.Resources.TV_SID_HOTEL_SAVED_SUCCESSFULLY, 3);
                Singleton<MultiViewLauncher>.GetInstance().Launch();
            }
            else
            {
                Singleton<AppSourceSelectPageContext>.GetInstance().UnSelectItem(false, false, false);
            }
        }

        private void OnContextChanged(MVScreenPosition screen, ItemListType listType)
        {
            FSLogger.Error(string.Format("OnContextChanged [{0}][{1}]", screen, listType));

            // Next Button
            NextButton.Show();
            // Next is usable only once the current screen has a selection.
            if (Singleton<AppSourceSelectPageContext>.GetInstance().IsItemSelectedInScreen(screen) == true)
            {
                NextButton.Disabled = false;
                NextButton.Focusable = true;
            }
            else
            {
                NextButton.Disabled = true;
                NextButton.Focusable = false;
            }

            // Prev Button
            PrevButton.Show();
            // Prev is disabled only on the main screen and enabled on every other position.
            if (screen == MVScreenPosition.MVScreenMain)
            {
                PrevButton.Disabled = true;
                PrevButton.Focusable = false;
            }
            else
            {
                PrevButton.Disabled = false;
                PrevButton.Focusable = true;
            }

            // Save Button
            SaveButton.Hide();

            // Update Layout
            UpdateLayout();
        }

        private void OnStepFinished(bool goNext)
        {
            FSLogger.Error(string.Format("OnStepFinished {0}", goNext));

            // Next Button
            NextButton.Hide();

            SaveButtonFocusFirstGained = true;

            // Save Button
            SaveButton.Show();
            // Save starts enabled only if PresetSaver already holds a valid name. Later changes
            // arrive through AvailableSaveDataNameEventCb.
            UpdateSaveButtonStatus(Singleton<PresetSaver>.GetInstance().IsValidInputName());

            // Keep prev value
            // Prev Button

            // Update Layout
            UpdateLayout();

            // Focus moves last, after SaveButtonFocusFirstGained is set, so the OnFocusGained this
            // causes does not speak the name.
            FocusManager.Instance.SetCurrentFocusView(SaveButton);
        }

        private void AvailableSaveDataNameEventCb(bool IsAvailable)
        {
            UpdateSaveButtonStatus(IsAvailable);
        }
    }
}
