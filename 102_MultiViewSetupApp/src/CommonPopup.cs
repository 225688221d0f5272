/*
 * Base for modal popups. The constructor builds a full-screen tinted backdrop on the window's
 * default layer and puts a PopupBottom inside it. Subclasses then fill in the title, message,
 * buttons and handlers through the write-only properties and SetPopupButton. ShowPopup makes the
 * backdrop visible, moves focus to it and reads the title, message and first button aloud through
 * TTS; HidePopup hides it and raises OnHide. The isShow flag turns a repeated show or hide into a
 * no-op, and Dispose detaches the handlers attached here before disposing the two views.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using MultiScreen.Controls;
using MultiViewSetupApp.Utils;

namespace MultiViewSetupApp
{
    internal abstract class CommonPopup : IDisposable
    {
        public string TitleText 
        { 
            set { popupBase.TitleText = value; } 
        }

        public string MessageText 
        {
            set { popupBase.MessageText = value; }
        }

        /// <summary>
        /// Write-only: the handler is stored so Dispose can detach it, then added to the popup next
        /// to the constructor's own TTS button handler.
        /// </summary>
        public EventHandler<PopupBase.ButtonEventArgs> ButtonEvent
        {
            set
            {
                this.btnEventCb = value;
                popupBase.ButtonEvent += btnEventCb;
            }
        }

        /// <summary>
        /// Follows the same store-then-attach pattern as ButtonEvent; the handler's bool result
        /// reports whether the key was consumed.
        /// </summary>
        public EventHandlerWithReturnType<object, View.KeyEventArgs, bool> KeyEvent
        {
            set
            {
                this.keyEventCb = value;
                popupBase.KeyEvent += keyEventCb;
            }
        }
        

        private bool disposedValue = false;
        private RootLayout rootLayout = null;
        private PopupBottom popupBase = null;
        private EventHandler<PopupBase.ButtonEventArgs> btnEventCb = null;
        private EventHandlerWithReturnType<object, View.KeyEventArgs, bool> keyEventCb = null;

        /// <summary>
        /// Visibility flag, so Show and Hide each act only when the state really changes.
        /// </summary>
        private bool isShow = false;
        public delegate void onHide();
        /// <summary>
        /// Starts as an empty delegate, so the event can be raised even when nothing has
        /// subscribed.
        /// </summary>
        public event onHide OnHide = () => { };

        public CommonPopup()
        {
            // The backdrop centres its single child, the popup, over the whole default layer.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LayoutLinear)
            {
                Name = "CommonPopupVew",
                BackgroundColor = Utility.Hex2Color(0x131D22, 0.4f),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true
            };

            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.CENTER;


            popupBase = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(119, 50),
                UnitPosition = new UnitPosition(1, 20),
                Focusable = true
            };


            // The popup is laid out and its appear animation started here, at construction.
            // Whether anything is visible is still decided later, when Show calls rootLayout.Show.
            popupBase.UpdateLayout();
            popupBase.ShowWithAppearAnimation();
            rootLayout.Add(popupBase);
            rootLayout.UpdateLayout();

            // This base handler speaks the text of the button each event refers to, and it stays
            // attached next to any handler a subclass sets.
            popupBase.ButtonEvent += OnButtonEvent;
        }

        /// <summary>
        /// In the finalizer path, Dispose(false) only detaches handlers and marks the object
        /// disposed; it does not dispose the views.
        /// </summary>
        ~CommonPopup()
        {
            FSLogger.Error("[" + rootLayout?.Name + "] Destruct");
            Dispose(false);
            popupBase = null;
        }

        public void SetPopupButton(string btn1)
        {
            popupBase.ButtonCount = 1;
            popupBase.SetButtonText((int)PopupBase.ButtonIndexTypes.First, btn1);
            popupBase.FocusedButtonIndex = (int)PopupBase.ButtonIndexTypes.First;
        }

        public void SetPopupButton(string btn1, string btn2)
        {
            popupBase.ButtonCount = 2;
            popupBase.SetButtonText((int)PopupBase.ButtonIndexTypes.First, btn1);
            popupBase.SetButtonText((int)PopupBase.ButtonIndexTypes.Second, btn2);
            popupBase.FocusedButtonIndex = (int)PopupBase.ButtonIndexTypes.First;
        }
        

        /// <summary>
        /// Handlers are detached on every call while popupBase is non-null. The views are disposed
        /// at most once, and only through Dispose(), never from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            FSLogger.Error(string.Format("[{0}] Dispose PopupView disposedValue : {1}, disposing : {2}",
                rootLayout?.Name, disposedValue, disposing));

            if (popupBase != null)
            {
                popupBase.ButtonEvent -= btnEventCb;
                popupBase.KeyEvent -= keyEventCb;
                popupBase.ButtonEvent -= OnButtonEvent;
            }

            if (!disposedValue)
            {
                if (disposing)
                {
                    EraseUtil.DisposeAndErase(ref popupBase);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Called only from ShowPopup. Focus moves to the backdrop and the first button is focused
        /// again, so a reshown popup starts on button one.
        /// </summary>
        private void Show()
        {
            FSLogger.Error("[" + rootLayout?.Name + "] m_Show");

            if (rootLayout == null)
            {
                FSLogger.Error("[" + rootLayout?.Name + "] skip show. rootLayout is null.");
                return;
            }

            if (isShow == true)
            {
                FSLogger.Error("[" + rootLayout?.Name + "] already show.");
                return;
            }

            isShow = true;
            rootLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
            popupBase.FocusedButtonIndex = (int)PopupBase.ButtonIndexTypes.First;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Debug(string.Format("Focused Button Index : {0}, e : {1}", e.ButtonIndex, e));
            Singleton<TTSWraper>.GetInstance().Play(popupBase.GetButtonText(e.ButtonIndex), TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// OnHide is raised only when the popup was actually visible, so a second HidePopup does
        /// not notify twice.
        /// </summary>
        private void Hide()
        {
            FSLogger.Error("[" + rootLayout?.Name + "] m_Hide");

            if (rootLayout == null)
            {
                FSLogger.Error("[" + rootLayout?.Name + "] skip hide. rootLayout is null.");
                return;
            }

            if (isShow == false)
            {
                FSLogger.Error("[" + rootLayout?.Name + "] already hide.");
                return;
            }

            isShow = false;
            rootLayout.Hide();

            OnHide?.Invoke();
        }

        public void ShowPopup()
        {
            FSLogger.Error("[" + rootLayout?.Name + "] Show popup");

            Show(); //FirstShowProcess
            PlayTTSFirstEnter();
        }

        public void HidePopup()
        {
            FSLogger.Error("[" + rootLayout?.Name + "] Hide popup");


            Hide(); //FirstHideProcess
        }

        /// <summary>
        /// Builds "title, message, first button". For example, title Delete, message "Delete
        /// items?" and first button Delete give "Delete, Delete items?, Delete". Only the first
        /// button is read, even when two are set.
        /// </summary>
        private void PlayTTSFirstEnter()
        {
            var Text = string.Empty;

            Text += popupBase.TitleText;
            Text += ", ";
            Text += popupBase.MessageText;
            Text += ", ";
            Text += popupBase.GetButtonText((int)PopupBase.ButtonIndexTypes.First);

            Singleton<TTSWraper>.GetInstance().Play(Text, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Each call adds a new 109x32 image box to the popup's custom area and sets that area's
        /// height to 32; earlier images are not removed here.
        /// </summary>
        public void SetImage(string imageUrl)
        {
            FSLogger.Error("["+rootLayout?.Name + " SetImage]");
            ImageBox imageBox = new ImageBox("C_ImageBox_01")
            {
                Name = "imageBox",
                UnitSize = new UnitSize(109, 32),
                ResourceUrl = imageUrl,
            };


            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            popupBase.CustomHeight = 32;
            
            popupBase.AddToCustom(imageBox);

        }


        public void Dispose()
        {
            FSLogger.Error("[" + rootLayout?.Name + "] Dispose");
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
