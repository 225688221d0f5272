/*
 * Turns a full-screen request for one artwork into a ready image file, then records it as the
 * current full-screen state. Execute first checks whether a matching preview or saved full-screen
 * file already exists. If so, it only refreshes the request's path and rotation. Otherwise it
 * either downloads the original image and resumes in OnDownload, or calls Compose directly.
 * Compose either copies the original file unchanged or composes a matted or filtered buffer and
 * writes it, encrypted when the content needs it. Failures are reported through the request's
 * ErrorType rather than by exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.TV.Multimedia.Aifw.Core;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Command that fills in the path, rotation and error of a RequestFullScreen. Work may finish
    /// on the calling thread or later in a download event.
    /// </summary>
    public class DataSetFullScreenCommand : CommandBase
    {
        /// <summary>
        /// The request being served; every step reads from it and writes its results (Path,
        /// RotationInfo, ErrorType) back into it.
        /// </summary>
        private RequestFullScreen fullScreenInfo;
        private readonly EventHandler handler;
        
        /// <summary>
        /// State starts out as the request itself; Execute resets it to null only when the request
        /// is missing.
        /// </summary>
        public DataSetFullScreenCommand(RequestFullScreen info, EventHandler handler)
        {
            fullScreenInfo = info;
            State = fullScreenInfo;
            this.handler = handler;
        }

        /// <summary>
        /// Order of checks: a null request or content stops at once. The preview and saved cache
        /// checks come next. Only after both miss is the download or compose path taken.
        /// </summary>
        public override void Execute()
        {
            if (fullScreenInfo == null)
            {
                ArtLog.Exception(new Exception("fullScreenInfo is null"));
                State = null;
                return;
            }

            if (fullScreenInfo.Content == null)
            {
                ArtLog.Exception(new Exception("Content is null"));
                fullScreenInfo.ErrorType = ErrorDefine.ErrorType.InvalidParam;
                return;
            }

            PanelInfo.RotationState rotationState = PanelInfo.CurrentRotation;
            ArtLog.E($"+ [{fullScreenInfo.Content.ContentID}][{rotationState}] CategoryID({fullScreenInfo.Category?.CategoryID}), requestType({fullScreenInfo.Type}), Requester({fullScreenInfo.Requester}),MatteType({fullScreenInfo.Content.MatteType}),PortraitMatteType({fullScreenInfo.Content.PortraitMatteType}),{fullScreenInfo.ExtraData} ");

            // ExtraData is treated as a dictionary only when it really is one; any other type or
            // null skips the uneditable-mode handling.
            var extraData = fullScreenInfo.ExtraData as Dictionary<string, string>;
            if (extraData is not null && extraData.TryGetValue("mode", out var uemode) && uemode.Contains("uneditable"))
            {
                ArtLog.E(" Un Editable mode ");
                VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", uemode);
            }

            // The preview cache is tried before the saved one; ComparePreviewFullScreen returns
            // false straight away unless the request type is ContentPreview.
            if (ComparePreviewFullScreen(fullScreenInfo, rotationState))
            {
                //path는 full_screen_blank로 바뀔 수 있어서 비교 후 update 해야 함.
                fullScreenInfo.Path = fullScreenInfo.GetPath();
                fullScreenInfo.RotationInfo = rotationState;
                ArtLog.E($"[{fullScreenInfo.Content.ContentID}] The requested preview-fullScreenInfo is the same as the saved preview-fullScreenInfo." +
                         $"{fullScreenInfo.Path}, {fullScreenInfo.RotationInfo}");
                return;
            }

            // A hit here means the saved full-screen record matches on content, matte, filter,
            // rotation and type, and the target file still exists, so no new image is built.
            if (CompareSavedFullScreen(fullScreenInfo, rotationState))
            {
                //path는 full_screen_blank로 바뀔 수 있어서 비교 후 update 해야 함.
                fullScreenInfo.Path = fullScreenInfo.GetPath();
                fullScreenInfo.RotationInfo = rotationState;
                ArtLog.E($"[{fullScreenInfo.Content.ContentID}] The requested fullScreenInfo is the same as the saved fullScreenInfo." +
                                $"{fullScreenInfo.Path}, {fullScreenInfo.RotationInfo}");
                return;
            }

            // When the image is not yet on disk, composition is deferred to OnDownload; otherwise
            // it runs synchronously on this thread.
            if (!DownloadManager.Instance.CheckDownloaded(fullScreenInfo.Content.Url, fullScreenInfo.Content.ImagePath, fullScreenInfo.Content.PreInstalled))
            {
                // An empty URL cannot be downloaded, so the request fails with InvalidURL and no
                // lock or subscription is taken.
                if (string.IsNullOrEmpty(fullScreenInfo.Content.Url))
                {
                    ArtLog.I("[" + fullScreenInfo.Content.ContentID + "] fullScreenInfo.Content.Url is null!");
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.InvalidURL;
                    return;
                }

                ArtLog.I("[" + fullScreenInfo.Content.ContentID + "] Download image file : " + fullScreenInfo.Content.Url);
                // This lock is paired with UnlockToCallHandler in OnDownload's finally block,
                // which runs only once the matching download event arrives.
                DataManager.Instance.LockToCallHandler(this);
                // The subscription is made before RequestDownload so that a completion event
                // raised during the request is not missed.
                DownloadManager.Instance.DownloadEventHandler += OnDownload;
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(fullScreenInfo.Content, DownloadManager.ImageType.Original, true));
            }
            else
            {
                Compose(rotationState);
            }
        }

        public override string ToString()
        {
            return "DataSetFullScreenCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }



        /// <summary>
        /// Handles download completion events. Events for other content or for non-Original image
        /// types are ignored and leave both the subscription and the lock in place.
        /// </summary>
        private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            // The filter must match both the content ID and the Original image type, since the
            // same event carries thumbnails and other content.
            if (e.DownloadedContentID != fullScreenInfo.Content.ContentID || e.DownloadedType != DownloadManager.ImageType.Original)
            {
                ArtLog.I($"ignore different content id : {e.DownloadedContentID}, {e.DownloadedType}");
                return;
            }

            try
            {
                ArtLog.I($"[{fullScreenInfo.Content.ContentID}] Finish to download! result({e.Result} / {e.DownloadedType})");
                // Unsubscribing happens only for the matching event, so one command reacts to at
                // most one completed download.
                DownloadManager.Instance.DownloadEventHandler -= OnDownload;
                if (!e.Result)
                {
                    ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] Downliad fail");
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.DownloadFail;
                    return;
                }

                // The rotation is read again here rather than reused from Execute, because the
                // panel may have rotated while the download was running.
                PanelInfo.RotationState rotationState = PanelInfo.CurrentRotation;
                ArtLog.I($"[{fullScreenInfo.Content.ContentID}] Download success! CurrentRotation({rotationState})");
                Compose(rotationState);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            } finally
            {
                // Runs on success, on download failure and on an exception from Compose, so the
                // lock taken in Execute is always released for the matching event.
                DataManager.Instance.UnlockToCallHandler(this);
            }
        }

        /// <summary>
        /// DateTime ticks are 100 ns units, so dividing by 1000 and then by 10 gives milliseconds;
        /// for example, 25,000,000 ticks become 2,500 ms.
        /// </summary>
        private long GetTickMs()
        {
            return DateTime.Now.Ticks / 1000L / 10L;
        }

        /// <summary>
        /// Builds the full-screen file for the given rotation, then publishes it. The none-matte,
        /// none-filter, non-MyPhoto case copies the original file. Every other case composes a
        /// buffer and writes it.
        /// </summary>
        private void Compose(PanelInfo.RotationState rotationState)
        {
            long tick = 0;
            if (fullScreenInfo == null)
            {
                ArtLog.Exception(new Exception("Compose : fullScreenInfo is null"));
                State = null;
                return;
            }

            var mode = fullScreenInfo.ExtraData;
            if (fullScreenInfo.Content == null)
            {
                ArtLog.Exception(new Exception("Compose : Content is null"));
                fullScreenInfo.ErrorType = ErrorDefine.ErrorType.InvalidParam;
                return;
            }

            ArtLog.E($"+[{fullScreenInfo.Content.ContentID}][{rotationState}][{fullScreenInfo.Content.ContentType}]{fullScreenInfo.Content.MatteType}/{fullScreenInfo.Content.PortraitMatteType}/{fullScreenInfo.Content.PhotoFilter}/{mode}");

            // MyPhoto content is always composed, so the copy branch is reachable only for other
            // content types. For those, IsNonePhotoFilter always returns true, so only the matte
            // decides.
            if (IsNoneMatteType(rotationState) && IsNonePhotoFilter() && !fullScreenInfo.Content.IsMyPhotoContentType())
            {
                /*
                 * 1. Image Compose를 하지 않고 원본 데이터 (ex: stockmedia_F/stockmedia_s/paintingmatch/desktop)
                 * 2. 모바일 앱에서 넘겨주는 Path는 원본 파일 PATH
                 * 3. Matte가 none && PhotoFilter가 none인 경우
                 * 4. My photo는 무조건 Compose
                 * 5. Preview fullscreen 일 경우 원본파일 사용
                 */
                fullScreenInfo.RotationInfo = rotationState;

                tick = GetTickMs();
                HandleNoneMatte();
                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] none matte & filter : " + (GetTickMs() - tick).ToString() + "ms");

            }
            else
            {
                fullScreenInfo.RotationInfo = rotationState;

                tick = GetTickMs();
                // A false result means GetComposedBuffer has already set ErrorType, so nothing
                // more is written here.
                if (!GetComposedBuffer(out byte[] buffer))
                {
                    return;
                }
                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] get composed buffer : " + (GetTickMs() - tick).ToString() + "ms");

                // A successful compose can still yield no bytes; that case is reported as
                // ComposeFail so that an empty file is never written.
                if (buffer == null || buffer.Length == 0)
                {
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.ComposeFail;
                    return;
                }

                tick = GetTickMs();
                UpdateFullscreenBuffer(buffer);
                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] update buffer : " + (GetTickMs() - tick).ToString() + "ms");
            }

            // In uneditable mode only the vconf key is set and DataManager is not told about the
            // new full-screen info; every other mode publishes it with both flags true.
            var extraData = mode as Dictionary<string, string>;
            if (extraData is not null && extraData.TryGetValue("mode", out var uemode) && uemode.Contains("uneditable"))
            {
                ArtLog.E(" Un Editable mode ");
                VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", uemode);
            }
            else
            {
                ArtLog.E($"[{fullScreenInfo.Content.ContentID}][{rotationState}]{fullScreenInfo.Requester}/{fullScreenInfo.Type}/{fullScreenInfo.Category?.CategoryID}/{fullScreenInfo.Content?.ContentType}");
                DataManager.Instance.UpdateFullScreenInfo(fullScreenInfo, true, true);
            }
        }

        /// <summary>
        /// Uses the original image as the full-screen file by copying Content.ImagePath to the
        /// request's target path. A missing source or an I/O failure sets InvalidParam.
        /// </summary>
        private void HandleNoneMatte()
        {
            /*
            * 원본데이터를 이용하는 경우
            * ex: stockmedia_F/stockmedia_s/paintingmatch/desktop/..., PortraitReverse .. 등
            * 1. Image Compose를 하지 않고 원본데이터를 full_screen 데이터로 설정
            * 2. 모바일 앱에서 넘겨주는 Path는 원본 파일의 PATH
            * 3. Matte가 none && PhotoFilter가 none인 경우
            * 4. My photo는 무조건 Compose
            * 5. Preview fullscreen 일 경우 원본파일 사용
            */
            ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] for none matte");
            string imagePath = fullScreenInfo.Content.ImagePath;
            if (imagePath == null || !File.Exists(imagePath))
            {
                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] imagePath is null");
                fullScreenInfo.ErrorType = ErrorDefine.ErrorType.InvalidParam;
                return;
            }

            try
            {
                string fullPath = fullScreenInfo.GetPath();
                // File.Copy without the overwrite flag throws when the target exists, so any
                // earlier full-screen file is deleted first.
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }
                File.Copy(fullScreenInfo.Content.ImagePath, fullPath);
                // Path is set only after the copy succeeds; on failure it keeps its previous
                // value.
                fullScreenInfo.Path = fullPath;
            }
            catch (Exception e)
            {
                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] e = " + e.ToString());
                fullScreenInfo.ErrorType = ErrorDefine.ErrorType.InvalidParam;
            }
        }

        /// <summary>
        /// Produces the composed image bytes in one of two ways. Content that needs decryption is
        /// decrypted to memory and composed from that buffer. Other content is composed from its
        /// image file. Returns false with buffer null and ErrorType set on any failure.
        /// </summary>
        private bool GetComposedBuffer(out byte[] buffer)
        {
            ArtLog.I("[" + fullScreenInfo.Content.ContentID + "] get composed buffer");
            buffer = null;
            if (fullScreenInfo.Content.IsNeedDecrypt()) //sbinfo(B2B) or my_photo(TV)
            {
                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] get buffer by decrypt");
                byte[] decryptedBuffer = null;
                // A null result here is the only signal of a failed decryption and becomes
                // DecryptFail.
                decryptedBuffer = fullScreenInfo.Content.GetImageBuffer();

                if (decryptedBuffer == null)
                {
                    ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] decryptedBuffer is null");
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.DecryptFail;
                    return false;
                }

                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] compose by buffer");
                // Compose fills buffer by reference and reports failure through errorType. Any
                // value other than None discards the buffer so that callers never see partial
                // output.
                ImageProcessingControl.Instance.Compose(decryptedBuffer, fullScreenInfo, ref buffer, out var errorType);
                if (errorType != ErrorDefine.ErrorType.None)
                {
                    ArtLog.E($"[{fullScreenInfo.Content.ContentID}] errorType: {errorType}");
                    fullScreenInfo.ErrorType = errorType;
                    buffer = null;
                    return false;
                }
            }
            else
            {
                string imagePath = fullScreenInfo.Content.ImagePath;
                if (imagePath == null || !File.Exists(imagePath))
                {
                    ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] imagePath is null");
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.InvalidParam;
                    return false;
                }

                ArtLog.E("[" + fullScreenInfo.Content.ContentID + "] compose by filepath, imagePath = " + imagePath);
                ImageProcessingControl.Instance.Compose(imagePath, fullScreenInfo, ref buffer, out var errorType);
                if (errorType != ErrorDefine.ErrorType.None)
                {
                    ArtLog.E($"[{fullScreenInfo.Content.ContentID}] errorType: {errorType}");
                    fullScreenInfo.ErrorType = errorType;
                    buffer = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the composed buffer to the request's full-screen path, then records that path.
        /// Content that needs decryption is written encrypted with its own key. Other content is
        /// written as plain bytes.
        /// </summary>
        private void UpdateFullscreenBuffer(byte[] buffer)
        {
            string fullPath = fullScreenInfo.GetPath();
            ArtLog.E("path " + fullPath);
            if (fullScreenInfo.Content.IsNeedDecrypt()) //sbinfo(B2B) or my_photo(TV)
            {                
                // Only when the TestMode preference equals "savebuffer" is the composed buffer
                // also written as-is next to the target, with the "_savebuffer" suffix.
                if (PreferenceUtil.GetPreference(PreferenceKeyDefine.TestMode, out string mode) && mode == "savebuffer")
                {
                    SaveFile(fullPath + "_savebuffer", buffer);
                }
                ArtLog.E("need Encrypt");
                // Encrypt writes the output file itself. On failure the method returns early,
                // leaving Path unchanged and ErrorType set to EncryptFail.
                if (!SecurityControl.Instance.Encrypt(buffer, fullScreenInfo.Content.ContentKey, fullScreenInfo.Content.MasterKeyID, fullPath))
                {
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.EncryptFail;
                    return;
                }
            }
            else
            {
                SaveFile(fullPath, buffer);
            }

            // Reached only after a successful encrypt or plain save.
            fullScreenInfo.Path = fullPath;                
        }

        /// <summary>
        /// FileMode.Create replaces an existing file or creates a new one, so a rewrite never
        /// leaves stale trailing bytes.
        /// </summary>
        private void SaveFile(string path, byte[] buffer)
        {
            ArtLog.E("save " + path);
            using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// Tells the mobile app about slideshow changes by comparing the new full-screen type and
        /// category with the previous saved info. Nothing is sent when neither the old nor the new
        /// type is a slideshow.
        /// </summary>
        internal void SendBroadcastMobile(SaveFullScreenType currentType, Category category, SaveFullScreen previousInfo)
        {
            ArtLog.I($"previousInfo({previousInfo.Type}), currentType({currentType})");
            if (currentType == SaveFullScreenType.SlideShow)
            {
                if (category is null)
                {
                    ArtLog.E("category is null!");
                    return;
                }

                var prevCategory = previousInfo.Category?.CategoryID;
                var currentCategory = category.CategoryID;
                // For a slideshow, a broadcast is sent only when the category ID or the type
                // differs from before; re-selecting the same slideshow sends nothing.
                if (prevCategory != currentCategory || (previousInfo.Type != currentType))
                {
                    var categoryID = category.ParentID;
                    var subCategoryID = category.CategoryID;
                    // A category with a subcategory sends ParentID as the category and its own ID
                    // as the subcategory. With SubCategoryType None it sends its own ID as the
                    // category and an empty subcategory.
                    if (category.SubCategoryType == ServerDefine.SubCategoryType.None)
                    {
                        categoryID = category.CategoryID;
                        subCategoryID = string.Empty;
                    }

                    DataFullScreen.Instance.GetSlideShowInterval(out var interval);
                    // Integer division by 60 truncates, so an interval of 180 becomes 3 and 90
                    // becomes 1.
                    interval /= 60;
                    ArtLog.I($"categoryID({categoryID}),subCategoryID({subCategoryID}),interval({interval})");
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSlideshowChanged(interval.ToString(), categoryID, subCategoryID, currentType.ToString().ToLowerInvariant()));
                }
            }
            else if (previousInfo.IsSlideShowType())
            {
                // Leaving a slideshow for any other type sends a slideshow-changed event whose
                // interval is "off" and whose IDs are empty.
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSlideshowChanged("off",
                    "", "", string.Empty));
            }
        }

        /// <summary>
        /// Portrait and PortraitReverse use PortraitMatteType; all other rotations use MatteType.
        /// The string is resolved through MatteControl, and only a resolved MatteType of None
        /// counts.
        /// </summary>
        private bool IsNoneMatteType(PanelInfo.RotationState rotationState)
        {
            string matteType = (rotationState == PanelInfo.RotationState.Portrait
                || rotationState == PanelInfo.RotationState.PortraitReverse)
                ? fullScreenInfo.Content.PortraitMatteType
                : fullScreenInfo.Content.MatteType;
            MatteControl.Instance.GetMatteInfo(matteType, out var matteInfo);
            if (matteInfo.MatteType == MatteType.None)
            {
                ArtLog.I("None Matte!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only MyPhoto content can carry a filter here. Any other content type is reported as
        /// having no filter, whatever its PhotoFilter value.
        /// </summary>
        private bool IsNonePhotoFilter()
        {
            if (fullScreenInfo.Content.IsMyPhotoContentType())
            {
                if (fullScreenInfo.Content.PhotoFilter != StyleTransferTargetStyle.NoneTransferStyle.ToString())
                {
                    return false;
                }
            }
            ArtLog.I("None PhotoFilter!");
            return true;
        }

        /// <summary>
        /// Chooses the orientation from PanelInfo.IsPortraitMode() rather than from a rotation
        /// argument. It compares only that orientation's matte string.
        /// </summary>
        private bool CompareMatteType(Content requestContent, Content savedContent)
        {
            if (PanelInfo.IsPortraitMode())
            {
                ArtLog.I("[" + fullScreenInfo.Content.ContentID + "]" + " PortraitMatteType : request(" + requestContent.PortraitMatteType + "), saved(" + savedContent.PortraitMatteType + ")");
                if (requestContent.PortraitMatteType == savedContent.PortraitMatteType)
                {
                    return true;
                }
            }
            else
            {
                ArtLog.I("[" + fullScreenInfo.Content.ContentID + "]" + " MatteType : request(" + requestContent.MatteType + "), saved(" + savedContent.MatteType + ")");
                if (requestContent.MatteType == savedContent.MatteType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the saved full-screen preference already holds this exact image. It
        /// returns true only if the record exists, the rotation matches, CompareContent agrees, the
        /// converted request type equals the saved type, and the target file is on disk.
        /// </summary>
        private bool CompareSavedFullScreen(RequestFullScreen requestFullscreenInfo, PanelInfo.RotationState rotationState)
        {
            bool isMatch = false;

            // The conditions short-circuit in order, so a missing preference never reaches the
            // content or file checks.
            if (DataFullScreen.Instance.GetPreferenceFullScreenInfo(out SaveFullScreen _preferenceFullScreenInfo)
                 && _preferenceFullScreenInfo != null
                 && rotationState == _preferenceFullScreenInfo.RotationInfo
                 && CompareContent(requestFullscreenInfo.Content, _preferenceFullScreenInfo.Content)
                 && requestFullscreenInfo.ConvertType() == _preferenceFullScreenInfo.Type
                 && File.Exists(requestFullscreenInfo.GetPath()))
            {
                isMatch = true;
            }
            ArtLog.I($"({isMatch})  compare(request : saved) {requestFullscreenInfo.Content.ContentID}=={_preferenceFullScreenInfo?.Content.ContentID} / {rotationState}=={_preferenceFullScreenInfo?.RotationInfo} / " +
                $"Type({requestFullscreenInfo.Type}),{requestFullscreenInfo.GetPath()} ");
            return isMatch;
        }

        /// <summary>
        /// Two contents are the same image only if the ID, the matte for the current orientation,
        /// and the PhotoFilter string all match.
        /// </summary>
        private bool CompareContent(Content requestContent, Content savedContent)
        {
            if (requestContent.ContentID == savedContent.ContentID
                && CompareMatteType(requestContent, savedContent)
                && requestContent.PhotoFilter == savedContent.PhotoFilter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Content 누르고 Preview 에서 Fullscreen 으로 진입 시
        /// 바로 진입 할 수 있도록 비교 로직 추가
        /// </summary>
        private bool ComparePreviewFullScreen(RequestFullScreen requestFullscreenInfo, PanelInfo.RotationState rotationState)
        {
            bool isMatch = false;

            // Only requests made from the content preview screen can reuse the stored preview
            // full-screen file.
            if (fullScreenInfo.Type != RequestFullScreenType.ContentPreview)
            {
                return false;
            }

            // Same checks as CompareSavedFullScreen, except that the request type is compared
            // directly with the stored preview request's type.
            if (DataFullScreen.Instance.GetPreviewFullScreenInfo(out RequestFullScreen _previewFullscreenInfo)
                 && CompareContent(requestFullscreenInfo.Content, _previewFullscreenInfo.Content)
                 && rotationState == _previewFullscreenInfo.RotationInfo
                 && requestFullscreenInfo.Type == _previewFullscreenInfo.Type
                 && File.Exists(requestFullscreenInfo.GetPath()))
            {
                isMatch = true;
            }
            ArtLog.I($"({isMatch}) preview compare(request : saved) {requestFullscreenInfo.Content.ContentID}=={_previewFullscreenInfo?.Content?.ContentID} / {rotationState}=={_previewFullscreenInfo?.RotationInfo} / " +
               $"{requestFullscreenInfo.Type}=={_previewFullscreenInfo?.Type} ");
            return isMatch;

        }
    }
}
