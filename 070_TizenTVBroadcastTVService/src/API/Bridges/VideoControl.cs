/*
 * Forwards video-window, picture-size, still-frame and game-bar zoom requests to a remote TV
 * service interface, one remote call per public method. Each method builds a fresh
 * MarshalHelperProxy, registers an output slot for the integer result, pushes the profile and
 * sub-id held in tvsHandle, then its own inputs and output slots, and hands everything to Run
 * along with the shared connection, the interface name, a method-name string and a FunctionCode
 * number. When Run succeeds, the stack temporaries behind the output slots are copied to the
 * caller's ref parameters; when it fails they are left alone and most methods return -1. The proxy
 * is destroyed on both branches before returning. The connection field is static, so every
 * instance sends through the connection handed to the most recently constructed one.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Implements IVideoControl by marshalling each call through MarshalHelperProxy. The class is
    /// unsafe because methods take the addresses of their own local variables and wrap them in
    /// ValueWrapper so the proxy can fill them in.
    /// </summary>
    internal unsafe class VideoControl: TVSDisposable, IVideoControl
    {
        /// <summary>
        /// Static, so one value is shared by all instances. Each constructor overwrites it, and
        /// from then on calls made on any instance, including older ones, go through the connection
        /// assigned last.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection;
        /// <summary>
        /// The same string is used for the wait in the constructor and as the interface argument of
        /// every Run call, so changing it affects both.
        /// </summary>
        private string interfaceName = "com.quavilor.IVideoControl";
        /// <summary>
        /// Holds the profile id and sub-id that _AddInterfaceProfiling pushes into every call. It
        /// is filled once in the constructor and not changed afterwards by this class.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();

        /// <summary>
        /// Stores the profile and sub-id for later calls, replaces the shared static connection,
        /// and then waits on that connection for the interface name before the instance is used.
        /// </summary>
        internal VideoControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection = pTVSConnection;
            // The debug line below is reached only after this call returns, so the "interface
            // ready" message marks the end of the wait.
            tvsConnection.WaitForCreateInterface(interfaceName);

            Logger.Debug("VideoControl -> interface ready");
        }

        /// <summary>
        /// Numeric codes passed as the last argument of Run. Values are implicit and count up from
        /// SetSize = 0, so each member's number is its position: GetStill is 9, SetPictureSize2 is
        /// 25, CheckPictureSize is 35 and CreateGameBarZoomWindow is 61. Inserting, removing or
        /// reordering a member shifts every code after it, so only appending keeps the existing
        /// numbers.
        /// </summary>
        internal enum FunctionCode
        {
            SetSize = 0,
            GetSize,
            SetCropVideo,
            GetCropVideoInfo,
            SetZOrder,
            ExecuteCrossTalkNR,
            ExecuteCrossTalkNRDemo,
            GetCrossTalkNRDemo,
            SetStill,
            GetStill,
            CheckStill,
            SetAspectRatio,
            GetAspectRatio,
            SetZoomOffSet,
            GetZoomOffSet,
            SetDefaultSize,
            GetDefaultSize,
            CheckAspectRatio,
            GetAFD,
            SetAFD,
            GetXWindow,
            GetScreenMode,
            SetScreenMode,
            GetDefaultAspectRatio,
            SetPictureSize,
            /// <summary>
            /// SetPictureSize below sends this code (25) together with the name string
            /// "SetPictureSize". In the same way, GetPictureSize sends GetPictureSize2 (27).
            /// </summary>
            SetPictureSize2,
            GetPictureSize,
            GetPictureSize2,
            ResetPictureSize,
            SetZoomSize,
            GetZoomSize,
            SetZoomPosition,
            GetZoomPosition,
            SetScreenFitOption,
            GetScreenFitOption,
            CheckPictureSize,
            CheckScreenFitOption,
            SetScreenFitPosition,
            GetScreenFitPosition,
            CheckScreenFitPosition,
            CheckPictureSizeSubmenu,
            GetAutoWideOption,
            SetAutoWideOption,
            CheckAutoWideSupported,
            GetPanoramaOption,
            SetPanoramaOption,
            SetXWindow,
            GetAFDGeometryRectSize,
            SetCoarse,
            GetCoarse,
            SetFine,
            GetFine,
            SetAutoAdjustment,
            GetAutoAdjustment,
            SetPCPosition,
            GetPCPosition,
            ResetPCPicture,
            SetTimeShiftPauseStill,
            SetTemporarySize,
            SetRotation,
            SetForeignShell,
            CreateGameBarZoomWindow,
            DeleteGameBarZoomWindow,
            DeleteAllGameBarZoomWindows,
            SetGameBarZoomWindow,
            SetAllGameBarZoomWindows,
            GetNumberOfGameBarZoomWindows,
            IsGameBarZoomWindowStarted,
            SetGameBarZoomWindowSrcDst,
            SetGameBarZoomWindowSrc,
            SetGameBarZoomWindowDst,
            GetGameBarZoomWindowSrcDst,
            GetGameBarZoomWindowSrc,
            GetGameBarZoomWindowDst,
            IsGameBarZoomAvailable,
            GetSRCSize,
            SaveGameBarSettings,
            GetLastWindowId,
            GetGameBarZoomData,
            GetforeignShell,
            GetXWindowSize,
            SetXWindowSize,
            /// <summary>
            /// Codes 82 to 86 are sent by the RectangleInformation overloads. Those overloads reuse
            /// the method-name strings of their integer-argument counterparts, so the code number
            /// is the only argument that differs between the two forms.
            /// </summary>
            CreateGameBarZoomWindow2,
            DeleteGameBarZoomWindow2,
            DeleteAllGameBarZoomWindows2,
            SetGameBarZoomWindowDst2,
            SetGameBarZoomWindowSrcDst2,
        };

        /// <summary>
        /// Pushes the two values that scope each call: the profile id first, then the sub-id. Every
        /// public method calls this exactly once. In some methods it comes right after the result
        /// slot, and in others it comes after all the output slots. PushIn and PushOut carry no
        /// argument names, so the push sequence is all that tells one argument from another. Keep
        /// each method's order as written.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            // The sub-id is widened from ushort to int before pushing, so a subId of 3 is pushed
            // as the int 3.
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Sends the requested picture size and the save flag, which defaults to true when omitted.
        /// Returns whatever was written to the result slot, or -1 when Run reports failure.
        /// </summary>
        public int SetPictureSize(PictureSizeType pictureSize, bool save = true)
        {
            // Starts at -1 so the result slot has a defined value before Run. The same -1 is
            // forced again on failure.
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            // Wraps the address of a stack local. That address is valid only while this method
            // runs, which is why the proxy is created, run and destroyed inside the method and
            // never stored.
            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(pictureSize);
            helperProxy.PushIn(save);

            // Run's bool only says whether the call went through. tRtn is a separate value
            // carrying whatever was written to its slot, and a successful Run may still leave a
            // nonzero code in it.
            if (!helperProxy.Run(tvsConnection, interfaceName, "SetPictureSize", (int)FunctionCode.SetPictureSize2))
            {
                Logger.Error($"Fail: Run(pictureSize={pictureSize}, save={save}) rtn={tRtn}");
                // On failure, whatever tRtn held is logged first and then replaced, so a caller
                // sees -1 for any failed Run, regardless of what the slot contained.
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(pictureSize={pictureSize}, save={save}) returned: rtn={tRtn}");
            }

            // Reached on both branches. It releases the proxy while the locals it points into are
            // still alive.
            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reads the current picture size through a temporary and copies it to pictureSize only on
        /// success. On failure the caller's variable keeps the value it came in with.
        /// </summary>
        public int GetPictureSize(ref PictureSizeType pictureSize)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            // Seeded with P16x9 so the output slot points at a defined value. On success the
            // temporary is copied out whether or not Run changed it.
            PictureSizeType tPictureSize = PictureSizeType.P16x9;
            helperProxy.PushOut(new ValueWrapper(&tPictureSize, tPictureSize.GetType()));

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetPictureSize", (int)FunctionCode.GetPictureSize2))
            {
                Logger.Error($"Fail: Run() rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                pictureSize = tPictureSize;
                Logger.Info($"Run() returned: pictureSize={pictureSize}, rtn={tRtn}");
            }
            
            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Sends one picture size and receives a boolean answer through result. The sequence is:
        /// result slot, profile pair, the size input, then the boolean output slot.
        /// </summary>
        public int CheckPictureSize(PictureSizeType pictureSize, ref bool result)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(pictureSize);
            // Seeded false. It reaches result only in the success branch, so a failed call leaves
            // the caller's bool untouched.
            bool tResult = false;
            helperProxy.PushOut(new ValueWrapper(&tResult, tResult.GetType()));

            if (!helperProxy.Run(tvsConnection, interfaceName, "CheckPictureSize", (int)FunctionCode.CheckPictureSize))
            {
                Logger.Error($"Fail: Run(pictureSize={pictureSize}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                result = tResult;
                Logger.Info($"Run(pictureSize={pictureSize}) returned: result={result}, rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Parameters run x, y, h, w, with height before width, and are pushed in that order. For
        /// example, a window 1920 wide and 1080 high at the origin is SetSize(0, 0, 1080, 1920).
        /// Sent with code 0.
        /// </summary>
        public int SetSize(int x, int y, int h, int w)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            // The push sequence fixes the argument layout of the call. Swapping h and w here would
            // send width as height.
            helperProxy.PushIn(x);
            helperProxy.PushIn(y);
            helperProxy.PushIn(h);
            helperProxy.PushIn(w);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetSize", (int)FunctionCode.SetSize))
            {
                Logger.Error($"Fail: Run(x={x}, y={y}, h={h}, w={w}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(x={x}, y={y}, h={h}, w={w}) returned: rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reads the window geometry into four temporaries, pushed as output slots in x, y, h, w
        /// order after the profile pair, and returns the result code.
        /// </summary>
        public int GetSize(ref int x, ref int y, ref int h, ref int w)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            // Zero-seeded. If Run fails, none of these values reaches the caller.
            int tX = 0;
            int tY = 0;
            int tH = 0;
            int tW = 0;
            helperProxy.PushOut(new ValueWrapper(&tX, tX.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tY, tY.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tH, tH.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tW, tW.GetType()));

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetSize", (int)FunctionCode.GetSize))
            {
                Logger.Error($"Fail: Run() rtn={tRtn}");
                tRtn = -1;
            }
            else 
            {
                // All four are assigned together, only on success. Callers therefore never see a
                // mix of new and old coordinates.
                x = tX;
                y = tY;
                h = tH;
                w = tW;
                Logger.Info($"Run() returned: rtn={tRtn}, (x,y)=({x},{y}, (w,h)=({w},{h})");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Sends a single window id, pushed as uint, with code 46. There is no output beyond the
        /// result code.
        /// </summary>
        public int SetXWindow(uint windowId)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(windowId);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetXWindow", (int)FunctionCode.SetXWindow))
            {
                Logger.Error($"Fail: Run() rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Carries no arguments beyond the profile pair. It is sent with code 15, and its outcome
        /// is reported only through the returned int.
        /// </summary>
        public int SetDefaultSize()
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetDefaultSize", (int)FunctionCode.SetDefaultSize))
            {
                Logger.Error($"Fail: Run() rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Pushes the Rotation value as given and sends it with code 59. The result follows the
        /// same -1-on-failure pattern as the other setters.
        /// </summary>
        public int SetRotation(Rotation rotate)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(rotate);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetRotation", (int)FunctionCode.SetRotation))
            {
                Logger.Error($"Fail: Run() rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Creates a zoom window from a source rectangle and a destination rectangle, each given as
        /// x, y, h, w. The new id comes back through zoomWindowId. The id slot is registered right
        /// after the result slot and before the profile pair, and the eight inputs follow. Code 61.
        /// </summary>
        public int CreateGameBarZoomWindow(ref int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC,
            int xDST, int yDST, int hDST, int wDST)
        {
            int tRtn = -1;
            // Seeded -1. zoomWindowId is assigned only on success, so after a failed call the
            // caller's variable still holds its previous value.
            int tZoomWindowId = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tZoomWindowId, tZoomWindowId.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(xSRC);
            helperProxy.PushIn(ySRC);
            helperProxy.PushIn(hSRC);
            helperProxy.PushIn(wSRC);
            helperProxy.PushIn(xDST);
            helperProxy.PushIn(yDST);
            helperProxy.PushIn(hDST);
            helperProxy.PushIn(wDST);

            if (!helperProxy.Run(tvsConnection, interfaceName, "CreateGameBarZoomWindow", (int)FunctionCode.CreateGameBarZoomWindow))
            {
                Logger.Error($"Fail: Run(SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                zoomWindowId = tZoomWindowId;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Sends only the id to remove, with code 62. The overload that also takes the main window
        /// rectangle uses code 83 instead.
        /// </summary>
        public int DeleteGameBarZoomWindow(int zoomWindowId)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);

            if (!helperProxy.Run(tvsConnection, interfaceName, "DeleteGameBarZoomWindow", (int)FunctionCode.DeleteGameBarZoomWindow))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// No inputs beyond the profile pair; code 63. The overload below that takes a main window
        /// rectangle sends code 84.
        /// </summary>
        public int DeleteAllGameBarZoomWindows()
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "DeleteAllGameBarZoomWindows", (int)FunctionCode.DeleteAllGameBarZoomWindows))
            {
                Logger.Error($"Fail: Run rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Same remote name as the integer overload, but it sends code 82 and adds the main window
        /// rectangle ahead of the source and destination rectangles. Each rectangle is pushed as
        /// one RectangleInformation value rather than four ints. The returned value is called an
        /// index here, and it follows the same seeded-with--1, copy-on-success rule.
        /// </summary>
        public int CreateGameBarZoomWindow(ref int zoomWindowIndex, RectangleInformation mainWindowRect,
                                            RectangleInformation srcZoomRect, RectangleInformation dstZoomRect)
        {
            int tRtn = -1;
            int tZoomWindowIndex = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tZoomWindowIndex, tZoomWindowIndex.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(mainWindowRect);
            helperProxy.PushIn(srcZoomRect);
            helperProxy.PushIn(dstZoomRect);

            if (!helperProxy.Run(tvsConnection, interfaceName, "CreateGameBarZoomWindow", (int)FunctionCode.CreateGameBarZoomWindow2))
            {
                // Logs each rectangle as X, Y, Height, Width, which matches the x, y, h, w
                // convention of the integer overloads.
                Logger.Error($"Fail: Run(Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                zoomWindowIndex = tZoomWindowIndex;
                Logger.Info($"Run(zoomWindowId={zoomWindowIndex}, Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Identifies the window by index and also sends the main window rectangle, pushed after
        /// the index. Code 83.
        /// </summary>
        public int DeleteGameBarZoomWindow(int zoomWindowIndex, RectangleInformation mainWindowRect)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowIndex);
            helperProxy.PushIn(mainWindowRect);

            if (!helperProxy.Run(tvsConnection, interfaceName, "DeleteGameBarZoomWindow", (int)FunctionCode.DeleteGameBarZoomWindow2))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowIndex}, Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowIndex}, Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Sends only the main window rectangle after the profile pair. Code 84.
        /// </summary>
        public int DeleteAllGameBarZoomWindows(RectangleInformation mainWindowRect)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(mainWindowRect);

            if (!helperProxy.Run(tvsConnection, interfaceName, "DeleteAllGameBarZoomWindows", (int)FunctionCode.DeleteAllGameBarZoomWindows2))
            {
                Logger.Error($"Fail: Run(Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Switches one zoom window by id. The id is pushed first and the onOff flag second. Code
        /// 64.
        /// </summary>
        public int SetGameBarZoomWindow(int zoomWindowId, bool onOff)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);
            helperProxy.PushIn(onOff);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetGameBarZoomWindow", (int)FunctionCode.SetGameBarZoomWindow))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, onOff={onOff}) rtn={tRtn}");
                tRtn = 1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, onOff={onOff}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Applies one onOff flag to all zoom windows with a single call. Code 65.
        /// </summary>
        public int SetAllGameBarZoomWindows(bool onOff)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(onOff);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetAllGameBarZoomWindows", (int)FunctionCode.SetAllGameBarZoomWindows))
            {
                Logger.Error($"Fail: Run(onOff={onOff}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(onOff={onOff}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reads the zoom window count. Here the count slot is registered before the profile pair,
        /// unlike GetSize, where outputs come after it.
        /// </summary>
        public int GetNumberOfGameBarZoomWindows(ref int numberOfWindows)
        {
            int tRtn = -1;
            int tNumberOfWindows = 0;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tNumberOfWindows, tNumberOfWindows.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetNumberOfGameBarZoomWindows", (int)FunctionCode.GetNumberOfGameBarZoomWindows))
            {
                // The error log prints the temporary, which is 0 unless the proxy wrote to it.
                // numberOfWindows itself is not changed on this path.
                Logger.Error($"Fail: Run(tNumberOfWindows={tNumberOfWindows}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                numberOfWindows = tNumberOfWindows;
                Logger.Info($"Run(numberOfWindows={numberOfWindows}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Takes a window id and returns whether it has started. The flag slot sits between the
        /// result slot and the profile pair, and the id input comes last. Code 67.
        /// </summary>
        public int IsGameBarZoomWindowStarted(int zoomWindowId, ref bool isStarted)
        {
            int tRtn = -1;
            bool tIsStarted = false;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tIsStarted, tIsStarted.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);

            if (!helperProxy.Run(tvsConnection, interfaceName, "IsGameBarZoomWindowStarted", (int)FunctionCode.IsGameBarZoomWindowStarted))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, tIsStarted={tIsStarted}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                isStarted = tIsStarted;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, isStarted={isStarted}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Replaces both rectangles of one window in a single call. The id is pushed first, then
        /// source x, y, h, w, then destination x, y, h, w. Code 68.
        /// </summary>
        public int SetGameBarZoomWindowSrcDst(int zoomWindowId,
            int xSRC, int ySRC, int hSRC, int wSRC,
            int xDST, int yDST, int hDST, int wDST)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);
            helperProxy.PushIn(xSRC);
            helperProxy.PushIn(ySRC);
            helperProxy.PushIn(hSRC);
            helperProxy.PushIn(wSRC);
            helperProxy.PushIn(xDST);
            helperProxy.PushIn(yDST);
            helperProxy.PushIn(hDST);
            helperProxy.PushIn(wDST);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetGameBarZoomWindowSrcDst", (int)FunctionCode.SetGameBarZoomWindowSrcDst))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}] / [{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// RectangleInformation form of the call above. It sends the main window rectangle before
        /// source and destination under the same name string, but with code 86.
        /// </summary>
        public int SetGameBarZoomWindowSrcDst(int zoomWindowId,
                    RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);
            helperProxy.PushIn(mainWindowRect);
            helperProxy.PushIn(srcZoomRect);
            helperProxy.PushIn(dstZoomRect);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetGameBarZoomWindowSrcDst", (int)FunctionCode.SetGameBarZoomWindowSrcDst2))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Updates only the source rectangle of a window, in x, y, h, w order after the id. Code
        /// 69.
        /// </summary>
        public int SetGameBarZoomWindowSrc(int zoomWindowId,
              int xSRC, int ySRC, int hSRC, int wSRC)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);
            helperProxy.PushIn(xSRC);
            helperProxy.PushIn(ySRC);
            helperProxy.PushIn(hSRC);
            helperProxy.PushIn(wSRC);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetGameBarZoomWindowSrc", (int)FunctionCode.SetGameBarZoomWindowSrc))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, SRC=[{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC= [{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Updates only the destination rectangle of a window, in x, y, h, w order after the id.
        /// Code 70.
        /// </summary>
        public int SetGameBarZoomWindowDst(int zoomWindowId,
               int xDST, int yDST, int hDST, int wDST)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);
            helperProxy.PushIn(xDST);
            helperProxy.PushIn(yDST);
            helperProxy.PushIn(hDST);
            helperProxy.PushIn(wDST);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetGameBarZoomWindowDst", (int)FunctionCode.SetGameBarZoomWindowDst))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, DST= [{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, DST= [{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Rectangle form that sends the main window and destination rectangles, with no source,
        /// under code 85 and the same name string as the integer overload.
        /// </summary>
        public int SetGameBarZoomWindowDst(int zoomWindowId,
                RectangleInformation mainWindowRect, RectangleInformation dstZoomRect)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);
            helperProxy.PushIn(mainWindowRect);
            helperProxy.PushIn(dstZoomRect);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetGameBarZoomWindowDst", (int)FunctionCode.SetGameBarZoomWindowDst2))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, Main / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, Main / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reads both rectangles of one window. Eight output slots are registered before the
        /// profile pair and the id input: source x, y, h, w, then destination x, y, h, w. Code 71.
        /// </summary>
        public int GetGameBarZoomWindowSrcDst(int zoomWindowId,
            ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC,
            ref int xDST, ref int yDST, ref int hDST, ref int wDST)
        {
            int tRtn = -1;
            int tXSRC = 0;
            int tYSRC = 0;
            int tHSRC = 0;
            int tWSRC = 0;
            int tXDST = 0;
            int tYDST = 0;
            int tHDST = 0;
            int tWDST = 0;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXSRC, tXSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYSRC, tYSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHSRC, tHSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWSRC, tWSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXDST, tXDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYDST, tYDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHDST, tHDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWDST, tWDST.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetGameBarZoomWindowSrcDst", (int)FunctionCode.GetGameBarZoomWindowSrcDst))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                // All eight ref parameters are assigned together only when Run succeeds. On
                // failure every caller variable keeps its incoming value.
                xSRC = tXSRC;
                ySRC = tYSRC;
                hSRC = tHSRC;
                wSRC = tWSRC;
                xDST = tXDST;
                yDST = tYDST;
                hDST = tHDST;
                wDST = tWDST;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC / DST =[{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Source-only variant of the getter above, with four output slots ahead of the profile
        /// pair and the id. Code 72.
        /// </summary>
        public int GetGameBarZoomWindowSrc(int zoomWindowId,
            ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC)
        {
            int tRtn = -1;
            int tXSRC = 0;
            int tYSRC = 0;
            int tHSRC = 0;
            int tWSRC = 0;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXSRC, tXSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYSRC, tYSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHSRC, tHSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWSRC, tWSRC.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetGameBarZoomWindowSrc", (int)FunctionCode.GetGameBarZoomWindowSrc))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                xSRC = tXSRC;
                ySRC = tYSRC;
                hSRC = tHSRC;
                wSRC = tWSRC;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC=[{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Destination-only variant, laid out like the source getter but sent with code 73.
        /// </summary>
        public int GetGameBarZoomWindowDst(int zoomWindowId,
            ref int xDST, ref int yDST, ref int hDST, ref int wDST)
        {
            int tRtn = -1;
            int tXDST = 0;
            int tYDST = 0;
            int tHDST = 0;
            int tWDST = 0;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXDST, tXDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYDST, tYDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHDST, tHDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWDST, tWDST.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(zoomWindowId);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetGameBarZoomWindowDst", (int)FunctionCode.GetGameBarZoomWindowDst))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                xDST = tXDST;
                yDST = tYDST;
                hDST = tHDST;
                wDST = tWDST;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, DST=[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reports which zoom-sharing mode is available through zoomType. It has no inputs beyond
        /// the profile pair. Code 74.
        /// </summary>
        public int IsGameBarZoomAvailable(ref ZoomSharingAvailableType zoomType)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            // Seeded ZoomSharingNotAvailable so the slot starts from the "not available" member.
            // zoomType is written only on success.
            ZoomSharingAvailableType tZoomType = ZoomSharingAvailableType.ZoomSharingNotAvailable;
            helperProxy.PushOut(new ValueWrapper(&tZoomType, tZoomType.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "IsGameBarZoomAvailable", (int)FunctionCode.IsGameBarZoomAvailable))
            {
                Logger.Error($"Fail: Run() rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                zoomType = tZoomType;
                Logger.Info($"Run() returned: zoomType={zoomType}, rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reads a source rectangle without any window id. Only the four output slots and the
        /// profile pair are sent, under code 75.
        /// </summary>
        public int GetSRCSize(ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC)
        {
            int tRtn = -1;
            int tXSRC = 0;
            int tYSRC = 0;
            int tHSRC = 0;
            int tWSRC = 0;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXSRC, tXSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYSRC, tYSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHSRC, tHSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWSRC, tWSRC.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetSRCSize", (int)FunctionCode.GetSRCSize))
            {
                Logger.Error($"Fail: Run rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                xSRC = tXSRC;
                ySRC = tYSRC;
                hSRC = tHSRC;
                wSRC = tWSRC;
                Logger.Info($"Run(SRC=[{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Takes no arguments beyond the profile pair. Code 76.
        /// </summary>
        public int SaveGameBarSettings()
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SaveGameBarSettings", (int)FunctionCode.SaveGameBarSettings))
            {
                Logger.Error($"Fail: Run rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run() rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Returns a window id through zoomWindowId. The temporary is seeded 0 here, whereas
        /// CreateGameBarZoomWindow seeds its id with -1. Code 77.
        /// </summary>
        public int GetLastWindowId(ref int zoomWindowId)
        {
            int tRtn = -1;
            int tZoomWindowId = 0;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tZoomWindowId, tZoomWindowId.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetLastWindowId", (int)FunctionCode.GetLastWindowId))
            {
                Logger.Error($"Fail: Run rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                zoomWindowId = tZoomWindowId;
                Logger.Info($"Run() rtn={tRtn}, zoomWindowId={zoomWindowId}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Takes a source and a resolution as inputs. It returns a started flag plus source and
        /// destination rectangles for them, without needing a window id. Code 78.
        /// </summary>
        public int GetGameBarZoomData(Source source, Resolution resolution,
            ref bool isStarted,
            ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC,
            ref int xDST, ref int yDST, ref int hDST, ref int wDST)
        {
            int tRtn = -1;
            int tXSRC = 0;
            int tYSRC = 0;
            int tHSRC = 0;
            int tWSRC = 0;
            int tXDST = 0;
            int tYDST = 0;
            int tHDST = 0;
            int tWDST = 0;
            bool tIsStarted = false;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            // The started flag's slot is registered before the eight coordinates. The source and
            // resolution inputs go after the profile pair, at the end of the sequence.
            helperProxy.PushOut(new ValueWrapper(&tIsStarted, tIsStarted.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXSRC, tXSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYSRC, tYSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHSRC, tHSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWSRC, tWSRC.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tXDST, tXDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tYDST, tYDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tHDST, tHDST.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tWDST, tWDST.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(source);
            helperProxy.PushIn(resolution);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetGameBarZoomData", (int)FunctionCode.GetGameBarZoomData))
            {
                Logger.Error($"Fail: Run rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                xSRC = tXSRC;
                ySRC = tYSRC;
                hSRC = tHSRC;
                wSRC = tWSRC;
                xDST = tXDST;
                yDST = tYDST;
                hDST = tHDST;
                wDST = tWDST;
                // The flag is copied last, but in the same success branch as the coordinates, so
                // all nine outputs change together or not at all.
                isStarted = tIsStarted;
                Logger.Info($"Run(IsStarted={isStarted}, SRC / DST =[{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Positions a window given by id. The uint id is pushed first, then x, y, h, w, with
        /// height before width as in SetSize. Code 81.
        /// </summary>
        public int SetXWindowSize(uint windowId, int x, int y, int h, int w)
        {

            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(windowId);
            helperProxy.PushIn(x);
            helperProxy.PushIn(y);
            helperProxy.PushIn(h);
            helperProxy.PushIn(w);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetXWindowSize", (int)FunctionCode.SetXWindowSize))
            {
                Logger.Error($"Fail: Run({windowId}, {x}, {y}, {h}, {w}), rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Error($"Run({windowId}, {x}, {y}, {h}, {w}), rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Pushes a single onOff flag with code 8. Like the other setters, it reports only through
        /// the returned int.
        /// </summary>
        public int SetStill(bool onOff)
        {
            int tRtn = -1;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            _AddInterfaceProfiling(helperProxy);
            helperProxy.PushIn(onOff);

            if (!helperProxy.Run(tvsConnection, interfaceName, "SetStill", (int)FunctionCode.SetStill))
            {
                Logger.Error($"Fail: Run(onOff={onOff}) rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                Logger.Info($"Run(onOff={onOff}) rtn={tRtn}");
            }

            helperProxy.Destroy();
            return tRtn;
        }

        /// <summary>
        /// Reads the flag back through onOff, using code 9. The flag slot comes before the profile
        /// pair, and onOff is assigned only on success.
        /// </summary>
        public int GetStill(ref bool onOff)
        {
            int tRtn = -1;
            // Seeded false. On a failed Run, the caller's onOff keeps whatever value it already
            // had.
            bool tOnOff = false;

            MarshalHelperProxy helperProxy = new MarshalHelperProxy();

            helperProxy.PushOut(new ValueWrapper(&tRtn, tRtn.GetType()));
            helperProxy.PushOut(new ValueWrapper(&tOnOff, tOnOff.GetType()));
            _AddInterfaceProfiling(helperProxy);

            if (!helperProxy.Run(tvsConnection, interfaceName, "GetStill", (int)FunctionCode.GetStill))
            {
                Logger.Error($"Fail: Run rtn={tRtn}");
                tRtn = -1;
            }
            else
            {
                onOff = tOnOff;
                Logger.Info($"Run() rtn={tRtn}, onOff={onOff}");
            }
            
            helperProxy.Destroy();
            return tRtn;
        }
    }
}
