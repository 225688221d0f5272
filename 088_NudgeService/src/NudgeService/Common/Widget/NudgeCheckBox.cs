/*
 * A single-line tile shown as a checkbox. It hides its sub-text and image, and Return flips
 * Checked before calling ClickAction. Gaining focus speaks the checkbox role and its current
 * state. The key and focus handlers hooked in the constructor are unhooked only on explicit
 * disposal.
 */
using System;

using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.NUI.Animation;

namespace NudgeService.Common.Widget
{
    class NudgeCheckBox : TextTileSingleLine
    {
        public ClickHanlder ClickAction { get; set; }
        public delegate void ClickHanlder(object obj);

        public NudgeCheckBox(UnitSize size, string title, bool defaultValue, string preset = "C_TextTileSingleLine_02") : base(preset)
        {
            UnitSize = size;
            MainText = title;
            (GetElement("SubText1") as View)?.Hide();

            (GetElement("MainImage") as View)?.Hide();

            CheckBoxVisibility = true;
            Checked = defaultValue;

            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;

            UpdateLayout();
        }

        protected bool OnKeyEvent(object obj, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                if ((e.Key.KeyPressedName == "Return") && (!Disabled))
                {
                    // Checked is toggled before ClickAction runs, so the handler sees the new
                    // state.
                    Checked = !Checked;
                    ClickAction?.Invoke(this);
                    return true;
                }
            }
            return false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Reads the state when focus arrives, so the checked or unchecked wording matches
            // Checked at that moment.
            string ttsComment = " " + TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC
                + " " + (Checked ? TextResources.TextResources.Resources.TV_SID_CHECKED : TextResources.TextResources.Resources.TV_SID_UNCHECKED_KR_UN) + " ";
            TtsWrapper.Instance.Play(ttsComment);

            Logger.Start();
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info();
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                FocusGained -= OnFocusGained;
            }
            base.Dispose(type);
        }
    }
}
