/*
 * Declares the video window calls. Game bar zoom windows come in two forms: by window id, with the
 * source and destination rectangles as separate x, y, h, w numbers, or by window index, with
 * RectangleInformation values plus the main window's rectangle. Windows can be created, moved,
 * switched on or off, counted, read back and saved with SaveGameBarSettings. A window can be set
 * as a whole, or only its source side or only its destination side.
 */
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The video window of one profile and sub id: size, picture size, rotation, still picture
    /// and the game bar zoom windows. Rectangles are given as x, y, h, w.
    /// </summary>
    public interface IVideoControl : IDisposable
    {
        int SetPictureSize(PictureSizeType pictureSize, bool save = true);
        int GetPictureSize(ref PictureSizeType pictureSize);
        int CheckPictureSize(PictureSizeType pictureSize, ref bool result);
        /// <summary>
        /// Height comes before width here, as in every rectangle of this interface, so a window
        /// 1920 wide and 1080 high at the origin is SetSize(0, 0, 1080, 1920).
        /// </summary>
        int SetSize(int x, int y, int h, int w);
        int GetSize(ref int x, ref int y, ref int h, ref int w);
        int SetXWindow(uint windowId);
        int SetDefaultSize();
        int SetRotation(Rotation rotate);
        /// <summary>
        /// The new window's id comes back through zoomWindowId, and that id is what the id-based
        /// Set, Get and Delete calls take.
        /// </summary>
        int CreateGameBarZoomWindow(ref int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC, int xDST, int yDST, int hDST, int wDST);
        int DeleteGameBarZoomWindow(int zoomWindowId);
        int DeleteAllGameBarZoomWindows();
        int CreateGameBarZoomWindow(ref int zoomWindowIndex, RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect);
        int DeleteGameBarZoomWindow(int zoomWindowIndex, RectangleInformation mainWindowRect);
        int DeleteAllGameBarZoomWindows(RectangleInformation mainWindowRect);
        int SetGameBarZoomWindow(int zoomWindowId, bool onOff);
        int SetAllGameBarZoomWindows(bool onOff);
        int GetNumberOfGameBarZoomWindows(ref int numberOfWindows);
        int IsGameBarZoomWindowStarted(int zoomWindowId, ref bool isStarted);
        int SetGameBarZoomWindowSrcDst(int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC, int xDST, int yDST, int hDST, int wDST);
        int SetGameBarZoomWindowSrcDst(int zoomWindowIndex, RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect);
        int SetGameBarZoomWindowSrc(int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC);
        int SetGameBarZoomWindowDst(int zoomWindowId, int xDST, int yDST, int hDST, int wDST);
        int SetGameBarZoomWindowDst(int zoomWindowIndex, RectangleInformation mainWindowRect, RectangleInformation dstZoomRect);
        int GetGameBarZoomWindowSrcDst(int zoomWindowId, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC, ref int xDST, ref int yDST, ref int hDST, ref int wDST);
        int GetGameBarZoomWindowSrc(int zoomWindowId, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC);
        int GetGameBarZoomWindowDst(int zoomWindowId, ref int xDST, ref int yDST, ref int hDST, ref int wDST);
        int IsGameBarZoomAvailable(ref ZoomSharingAvailableType zoomType);
        int GetSRCSize(ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC);
        int SaveGameBarSettings();
        int GetLastWindowId(ref int zoomWindowId);
        /// <summary>
        /// Reads, for the given source and resolution, whether zoom is started and both rectangles,
        /// all through ref parameters.
        /// </summary>
        int GetGameBarZoomData(Source source, Resolution resolution, ref bool isStarted, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC, ref int xDST, ref int yDST, ref int hDST, ref int wDST);
        int SetXWindowSize(uint windowId, int x, int y, int h, int w);
        int SetStill(bool onOff);
        int GetStill(ref bool onOff);
    }
}
