using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>The URL of a path the presentation asks the core for.</summary>
    public delegate string GetPathHandler(string srcUrl, bool requestNotify);

    /// <summary>True while the core's screen is to be shown.</summary>
    public delegate bool CheckShowStatusHandler();

    /// <summary>The presentation met a component id it holds no entity of: the core makes one and selects it.</summary>
    public delegate void UseDoneImageHandler(string componentId);

    public delegate void BPIEventDelegate(BPIEvent e);

    /// <summary>
    /// The presentation plug-in (the DLL that CoBAInitData.presentationDllName names), as the core
    /// uses it: the core's entities go in as items, life-cycle and events come back through the
    /// registered BPIMain programs and OnBPIListeners. BPIFactory.AllocInstance loads it.
    /// </summary>
    public interface BPIBase
    {
        void RegisterEvent(OnBPIListener listener);

        void UnregisterEvent(OnBPIListener listener);

        int MainThreadID();

        void Create();

        void Destroy();

        void Start();

        void Stop();

        void Pause();

        void SetWindowVisible(bool visible, bool keepVisible);

        /// <summary>Adds entity under parent (a node this returned before, null for the root); returns the entity's node.</summary>
        object AddItem(object parent, Entity entity);

        object InsertItem(object parent, object previous, Entity entity);

        bool UpdateItem(object curr, Entity entity);

        bool RemoveItem(object curr);

        bool MoveItem(object parent, object previous, object curr);

        bool RequestMove(object obj, bool timeout = false);

        bool SetFocus(object curr);

        bool IsOnScreen(object curr);

        bool IsVisible(object curr);

        bool ShowMenu();

        Entity FocusedEntity();

        void SetGetURLHandler(GetPathHandler handler);

        void SetCheckShowStatusHandler(CheckShowStatusHandler handler);

        void SetUseDoneImageHandler(UseDoneImageHandler handler);

        void SetResourceRootDir(string dir);

        void NotifyDownloadDone(string url);

        void RegisterApp(BPIMain app);

        /// <summary>Runs the plug-in's application (its main loop) with the program's arguments; returns when it ends.</summary>
        void RunApplication(string[] args);

        bool IsMovingMode();

        bool RegisterViewFactory(object viewFactory);

        bool UnregisterViewFactory(object viewFactory);

        IDisposable NewBulkOperation();

        void Show(VisibleType type);

        void Hide(VisibleType type);

        void RegisterWidget(ExternalWidget widget);

        void UnregisterWidget(ExternalWidget widget);

        void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false);

        DirectoryInfo DirInfo();

        ApplicationInfo AppInfo();

        void ShowMessageBox(MessageBox msgBox);

        void ShowToastPopup(ToastPopup toastPopup);

        void ShowToastDebugPopup(ToastPopup toastPopup);

        bool IsMenuVisible();

        bool IsMessageBoxVisible();

        RemoteType RemoteType();

        LibraryBase GetLibrary();

        int WindowID();
    }

    /// <summary>A widget shown over the presentation, which hides it with the screen.</summary>
    public interface ExternalWidget
    {
        void OnShow();

        void OnHide();
    }

    public enum VisibleType
    {
        ALL,
        WINDOW,
        VIEW,
        Main,
        Control,
        Widget,
    }

    /// <summary>How the screen behind a popup or a shown presentation is dimmed.</summary>
    public enum DimType
    {
        DEFAULT,
        DIM_BACKGROUND_FROM_HOME,
        None,
        NONE,
        NoDim,
        DimNone,
        Dim,
        Dim_9,
        DIM_3,
        DimHalf,
        HALF,
        Full,
        FULL,
        FullScreen,
        FULLSCREEN,
        Fullview,
        Normal,
        Basic,
        Single,
        Char,
        Black,
        Black20Per,
        B,
        Background,
        TYPE_BACKGROUND,
        CURRENT_LAYER,
        DIM_PARTIAL,
        DIM_SHOW_ALWAYS,
        DIM_TYPE_SPLIT,
        DarkTuning,
        DimmedComponents,
        Fast,
        HaveDimSection,
        Home,
        Home_Dim,
        OVERLAY,
        Pop,
        RESET_CONTENT_FOCUS,
        SCREEN_DIM,
        SOFT,
        Semitransparent,
        TVGeneral,
        TransparentWithBlur,
        UP_TO_OTHER_WIDGET,
    }

    /// <summary>The remote that gave the last input.</summary>
    public enum RemoteType
    {
        IR,
        Standard,
        RemoteControl,
        RCU1,
        RCU3,
        SMART_REMOTE,
        SmartTouch,
        SPR,
        LINEAR_REMOTE,
        CONTENT_3,
        Controller,
        RemoteCommander,
        MOUSE,
        Mouse,
        LaserPointer,
        CUSTOM,
        // The name the home's state (075 CurrentState) starts with: the arrow keys of the standard remote.
        direction = Standard
    }
}
