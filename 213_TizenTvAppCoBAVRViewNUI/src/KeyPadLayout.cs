/*
 * Draws one key pad from the layout file named by Layout and removes it again. OnStart loads the
 * file through XmlParse and subscribes to the play-exit and key-pressed events before handing on
 * to KeyPadBase.OnStart. If loading fails, nothing is subscribed. OnCreate builds a single row of
 * buttons on the static main board and fills LayoutInfomation with the button list, the first and
 * last button and the default focus. OnDestory reverses both steps: it unsubscribes, clears
 * LayoutInfomation and removes the board.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// A button pad drawn from its layout file (the number, option, colour, secure and playback
    /// pads): a row of its buttons, less those the launch checks turned off, over the window's
    /// bottom. FocusMgr moves the focus over them; OK on a button sends its key, and Done sends
    /// its key and closes the pad.
    /// </summary>
    internal class KeyPadLayout : KeyPadBase
    {
        /// <summary>
        /// The side of each square button, in display units. The fake view and the view layout get
        /// ButtonUnits + 4 = 16 units.
        /// </summary>
        private const int ButtonUnits = 12;
        /// <summary>
        /// Static, so there is one board for all instances. Null means no pad is built, and
        /// OnDestory only removes the root when it is set.
        /// </summary>
        private static Layout mainBoard = null;

        public static KeyPadLayout Instance { get; } = new KeyPadLayout();

        /// <summary>The layout the next start shows.</summary>
        public string Layout { get; set; }

        public override void OnStart()
        {
            // Tearing down first drops the previous start's subscriptions and buttons. Without it,
            // a second start would subscribe OnKeyPressed twice and every key would be sent two
            // times.
            OnDestory();
            if (!XmlParse.Instance.Load(Layout))
            {
                return;
            }
            EventMgr.Instance.PlayExitEvent += OnPlayExit;
            EventMgr.Instance.KeyPressedEvent += OnKeyPressed;
            base.OnStart();
        }

        protected override void OnCreate()
        {
            var info = LayoutInfomation.Instance;
            info.Clear();
            Layout fakeview = OnCreateFakeView(BaseLayout, ButtonUnits + 4);
            OnCreateViewLayout(ButtonUnits + 4, fakeview);
            mainBoard = OnCreateMainBoard();
            var row = new Layout(LayoutTypes.Horizontal) { Name = "buttonRow", UnitSize = new UnitSize(mainBoard.UnitSizeWidth, ButtonUnits) };
            row.LayoutParam.Align = Aligns.Center;
            mainBoard.Add(row);

            var names = new List<string>();
            foreach (string name in XmlParse.Instance.ButtonOrder)
            {
                // A divider is kept only after a button and never twice in a row; a trailing one
                // is removed after the loop. Example: [Divider, A, Divider, Divider, B, Divider]
                // gives [A, Divider, B].
                if (name == ResourceDef.Divider)
                {
                    if (names.Count > 0 && names[names.Count - 1] != ResourceDef.Divider)
                    {
                        names.Add(name);
                    }
                    continue;
                }
                // A disused key is skipped before its element is looked up, so it gets neither a
                // button nor a list entry.
                if (KeyPadCheck.CheckDisusedKeys(name))
                {
                    continue;
                }
                // The text wins over the title, and the focused image falls back to the normal
                // image.
                XmlParse.CXmlElment elment = XmlParse.Instance.ElmentDictionary[name];
                var btnInfo = new ButtonInfo
                {
                    Name = name,
                    BtnName = name,
                    type = elment.Type,
                    Title = elment.Text ?? elment.Title,
                    Tts = elment.Tts,
                    KeyCode = elment.KeyCode,
                    Image = elment.Image,
                    FocImage = elment.FocImage ?? elment.Image,
                };
                // Each button is ButtonUnits square, converted to pixels by DisplayMetrics.
                var button = new CustomButton(btnInfo) { Size = new Size(DisplayMetrics.Instance.UnitToPixel(ButtonUnits), DisplayMetrics.Instance.UnitToPixel(ButtonUnits)) };
                btnInfo.btnObj = button;
                row.Add(button);
                info.ButtonDictionary.Add(name, name);
                info.ButtonDictionary.Add(name, btnInfo);
                names.Add(name);
            }
            if (names.Count > 0 && names[names.Count - 1] == ResourceDef.Divider)
            {
                names.RemoveAt(names.Count - 1);
            }
            info.ButtonList.AddRange(names);
            info.FirstBtn = names.Count > 0 ? names[0] : null;
            info.LastBtn = names.Count > 0 ? names[names.Count - 1] : null;
            // HighLight becomes the default focus only if that button survived the checks.
            // Otherwise the first button is used, and on an empty pad the focus is null.
            info.DefaultFocus = XmlParse.Instance.HighLight != null && names.Contains(XmlParse.Instance.HighLight) ? XmlParse.Instance.HighLight : info.FirstBtn;
            SetInputRegion();
            OnUpdateLayout();
            EventMgr.Instance.OnKpiProcessEvent(TypeDef.KPIEvents.SHOW, Layout);
        }

        /// <summary>
        /// In C#, removing a handler that was never added does nothing, so this also works before
        /// the first start. The root is removed only while a board exists.
        /// </summary>
        public override void OnDestory()
        {
            EventMgr.Instance.PlayExitEvent -= OnPlayExit;
            EventMgr.Instance.KeyPressedEvent -= OnKeyPressed;
            LayoutInfomation.Instance.Clear();
            if (mainBoard != null)
            {
                OnRemoveRootBase();
                mainBoard = null;
            }
            base.OnDestory();
        }

        /// <summary>OK on a button (FocusMgr names the focused one): its key goes out; Done closes the pad.</summary>
        private void OnKeyPressed(string name)
        {
            // A null name, or a name GetBtnInfo does not resolve, is ignored.
            ButtonInfo btnInfo = name == null ? null : LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(name, false);
            if (btnInfo == null)
            {
                return;
            }
            // A KeyCode of 0 means the button sends no key.
            if (btnInfo.KeyCode != 0)
            {
                KeyMap.Instance.SendKey(btnInfo.KeyCode);
            }
            // Done ends the pad through the exit event, whose handler here animates the board, and
            // writes 0 to the pad-show vconf. Any other button starts the exit timer for
            // ResourceDef.ExitSeconds instead.
            if (name == ResourceDef.BtnDone)
            {
                EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                CheckApi.SetPadShowVconf(0);
            }
            else
            {
                ExitTimer.Instance.OnStartTimer(ResourceDef.ExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
            }
        }

        private void OnPlayExit(string reason)
        {
            // Animates the board toward 0 and passes ProgressFinished as the completion callback.
            OnShowOpcAnimation(mainBoard, 0f, ProgressFinished);
        }
    }
}
