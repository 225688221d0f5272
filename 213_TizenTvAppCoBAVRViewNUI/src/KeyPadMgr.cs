namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Shows the pad a launch asked for: the setting pad (KeyPadSetting) for the setting view,
    /// else the button pad of the layout (KeyPadLayout). It gives the pad the keys (FocusMgr),
    /// remembers the focused button of each kind of pad and reads it out, and takes the pad down
    /// (with its pending reading and exit count) when the app exits: a pad on screen plays its
    /// exit first, with none the app exits at once.
    /// </summary>
    internal class KeyPadMgr
    {
        private static KeyPadMgr instance;
        private KeyPadBase current;

        /// <summary>The last start found no layout of its name and made no pad (AppEntry then skips what follows a shown pad).</summary>
        public bool NoPad { get; private set; }

        public static KeyPadMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KeyPadMgr();
                }
                return instance;
            }
            set => instance = value;
        }

        public bool OnInit(ref NUIApp app)
        {
            if (app == null)
            {
                return false;
            }
            KeyPadCheck.NuiApp = app;
            EventMgr.Instance.PlayExitEvent += OnPlayExit;
            EventMgr.Instance.ExitEvent += OnExit;
            CheckApi.RegisterPowerEventHandler();
            CheckApi.RegisterUsbConnectedEventHandler();
            return true;
        }

        public void OnStart(string name, string pretype, TypeDef.Direction dir, TypeDef.GuideType guide, ViewTypes.ViewType viewType)
        {
            CommLogger.Error($"KeyPadMgr.OnStart {name}, {pretype}, {dir}, {viewType}");
            EndPad();
            CheckApi.IsExit = false;
            NoPad = false;
            if (viewType == ViewTypes.ViewType.E_VIEW_SETTING)
            {
                current = KeyPadSetting.Instance;
                current.OnStart();
            }
            else
            {
                KeyPadLayout.Instance.Layout = name;
                KeyPadLayout.Instance.OnStart();
                if (!KeyPadLayout.Instance.Created)
                {
                    // No layout of that name: there is no pad to show, and the launch ends.
                    NoPad = true;
                    EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                    return;
                }
                current = KeyPadLayout.Instance;
            }
            FocusMgr.Instance.OnCreate();
            EventMgr.Instance.FocusEvent += OnFocus;
            CheckApi.SetPositionVconf(dir);
            CheckApi.SetPadShowVconf((int)ResourceDef.VConfState.SHOW);
        }

        /// <summary>A button took the focus: it is remembered for this kind of pad and read out.</summary>
        private void OnFocus(string name, EventMgr.FocusState state)
        {
            if (state != EventMgr.FocusState.On)
            {
                return;
            }
            KeyMemory.SetMemory(CheckApi.GetFileType(ViewTypes.viewType), ViewTypes.realPadType, name);
            TTSHelper.Instance.PlayFocusVoiceGuide(name);
        }

        private void EndPad()
        {
            EventMgr.Instance.FocusEvent -= OnFocus;
            ExitTimer.Instance.OnEndTimer();
            TTSHelper.Instance.OnEndTimer();
            FocusMgr.Instance.OnDestory();
            FocusMgr.Instance = null;
            current?.OnDestory();
            current = null;
            KeyPadBase.OnRemoveRootBase();
        }

        private void OnPlayExit(string reason)
        {
            CheckApi.IsExit = true;
            ExitTimer.Instance.OnEndTimer();
            if (current == null)
            {
                EventMgr.Instance.OnExitEvent(true, false);
            }
        }

        private void OnExit(bool playEmptyTTS, bool isPreHide)
        {
            EndPad();
        }

        public void OnEnd()
        {
            EndPad();
            EventMgr.Instance.PlayExitEvent -= OnPlayExit;
            EventMgr.Instance.ExitEvent -= OnExit;
            KeyPadSetting.Instance.OnEnd();
            EntityMgr.Instance.OnEnd();
        }

        public void OnDestory()
        {
            TTSHelper.Instance.OnTerminate();
        }
    }

    /// <summary>
    /// The switch from one pad to another (the setting pad's down key): the app's one switcher,
    /// dropped with the app.
    /// </summary>
    internal class ViewSwitchMgr
    {
        private static ViewSwitchMgr instance;

        public static ViewSwitchMgr Instance
        {
            get => instance ??= new ViewSwitchMgr();
            set => instance = value;
        }

        public void OnDestory()
        {
            LaunchCountMemory.SetSwitch(0);
        }
    }
}
