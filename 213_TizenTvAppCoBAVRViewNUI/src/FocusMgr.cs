/*
 * Single shared focus controller that connects window key events to the Focus base class. OnCreate
 * sets the initial focus, subscribes to Window.Instance.KeyEvent and grabs keys through KeyMap;
 * OnDestory undoes the grab and subscription, so the two must be paired. Key presses move focus or
 * forward the key to EventMgr, and Left/Right releases arm the wrap-around used by the next move.
 */
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class FocusMgr : Focus
    {
        private static FocusMgr instance;
        /// <summary>
        /// Created on first read; the setter lets the instance be replaced, and assigning null
        /// makes the next read create a fresh one.
        /// </summary>
        public static FocusMgr Instance { get { if (instance == null) { instance = new FocusMgr(); } return instance; } set { instance = value; } }

        public void OnCreate()
        {
            SetFocusBtn();

            Window.Instance.KeyEvent += OnKeyEventHandler;
            // Releases any earlier grab before grabbing again.
            KeyMap.Instance.UnGrabKey();
            KeyMap.Instance.GrabKey();

        }

        public void OnDestory()
        {
            KeyMap.Instance.UnGrabKey();

            Window.Instance.KeyEvent -= OnKeyEventHandler;

        }

        /// <summary>
        /// Key event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            // Releases only handle Left and Right, arming the loop flag when focus is on the first
            // or last button; every other action happens on key down.
            if (e.Key.State == Key.StateType.Up)
            {
                CommLogger.Error("Key: " + e.Key.KeyPressedName + " Up.");
                switch (e.Key.KeyPressedName)
                {
                    case "Left":
                        SetLoopFocus();
                        break;
                    case "Right":
                        SetLoopFocus();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                CommLogger.Error("Key: " + e.Key.KeyPressedName + " Down.");
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        FeedBack.PlaySound(e.Key.KeyPressedName);
                        // Activates the focused button by name, then asks listeners to refresh
                        // toggles.
                        EventMgr.Instance.OnKeyPressedEvent(CurrentFocus);
                        EventMgr.Instance.OnToggleUpdateEventHandler();
                        break;

                    // Left and Right move without a feedback sound, unlike the other handled keys.
                    case "Left":
                        MoveFocus(TypeDef.Move.Left);
                        break;

                    case "Right":
                        MoveFocus(TypeDef.Move.Right);
                        break;

                    case "Up":
                        FeedBack.PlaySound(e.Key.KeyPressedName);
                        // MoveFocus does not handle Up, so nothing moves here; the key reaches
                        // listeners only through the event below.
                        MoveFocus(TypeDef.Move.Up);

                        // 어떤 뷰 타입이라도 키 눌림 이벤트를 re-routing 함
                        EventMgr.Instance.OnKeyPressedEvent("Up");
                        break;

                    #region Handling Invalid Key
                    case "XF86Exit": //Physical Exit Key
                    case "XF86Back": //Physical Back Key
                        FeedBack.PlaySound(e.Key.KeyPressedName);
                        EventMgr.Instance.OnPlayExitEvent(e.Key.KeyPressedName);
                        CheckApi.ExitByKeys = e.Key.KeyPressedName;
                        // SetPadShowVconf(2) is skipped only when the browser is the current app
                        // and the pad is the number-pin layout.
                        if (CheckApi.CurrentFullAppId != "org.tizen.browser" || ViewTypes.realPadType != ResourceDef.LayoutNumPin)
                        {
                            CheckApi.SetPadShowVconf(2);
                        }
                        break;
                    #endregion
                    
                    #region Handling Invalid Key
                    // These keys get the same treatment as Exit and Back: sound, exit event,
                    // ExitByKeys recorded and the same conditional SetPadShowVconf call.
                    case "XF86Netflix":
                    case "XF86Amazon":
                    case "XF86WWW":
                    case "XF86Home":
                    case "XF86ChannelGuide":
                    case "XF86RaiseChannel":
                    case "XF86LowerChannel":
                    case "XF86KeyTVPlus":
                    case "XF86AndroidMenu":
                    case "XF86BTVoice":
                        FeedBack.PlaySound(e.Key.KeyPressedName);
                        EventMgr.Instance.OnPlayExitEvent(e.Key.KeyPressedName);
                        CheckApi.ExitByKeys = e.Key.KeyPressedName;
                        if (CheckApi.CurrentFullAppId != "org.tizen.browser" || ViewTypes.realPadType != ResourceDef.LayoutNumPin)
                        {
                            CheckApi.SetPadShowVconf(2);
                        }
                        break;
                    #endregion

                    case "XF86More":
                        // The sound plays in every case; in the channel view the key is then
                        // dropped until the filter input box exists, otherwise it is forwarded as
                        // a colour toggle button press.
                        FeedBack.PlaySound(e.Key.KeyPressedName);
                        //74880 채널 번호 입력 후 Filter 버튼을 클릭하면 팝업에서 ‘\u2261’키가 입력되는 현상 bug fix (Filter Keyboard 팝업이 Full 일 경우)
                        if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL && CheckApi.IsFilterInputBoxCreate == false)
                            break;
                        EventMgr.Instance.OnKeyPressedEvent(ResourceDef.BtnToggleColor); //YELLOW
                        break;
                }
            }
        }
    }
}
