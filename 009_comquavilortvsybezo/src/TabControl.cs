/*
 * Builds the tab bar with one item per entry of subjects and wires its events to the app. Tab
 * events pass the clicked index to TTSController.WorkmodeTTS, focus changes are forwarded to the
 * tab, and every key-down is consumed, with Back ending the app through the Program given to the
 * constructor. Tab titles are read from Text.Resources when the object is created, so the culture
 * has to be set before then.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Utils;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Tab;

namespace com.quavilor.tv.sybezo
{
    class TabControl
    {
        private Tab tab;
        public Tab Tab { get => tab; }
        private Program program = null;
        public TabControl(Program program)
        {
            this.program = program;
            Logger.Info("Creating Tab Component");

            this.tab = new Tab("P_TabH_01")
            {
                BackgroundColor = Color.Transparent,
                Focusable = true,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                },
            };
            tab.UnitSize = new UnitSize(240, 10);
            if (this.tab != null)
            {
                // subjects is a field initializer, so it is already filled when this loop runs;
                // its order sets the item indexes, 0 for the first entry and 1 for the second.
                for (int i = 0; i < subjects.Length; i++)
                {
                    var tabItemData = new TabItemData(subjects[i], "C_TextBoxSingleLine_01", "C_TextTileSingleLine_01");
                    this.tab.AddTabItem(tabItemData);
                }
                this.tab.TabEvent += this.OnTabEvent;
                this.tab.KeyEvent += this.OnTabKeyEvent;
                this.tab.FocusGained += OnTabFocusGained;
                this.tab.FocusLost += OnTabFocusLost;
                // With touch and tap input switched off, the tab reacts to key and focus input.
                this.tab.InputEnabler["Touch"] = false;
                this.tab.InputEnabler["Tap"] = false;
                this.tab.UpdateLayout();
            }
        }
        private static int SelectedTabIdx = 0;
        private void ViewFocusGained(object sender, EventArgs e)
        {
            Logger.Debug("ViewFocusGained start");
            Logger.Debug("ViewFocusGained end");
        }
        private void OnTabFocusLost(object sender, EventArgs e)
        {
            Logger.Info("tab focus lost");
            this.tab.OnFocusLost();
        }
        /// <summary>
        /// Focus always moves to item 0 when the tab gains focus, whatever item was active before.
        /// </summary>
        private void OnTabFocusGained(object sender, EventArgs e)
        {
            Logger.Info("tab focus gained");
            this.tab.SetFocusTo(0);
            this.tab.OnFocusGained();
        }

        /// <summary>
        /// e.clickItemIndex follows the order of subjects, so 0 is the first title and 1 the
        /// second.
        /// </summary>
        private void OnTabEvent(object sender, TabEventArgs e)
        {
            Logger.Info("OnTabEvent" + e.EventType);
            TTSController.WorkmodeTTS(e.clickItemIndex);

        }
        private string[] subjects = { Text.Resources.COM_SID_WIRELESS, Text.Resources.COM_SID_WIRED };

        /// <summary>
        /// Returns true for every key-down, marking it handled whether or not it is Back; key-up
        /// events and events with a null key or source return false and are left for other
        /// handlers.
        /// </summary>
        private bool OnTabKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key != null && source != null)
            {
                Logger.Info("OnTabKeyEvent" + e.Key.State);
                if (e.Key.State == Key.StateType.Down)
                {
                    Logger.Debug("SDHeader : " + e.Key.KeyPressedName + " is pressed");
                    switch (e.Key.KeyPressedName)
                    {
                        // Back exits the app.
                        case "XF86Back": program.Exit(); break;
                    }
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }

        }
    }
}
