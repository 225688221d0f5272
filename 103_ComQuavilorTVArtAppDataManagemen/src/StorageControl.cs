/*
 * Manages the app's on-disk storage: it creates working directories, registers per-type storage
 * quotas with StorageManager, wipes data on reset, deletes content image files, measures space and
 * detects preinstalled content. The singleton Instance builds the object on first access. Its
 * constructor creates the download and MyPhoto directories and registers the MyPhoto,
 * AmbientPhoto, AmbientApp and AmbientImage storages. On Frame lifestyle devices it also checks
 * for preinstalled content. Quota queries are thin forwards to StorageManager, so they work only
 * for types registered here. The reset and delete helpers log and swallow file system exceptions
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Multimedia.ContentService;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// 저장공간 관리 관련 처리
    /// Filesystem.h 에서 path 조건 확인
    /// </summary>
    internal class StorageControl
    {
        /// <summary>
        /// Private, so the only instance is the one built by the static Instance initializer, which
        /// runs Initialize exactly once.
        /// </summary>
        private StorageControl()
        {
            Initialize();
        }

        private void Initialize()
        {
            ArtLog.I("StorageControl Initialize");

            // Directories are created before the storages are registered, because StorageMyPhoto's
            // used-memory scan throws when its directory is missing.
            CreateDirectory(Config.Path.DownloadContentPrePath);
            CreateDirectory(Config.Path.MyPhotoDirectory);

            // Each type can be registered only once; StorageManager returns false for a duplicate.
            // Every later per-type query throws StorageManagerException for a type not registered
            // here.
            StorageManager.Instance.AddStorageInfo(new StorageMyPhoto());
            StorageManager.Instance.AddStorageInfo(new StorageAmbientPhoto());
            StorageManager.Instance.AddStorageInfo(new StorageAmbientApp());
            StorageManager.Instance.AddStorageInfo(new StorageAmbientImage());

            // The preinstalled-content check and the possible recovery request run only on Frame
            // lifestyle devices.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                CheckPreinstallContent();
            }
        }

        //path의 모든 directory를 생성한다.
        //path에 상대경로가 들어와도 생성된다.
        public void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                DirectoryInfo createInfo = Directory.CreateDirectory(path);
                ArtLog.I("Create : " + createInfo.FullName);
            }
            else
            {
                ArtLog.I("Already " + path + " is exist");
            }
        }

        /// <summary>
        /// Forwards to the registered storage of that type; an unregistered type throws
        /// StorageManagerException.
        /// </summary>
        public bool IsAvailableMemory(StorageTypes storageType, long size, out MemoryInsufficientTypes result)
        {
            return StorageManager.Instance.IsAvailableMemory(storageType, size, out result);
        }

        public bool CheckInsufficientStorage(StorageTypes storageType)
        {
            return StorageManager.Instance.CheckInsufficientStorage(storageType);
        }

        /// <summary>
        /// Clears the app Data path first, then SharedTrusted. isFactoryReset only changes what
        /// survives in SharedTrusted.
        /// </summary>
        internal void Reset(bool isFactoryReset)
        {
            ResetData();
            ResetSharedTrusted(isFactoryReset);
        }

        /// <summary>
        /// 앱 초기화시 Data 경로에 존재하는 file, 디렉토리 모두 삭제
        /// </summary>
        private void ResetData()
        {
            ArtLog.E("+");

            // Subdirectories are removed before the top-level files. The Data directory itself is
            // kept, so it does not need to be recreated.
            DeleteSubdirectories(Config.Path.Data);
            DeleteDirectoryFiles(Config.Path.Data);

            ArtLog.E("-");
        }

        /// <summary>
        /// SharedTrusted 경로에 존재하는 file, 디렉토리 모두 삭제
        /// </summary>
        /// <param name="isFactoryReset">UI 에서 동작하면 DeleteSubdirectories에서 DataManagment dll이 동작하지 않을 수 있으므로, 인자를 받아 disk swipe 여부를 판단한다. true로 오면 전체 디스크 삭제</param>
        private void ResetSharedTrusted(bool isFactoryReset)
        {
            ArtLog.E($"+ isFactoryReset({isFactoryReset})");

            List<string> excludedPathList = new List<string>();
            // The reset flag file is always spared here and is removed separately by
            // RemoveResetFlag.
            excludedPathList.Add(Config.Path.AutoFreeTrialResetFlag);

            // A normal reset keeps the recovered preinstall directory; a factory reset deletes it
            // along with everything else.
            if (!isFactoryReset)
            {
                excludedPathList.Add(Config.Path.RecoveredPreinstallDirectory);
            }

            // Exclusion is an exact string comparison against the full paths returned by
            // Directory.GetDirectories and GetFiles. An entry only matches if it is written the
            // same way, that is SharedTrusted joined with the entry name.
            DeleteSubdirectories(Config.Path.SharedTrusted, excludedPathList);
            DeleteDirectoryFiles(Config.Path.SharedTrusted, excludedPathList);

            ArtLog.E("-");
        }

        /// <summary>
        /// Deletes the three local image files of the content. Null or missing paths are skipped
        /// and errors are only logged, so the result is always true.
        /// </summary>
        internal bool DeleteContentFile(Content content)
        {
            ArtLog.I("ContentID: " + content.ContentID);

            DeleteFile(content.ImagePath);
            DeleteFile(content.LargeThumbnailPath);
            DeleteFile(content.SmallThumbnailPath);

            return true;
        }

        /// <summary>
        /// Removal goes through DownloadManager by URL and image type. Each of the three removals
        /// is attempted even if an earlier one fails, and failures are only logged.
        /// </summary>
        internal void RemoveImage(Content content)
        {
            if (!DownloadManager.Instance.RemoveImage(content.Url, DownloadManager.ImageType.Original))
            {
                ArtLog.E("Failed to remove original image. " + content.Url);
            }

            if (!DownloadManager.Instance.RemoveImage(content.LargeThumbnailUrl, DownloadManager.ImageType.Large))
            {
                ArtLog.E("Failed to remove large thumbnail. " + content.LargeThumbnailUrl);
            }

            if (!DownloadManager.Instance.RemoveImage(content.SmallThumbnailUrl, DownloadManager.ImageType.Small))
            {
                ArtLog.E("Failed to remove small thumbnail. " + content.SmallThumbnailUrl);
            }
        }

        internal bool DeleteRecoveredPreinstallContentFile(string contentID)
        {
            ArtLog.I("ContentID: " + contentID);

            // The paths are built by plain concatenation, SharedTrusted + prefix + contentID +
            // ".jpg", with no separator added. For contentID "A1" this gives SharedTrusted +
            // prefix + "A1.jpg".
            string origianlImagePath = Config.Path.SharedTrusted + Config.Path.RecoveredOriginalImagePreFix + contentID + ".jpg";
            string largeThumbnailPath = Config.Path.SharedTrusted + Config.Path.RecoveredLargeThumbnailPreFix + contentID + ".jpg";
            string smailThumbnailPath = Config.Path.SharedTrusted + Config.Path.RecoveredSmailThumbnailPreFix + contentID + ".jpg";

            DeleteFile(origianlImagePath);
            DeleteFile(largeThumbnailPath);
            DeleteFile(smailThumbnailPath);

            return true;
        }

        //파일 삭제
        internal void DeleteFile(string path)
        {
            try
            {
                // A null path or a file that does not exist is silently ignored. A failing delete
                // is logged and not rethrown.
                if(path != null && File.Exists(path))
                {
                    ArtLog.E("Delete path:" + path);

                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        // excludedPathList : null또는 path가 들어있으면 안됨
        //특정 path내부의 하위 디렉토리와 그 디렉토리의 파일 삭제(해당 디렉토리는 제외)
        private void DeleteSubdirectories(string path, List<string> excludedList = null)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    ArtLog.E("Not Exists " + path);
                    return;
                }

                ArtLog.E("+ " + path);

                string[] list = Directory.GetDirectories(path);
                if(list != null && list.Length > 0)
                {
                    for(int i = 0; i < list.Length; i++)
                    {
                        string str = list[i];
                        if(excludedList == null || !excludedList.Contains(str))
                        {
                            ArtLog.E("Delete(" + str + ")");
                            Directory.Delete(str, true);
                        }
                        else
                        {
                            ArtLog.E("No Delete! excludedList path(" + str + ")");
                        }
                    }
                }
            }
            catch(Exception e)
            {
                ArtLog.E(path + " , " + e.ToString());
            }
        }

        //특정 경로를 삭제하고 다시 생성하면서 같은 경로로 된 파일들을 삭제한다.
        private void Delete(string path)
        {
            try
            {
                if(Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                Directory.CreateDirectory(path);
            }
            catch (Exception e)
            {
                ArtLog.E(path + " , " + e.ToString());
            }
        }

        //excludedFileList : null이거나 path가있으면 안됨(파일 못찾으면 파일삭제)
        //특정 디랙토리 안의 파일을 제외하고 모두 삭제
        internal void DeleteDirectoryFiles(string directoryPath, List<string> excludedFileList = null)
        {
            try
            {
                List<string> list = GetFileListInDirectory(directoryPath);
                ArtLog.I($"directoryPath({directoryPath}), File Count({list.Count})");

                foreach (var item in list)
                {
                    if (excludedFileList == null || !excludedFileList.Contains(item))
                    {
                        File.Delete(item);
                        ArtLog.E("  Deleted(" + item + ")");
                    }
                    else
                    {
                        ArtLog.I("  Not deleted(" + item + ")");
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E("directoryPath: " + directoryPath);
                ArtLog.E(e.ToString());
            }
        }

        //path 내에 있는 파일 목록을 가져오고 리스트로 리턴
        internal List<string> GetFileListInDirectory(string directoryPath)
        {
            List<string> list = new List<string>();

            try
            {
                if (Directory.Exists(directoryPath))
                {
                    list.AddRange(Directory.GetFiles(directoryPath));
                }
            }
            catch (Exception e)
            {
                ArtLog.E("directoryPath: " + directoryPath);
                ArtLog.E(e.ToString());
            }

            return list;
        }

        /// <summary>
        /// 초기화 성공 후 flag 파일 제거 처리
        /// </summary>
        public void RemoveResetFlag()
        {
            ArtLog.E("Reset Success! delete flag");
            DeleteFile(Config.Path.AutoFreeTrialResetFlag);
        }

        //MyPhoto의 값을 계산(내부에 존재하는 디렉토리의 크기는 계산 X)
        public long GetMyphotoTotalMemoryByte()
        {
            return StorageDefine.GetMemory(StorageTypes.MyPhoto);
        }

        //MyPhoto의 남은 용량을 구함
        public long GetMyphotoAvailableMemoryByte()
        {
            long StorageAvailableSystem = StorageManager.Instance.GetAvailableMemory(StorageTypes.MyPhoto);
            long SystemPreservedSize = StorageManager.Instance.GetAvailableSystemMemory();

            ArtLog.I("available = " + StorageAvailableSystem + ", system available = " + SystemPreservedSize);

            // Example: MyPhoto free 500 MB and system free 300 MB gives 300 − 200 = 100 MB; with
            // system free 150 MB the result is 0. If the system has at least as much free space as
            // MyPhoto, MyPhoto's value is returned unchanged.
            if (SystemPreservedSize < StorageAvailableSystem)          // UI was the limit
            {
                if (SystemPreservedSize <= StorageDefine.systemPreservedSize)
                {
                    StorageAvailableSystem = 0;
                }
                else
                {
                    StorageAvailableSystem = SystemPreservedSize - StorageDefine.systemPreservedSize;   // the available memory is just UI limit. It's so confuseable. But we can't supply right value
                }
            }

            ArtLog.E("available = " + StorageAvailableSystem);
            return StorageAvailableSystem;
        }

        //MyPhoto의 사용 용량을 구함(해당 디렉토리의 크기만 구함)
        public long GetMyphotoUsedMemoryByte()
        {
            long UsedMemory = StorageManager.Instance.GetUsedMemory(StorageTypes.MyPhoto);

            ArtLog.I("used = " + UsedMemory);
            return UsedMemory;
        }

        //내부 저장공간의 available size
        public long GetAvailableSystemMemory()
        {
            long StorageAvailableSystem = StorageManager.Instance.GetAvailableSystemMemory();

            ArtLog.I("system available = " + StorageAvailableSystem);
            return StorageAvailableSystem;
        }

        /// <summary>
        /// 폴더 크기 계산
        /// </summary>
        /// <param name="directoryPath">폴더 경로</param>
        /// <param name="size">out-계산된 크기</param>
        /// <returns></returns>
        public bool GetDirectorySize(string directoryPath, out long size)
        {
            size = 0;

            try
            {
                var dir = new DirectoryInfo(directoryPath);
                var files = dir.GetFiles("*.*", SearchOption.AllDirectories);

                foreach (var file in files)
                {
                    size += file.Length;
                }

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// 매칭되는 contentID의 thumnail 있는지 확인하고 서버에 요청
        /// </summary>
        public bool NeedUpdatePreinstallContent(Content content, Content serverContent, out bool isNeedDeleteFile)
        {
            bool isNeedUpdate = false;
            isNeedDeleteFile = false;
            if(content == null || content.PreInstalled == false)
            {
                return false;
            }

            bool isFrame;
            if(ArtScreenAPI.IsExistFrameTVFlag(out isFrame) && isFrame == false)
            {
                return false;
            }

            string originalImagePath, largeThumbnailPath, smallThumbnailPath;
            DataUtil.GetContentPath(content.ContentID, true, out originalImagePath, out largeThumbnailPath, out smallThumbnailPath);

            // An update is needed when a local file is missing and there is also no URL to fetch
            // it from. Only the original image and the small thumbnail are checked here.
            if ((!File.Exists(originalImagePath) && string.IsNullOrEmpty(content.Url))
                || (!File.Exists(smallThumbnailPath) && string.IsNullOrEmpty(content.SmallThumbnailUrl)))
            {
                isNeedUpdate = true;
                ArtLog.E("contentID :" + content.ContentID + ", ImagePath:" + content.ImagePath);
            }

            // Server-updated content whose URL is empty, or whose key or URL differs from the
            // server copy, needs an update and also needs its old files deleted. A null
            // serverContent only triggers this case through the empty URL.
            if ((content.ServerUpdated && string.IsNullOrEmpty(content.Url))
                || (content.ServerUpdated && serverContent != null && (content.ContentKey != serverContent.ContentKey || content.Url != serverContent.Url)))
            {
                isNeedUpdate = true;
                isNeedDeleteFile = true;
                ArtLog.E(content.ContentID + " : " + content.ContentKey + "!= " + serverContent?.ContentKey + " ||" + content.Url + " != " + serverContent?.Url);
            }

            return isNeedUpdate;
        }

        /// <summary>
        /// 초기 PreinstallContent 경로 내부에 파일이 하나는 있는지 체크
        /// </summary>
        internal bool IsExistPreinstallContent()
        {
            if (IsExistContent(Config.Path.PreinstalledContentDirectory) || IsExistContent(Config.Path.RecoveredPreinstallDirectory))
            {
                ArtLog.E("IsExistPreinstallContent true");
                return true;
            }

            ArtLog.E("IsExistPreinstallContent false");
            return false;
        }

        /// <summary>
        /// 경로 내부에 파일이 하나는 있는지 체크
        /// </summary>
        internal bool IsExistContent(string path)
        {
            if (!Directory.Exists(path))
            {
                ArtLog.E(path + " is not exist");
                return false;
            }

            long size;
            if (GetDirectorySize(path, out size) && size == 0)
            {
                ArtLog.E(path + " size is 0");
                return false;
            }

            return true;
        }

        /// <summary>
        /// ArtServer, 해당 path에 preinstall content 존재하지 않을 시
        /// vconf를 등록하여 이 디바이스에 preinstall content가 설치되어있었음을 알림.
        /// ArtStore에서 차단할 수 없는 경우 ArtApp에서 flag 파일 검사를 통해 preinstall 가능 여부 판단
        /// 본 메소드는 위와 상관없이 PreinstalledContentDirectory 파일 존재 유무 검사 후 flag파일 생성
        /// </summary>
        private void CheckPreinstallContent()
        {
            if (IsExistContent(Config.Path.PreinstalledContentDirectory))
            {
                ArtScreenAPI.SetFrameTVFlag();
            }
            else
            {
                ArtLog.E("=======PreinstallContent and frameTVFlag do not exist. =================");
            }

            bool isFrameTV;
            List<string> recoveredContentList;

            if (ArtScreenAPI.IsExistFrameTVFlag(out isFrameTV) && isFrameTV && !RecoveryControl.Instance.CheckPreinstallContentList(out recoveredContentList))
            {
                DataManager.Instance.RequestCommand(new DataRecoverPreinstalledContentCommand(RecoveryType.USB, recoveredContentList));
            }
        }

        //usb mount path를 가져옴
        public bool GetUSBMountPathList(out List<string> usbList)
        {
            StorageList storageList = null;

            usbList = new List<string>();

            try
            {
                storageList = new StorageList(StorageDeviceType.Usb);

                int count = storageList?.GetListCount() ?? 0;

                if (count == 0)
                {
                    ArtLog.E("list is null or storage count is zero");
                    return false;
                }

                ArtLog.I($"Storage count : {count}");

                for (int i = 0; i < count; i++)
                {
                    using (StorageItem storageItem = new StorageItem(storageList, i))
                    {
                        usbList.Add(storageItem.MountPath);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            finally
            {
                storageList?.Dispose();
            }

            return true;
        }

        //file을 생성
        public bool MakeFile(string path)
        {
            try
            {
                using (var tempFile = File.Create(path))
                {
                    tempFile.Close();
                }

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static StorageControl Instance { get; } = new StorageControl();
    }
}
