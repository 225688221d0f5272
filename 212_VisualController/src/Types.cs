/*
 * Declares the contract through which the animation and view code read and change the shared
 * virtual-screen state, and the enums that state is expressed in. RunningState and ScreenScaleMode
 * describe what the controller is doing and how sizing is constrained. Direction tells the
 * indicator which move or scale step happened. The remaining enums name image, mouse,
 * background-app and animation-marker states.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.System.DisplayRotator;

namespace VisualController
{
    /// <summary>
    /// Implementations hold the current ViewInfo, scale type, orientation and output type.
    /// VirtualScreenAnimation reads sizes and limits from it and writes each target position and
    /// size back through SetViewInfo and SetViewPosition.
    /// </summary>
    public interface IScreenViewModel
    {
        void Dispose();

        #region properties interface
        RunningState CurrentMode { get; set; }
        ScreenScaleMode CurrentScreenScaleMode { get; set; }
        MultiscreenInfo LastMultiScreenInfo { get; }
        #endregion properties interface

        #region methods interface
        bool IsCurrentTVSource();
        void SaveCurrentViewInfo();
        #endregion methods interface

        #region viewmodel interface
        RootLayout Rootlayout { get; set; }
        #region Current Screen Data
        ViewInfo ScreenViewInfo { get; }
        UnitSize GetMaxScreenSize();
        int GetMaxPixelWidth();
        int GetMaxPixelHeight();
        int GetMaxUnitWidth();
        int GetMaxUnitHeight();
        UnitSize GetViewSizeByType(ScreenScaleType type);
        void SetViewPosition(int x, int y);
        void SetViewInfo(int x, int y, int width, int height);
        void SetViewInfo(ViewInfo viewInfo);
        UnitPosition GetPivotPosition();
        ViewInfo GetDefaultViewInfo();
        #endregion Current Screen Data
        #region Screen Data Methods (For Editor State & Menu)
        /// <summary>
        /// Callers check these before stepping ScreenScaleType by one, so a step is only taken when
        /// the current type is not already at that end.
        /// </summary>
        bool IsCurrentMinScale();
        bool IsCurrentMaxScale();
        bool IsCurrentFullScreen();
        ScreenScaleType GetMaxScaleType();
        ScreenScaleType GetMinScaleType();
        ScreenScaleType GetScreenScaleType();
        void SetScreenScaleType(ScreenScaleType type);
        /// <summary>
        /// The returned width and height are used as integer divisors when move distances are
        /// computed, so each must be non-zero or that division throws.
        /// </summary>
        UnitSize GetScaleMoveStep(ScreenScaleType? type = null);
        #endregion
        #region Current Screen Configuration Info Methods
        bool IsPortrait();
        OrientationType GetOrientation();
        void SetOrientation(DisplayRotatorOrientation orientation);
        void SetOrientation(float angle);
        UnitSize GetScreenUnitSize();
        void SetScreenOutputType(ScreenOutputType type);
        ScreenOutputType GetScreenOutputType();
        bool SetTopAppId(VirtualScreenApplication app);
        string GetTopAppId();
        BackgroundApps GetInstalledBGApp();
        bool IsFixedScaleMode();
        bool IsTopAppSupportPortraitScreen();
        #endregion
        #endregion viewmodel interface
    }

    /// <summary>
    /// The current mode picks the outline colour chip. Under solution scaling, it also decides
    /// whether a finished animation hides only the quick-setting background or calls HideAll.
    /// </summary>
    public enum RunningState
    {
        edit = 0,       //edit or set size
        done,           //move
        quicksetting,   //quicksetting menu open
        mousesetting,   //mouse setting menu open
        conflict        //set size conflict
    }

    public enum ScreenScaleMode
    {
        Max = 0,        // Virtual Screen size is fix to Max
        Min,            // Virtual Screen size is fix to Min
        FullScreen,
        Oobe,           // Set basic size in oobe flow
        Normal,        // Size adjustable mode
        Loading,        // Size fixed while the screen loads
    }

    /// <summary>
    /// LeftWheel and RightWheel mark scale-down and scale-up steps, and Wheel marks any flex move.
    /// None is sent when a move key matches no arrow.
    /// </summary>
    public enum Direction
    {
        Up = 0,
        Down,
        Left,
        Right,
        LeftWheel,
        RightWheel,
        Wheel,
        None,
    }

    public enum BackgroundApps
    {
        Unknown = 0,
        ActiveAmbient,
        PillarBox,
        None,
    }

    public enum ImageStatus
    {
        Normal = 0,
        Focus,
        Dim,
    }

    public enum MouseStatus
    {
        None = 0,
        TouchDown,
        ReadyDrag,
        DraggingScreen
    }

    public enum MouseJsonMarker
    {
        Paused = 0,
        ScrollUp,
        ScrollDown,
        ScrollFadein,
        ScrollGuide,
        DragAndScrollFadein,
        DragAndScrollGuide,
        StartDrag,
        StopDrag
    }
}
