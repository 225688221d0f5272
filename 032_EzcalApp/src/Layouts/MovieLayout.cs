using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Configs;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.Multimedia;
using EzcalApp.Service.Rotator;
using Tizen.NUI;

namespace EzcalApp.Layouts
{
    /// <summary>
    /// Layout which shows a video.
    /// </summary>
    internal class MovieLayout 
    {
        /// <summary>
        /// Root layout for showing MovieLayout 
        /// </summary>
        private RootLayout rootLayout;

        /// <summary>
        /// Layout which holds the video canvas view.
        /// </summary>
        private Layout movieLayout;

        /// <summary>
        ///  Video canvas view of the layout
        /// </summary>
        private VideoCanvasView videoCanvasView;

        /// <summary>
        /// Multimedia manager
        /// </summary>
        private MultimediaManager multimdeiaMgr;

        /// <summary>
        /// Integer value of OSD width unit
        /// </summary>
        private int osdWidthUnitSize;

        /// <summary>
        /// Integer value of OSD height unit
        /// </summary>
        private int osdHeightUnitSize;

        /// <summary>
        /// is shown movie layout
        /// </summary>
        private bool isShown;

        /// <summary>
        /// Constructor of MovieLayout class
        /// </summary>
        /// <param name="rootLayout">A root layout of application</param>
        public MovieLayout(RootLayout rootLayout)
        {
            // The root layout is kept so the movie layout can be attached to it and later removed.
            this.rootLayout = rootLayout;
            Initialize();
        }

        /// <summary>
        /// Initializer of MovieLayout class
        /// </summary>
        private void Initialize()
        {
            FSLogger.Error($"Initialize");
            // The OSD size is divided by 8 to get units, so a 1920 by 1080 OSD gives 240 by 135.
            osdWidthUnitSize = CommonHelper.DoubleToInt32(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.osdWidth / 8);
            osdHeightUnitSize = CommonHelper.DoubleToInt32(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.osdHeight / 8);
            FSLogger.Error($"osdWidthUnitSize: {osdWidthUnitSize}, osdHeightUnitSize: {osdHeightUnitSize}");
            FSLogger.Error($"IsLandscape: {Singleton<RotatorManager>.GetInstance().IsLandscape()}");
            CreateMovieLayout();
            AddVideoCanvasView();
        }

        /// <summary>
        /// Create a movie layout
        /// </summary>
        private void CreateMovieLayout()
        {
            FSLogger.Error($"CreateMovieLayout");
            movieLayout = new Layout
            {
                Name = "movieLayout",
            };

            movieLayout.Hide();

            movieLayout.LayoutParam.ExpandWidthToUIArea = true;
            movieLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExpandToUIArea;
            movieLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExpandToUIArea;
            movieLayout.UpdateLayout();

            rootLayout.Add(movieLayout);
        }

        /// <summary>
        /// Add VideoCanvasView to add movie layout
        /// </summary>
        private void AddVideoCanvasView()
        {
            FSLogger.Error($"AddVideoCanvasView");
            // The multimedia manager is fetched and initialised only once; later rebuilds reuse
            // it.
            if(multimdeiaMgr == null)
            {
                multimdeiaMgr = Singleton<MultimediaManager>.GetInstance();
                multimdeiaMgr.Initialize();
            }

            if (Singleton<RotatorManager>.GetInstance().IsLandscape())
            {
                videoCanvasView = new VideoCanvasView
                {
                    UnitSize = new UnitSize(osdWidthUnitSize, osdHeightUnitSize)
                };
            }
            else
            {
                videoCanvasView = new VideoCanvasView
                {
                    UnitSize = new UnitSize(osdHeightUnitSize, osdWidthUnitSize)
                };
            }
            
            // The canvas is bound to the player's video window so the video is drawn inside it.
            videoCanvasView?.SetPlayer(multimdeiaMgr.videoPlayer.DisplaySettings.GetVideoWindowControl());
            movieLayout?.Add(videoCanvasView);

            movieLayout?.UpdateLayout();
        }

        /// <summary>
        /// Function to get the visibility of MovieLayout 
        /// </summary>
        /// <returns></returns>
        public bool IsVisible()
        {
            if(movieLayout == null)
            {
                return false;
            }

            return movieLayout.Visibility;
        }
        /// <summary>
        /// Update application layout
        /// </summary>
        public void UpdateMovieLayout()
        {
            FSLogger.Error($"UpdateMovieLayout");
            // The visibility state is captured first because Hide clears isShown.
            bool isShownLocal = isShown;
            Hide();

            movieLayout?.Remove(videoCanvasView);
            videoCanvasView?.Dispose();
            videoCanvasView = null;
            // The canvas is recreated so that it picks up the current orientation.
            AddVideoCanvasView();

            if (isShownLocal)
            {
                Show();
                movieLayout?.UpdateLayout();
            }

            // The player is set up again after the canvas is replaced.
            Singleton<MultimediaManager>.GetInstance().SetupPlayer();
        }

        /// <summary>
        /// This is a function that shows a Movie.
        /// </summary>
        public void Show()
        {
            FSLogger.Error($"Show MovieLayout");
            movieLayout?.Show();
            isShown = true;
        }

        /// <summary>
        /// This is a function that hides a Movie.
        /// </summary>
        public void Hide()
        {
            FSLogger.Error($"Hide MovieLayout");
            movieLayout?.Hide();
            isShown = false;
        }

        /// <summary>
        /// This is a function that terminate a Movie.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Error($"Terminate");
            Hide();

            // The multimedia manager is released along with the layout.
            multimdeiaMgr?.Dispose();

            DisposeHelper.DisposeLayout(ref movieLayout);

            rootLayout = null;
            movieLayout = null;
            videoCanvasView = null;
            multimdeiaMgr = null;
        }
    }
}
