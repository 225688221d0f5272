/*
 * Runs the nudge service as a FLUX application in transparent window mode. OnCreate sets up
 * components, the menu language and a bottom-aligned root layout on its own layer, grabs the Exit
 * key and watches focus. Each app control then shows one StartPage when no account is logged in,
 * or exits the app when one is. OnTerminate cleans up the components, the page's view and the
 * focus handler.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Network.Connection;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.Sso.Exception;
using System.Timers;
using Tizen.TV.Service.Sso.OAuth2;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.Window;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
using TextResources;
using com.quavilor.tv.NudgeService;
using NudgeService.Common;
using static NudgeService.Common.Util;


using NudgeService.Common.KPI;


namespace NudgeService {
    internal class Program : FluxApplication {
        /// <summary>
        /// Created in OnCreate and passed to StartPage by OnAppControlReceived, so OnCreate must
        /// run first.
        /// </summary>
        RootLayout rootLayout = null;
        /// <summary>
        /// Kept once it is created, so repeated app controls while logged out reuse the page
        /// instead of rendering another one.
        /// </summary>
        private StartPage startPage = null;
        
        public Program() : base(NUIApplication.WindowMode.Transparent) { }

        protected override void OnCreate() {
            Logger.Start();
            base.OnCreate();

            ComponentEntry.Initialize();
            InitMenuLanguage();
            Window.Instance.SetTransparency(false);
            Window.Instance.BackgroundColor = Tizen.NUI.Color.Transparent;
            Layer layer = new Layer();
            rootLayout = new RootLayout(layer, LayoutTypes.RelativeLayout, true) {
                Name = "MyAccount_RootLayout", ClippingMode= Tizen.NUI.ClippingModeType.ClipToBoundingBox
            };
            rootLayout.LayoutParam.Align = Aligns.Bottom;

            Window.Instance.AddLayer(layer);
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Shared);
            Logger.Err("Current App version : " + GetAppVersion());
            Window.Instance.FocusChanged += Instance_FocusChanged;
            Logger.End();

        }
        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Start();
            Logger.Err("[FocusGained] " + e.FocusGained.ToString());
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e) {
            Logger.Start();
            base.OnLocaleChanged(e);
            Logger.End();
        }
        protected override void OnResume() {
            base.OnResume();
            Logger.Start();

            // Turns focus acceptance back on at resume when the window has it off.
            if (!Window.Instance.IsFocusAcceptable())
            {
                Window.Instance.SetAcceptFocus(true);
            }

            Logger.End();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e) {
            Logger.Start();

            // The KPI log is initialized with the app control before the null check below, so it
            // also receives a null one.
            SSOKPILog.Init(e.ReceivedAppControl);

            if (e.ReceivedAppControl == null)
            {
                Logger.Err("Received AppControl is NULL");
                return;
            }

            bool isHalfMaxDuration = false;
            string strKeyVal = string.Empty;
            if (e.ReceivedAppControl.ExtraData.TryGet("IsHalfOfMaxDuration", out strKeyVal))
            {
                // Any casing of "true", such as "TRUE", turns the flag on. A missing key, an empty
                // value or "yes" leaves it false. The flag is then passed to StartPage.
                isHalfMaxDuration = (!string.IsNullOrEmpty(strKeyVal) && "true".Equals(strKeyVal.ToLowerInvariant()));
            }

            // Any login status other than 1 counts as logged out and shows the page.
            if (Sso.GetLoginStatus() != 1)
            {
                Logger.Err("no account login");
                if (startPage == null)
                {
                    startPage = new StartPage(rootLayout, isHalfMaxDuration);
                    startPage.RenderView();
                }
            }
            else
            {
                //have account login, exit nudgeService
                Logger.Err("have account login, exit");
                Tizen.Applications.Application.Current.Exit();
            }
            Logger.End();
        }
        protected override void OnTerminate() {
            Logger.Start();
            
            ComponentEntry.CleanUp();
            // startPage is still null here if every app control found an account logged in or was
            // null.
            startPage?.DestroyView();
            Window.Instance.FocusChanged -= Instance_FocusChanged;
            
            base.OnTerminate();
        }

        static void Main(string[] args) {
            Logger.Start();
            Program program = new Program();
            // Run blocks for the app's lifetime, and Dispose is called after it returns.
            program.Run(args);
            Logger.End("Main Func Dispose");
            program.Dispose();
        }
    }
}
