/*
 * Downloads files over HTTP through a scheduler capped at two concurrent tasks, with retries, size
 * limits and optional AI picture enhancement. DownloadInBackground fails a URL at once if its
 * source is in failList; otherwise it queues DownloadAsync. DownloadAsync picks the target path
 * from the free disk space, retries DownloadOnce, then reports to the handler. DownloadOnce
 * compares the server's Content-Length with the local file to skip unchanged files. It streams the
 * body to disk under a size cap, optionally validates the image and, with useEnhance, runs
 * PictureEnhancer from a temporary ".origin.jpg" into the final file. The enhancer is created
 * lazily under autolock and released in the finalizer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Tizen.TV.Multimedia.Aifw.Api;
using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class FSFileDownloader
    {
        private static readonly int MAX_CONCURRENT_THREADS = 2;
        private static readonly int RETRY_COUNT = 3;
        /// <summary>
        /// Each read from the response stream takes at most 64 KiB (65536 bytes).
        /// </summary>
        private static readonly int NETWORK_READ_BUFFER_SIZE = 64*1024;
        private static readonly int REQUEST_TIMEOUT_MS = 30*1000;

        /// <summary>
        /// Default byte limit, used only when the URL's own maxFileSize is not positive.
        /// </summary>
        public int MaxFileSize { get; set; }

        /// <summary>
        /// One client is shared by every download of this instance, with a 30 second timeout.
        /// </summary>
        private HttpClient httpClient = new HttpClient(){Timeout = TimeSpan.FromMilliseconds(REQUEST_TIMEOUT_MS)};
        private TaskFactory taskFactory = new TaskFactory(new ConcurrentExclusiveSchedulerPair(TaskScheduler.Default,MAX_CONCURRENT_THREADS).ConcurrentScheduler);

        /// <summary>
        /// useEnhance sends the download through PictureEnhancer. When updateCheck is false, an
        /// existing local file is reused without a request unless the URL is new. checkValidation
        /// rejects files that fail the image check.
        /// </summary>
        internal bool useEnhance = false;
        internal bool updateCheck = true;
        internal bool checkValidation = false;

        private object autolock = new object();
        private bool isAIReady = false;
        PictureEnhancer enhancement = null;

        /// <summary>
        /// Source URLs whose server answered 400–599 or announced a body over the limit;
        /// DownloadInBackground fails them without any network access.
        /// </summary>
        private List<string> failList=new List<string>();
        /// <summary>
        /// Static, so download indices in the log are numbered across all instances.
        /// </summary>
        private static int nIndex = 0;

        /// <summary>
        /// The default of 368640 bytes equals 360 KiB.
        /// </summary>
        public FSFileDownloader(int max = 368640)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Max file size : %d1", max);
            MaxFileSize = max;
        }

        public FSFileDownloader()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            MaxFileSize = 368640;
        }

        /// <summary>
        /// Deinit runs under the same lock as initialisation. Exceptions are logged because an
        /// exception escaping a finalizer would end the process.
        /// </summary>
        ~FSFileDownloader()
        {
            FSLogger.DebugC("Destroy");
            try{
              lock (autolock)
              {
                  if (enhancement != null)
                  {
                      enhancement.Deinit();
                      enhancement = null;
                  }
              }
            }catch (Exception ex){

              FSLogger.Error(ex);

            }
        }


        /// <summary>
        /// Override OnFSResult to receive the outcome and the URL object, whose filesize and
        /// fullfilename have been filled in by then.
        /// </summary>
        public class FSResult
        {
            public virtual void OnFSResult(FSDLResult result, FSUrl url)
            {}
        }

        public void DownloadInBackground(FSUrl url, FSResult handler)
        {
            if( failList.Contains(url.srcUrl)){
                if(handler!=null)handler.OnFSResult(FSDLResult.Fail, url);
            }else{ 
            taskFactory.StartNew(async () =>
              {
                  await DownloadAsync(url, handler);
              });
            }
        }

        internal async Task<FSDLResult> DownloadAsync(FSUrl url)
        {
          // A fullfilename set beforehand is used as is. Only an empty one is derived from
          // category and filename.
          if(string.IsNullOrEmpty(url.fullfilename)){
            try{
              global::System.IO.DriveInfo drv = new global::System.IO.DriveInfo(url.category);
              double per =(double)drv.AvailableFreeSpace / (double)drv.TotalSize;
              FSLogger.DebugC("Total:%d1, Free:%d2, availableFree:%d3 / per:%f1", drv.TotalSize, drv.TotalFreeSpace, drv.AvailableFreeSpace, per);

              // Below 5% free space the file goes under FSDownloadManagerST.IMAGE_SUB_PATH instead
              // of category. For example, 4 GB free of 100 GB gives 0.04, so the fallback path is
              // used.
              if( per < 0.05){

                FSLogger.ErrorC("The storage capacity is not enough. Total:%d1, Free:%d2, availableFree:%d3", drv.TotalSize, drv.TotalFreeSpace, drv.AvailableFreeSpace);
                url.fullfilename = FSDownloadManagerST.IMAGE_SUB_PATH+url.filename;

              }else{
                url.fullfilename = url.category+url.filename;
              }

            }catch (Exception e){
               FSLogger.Error(e);
               // If the drive cannot be queried, no download is attempted.
               return FSDLResult.Fail;
            }
          }

           FSLogger.DebugC("DOWNBEGIN : %s1, URI:%s2", url.fullfilename, url.srcUrl);

            FSDLResult ret = FSDLResult.Unknown;

            // Only exceptions from DownloadOnce cause another attempt, for up to three in total.
            // Any returned result, Fail included, ends the loop through the break.
            for (int i = 0; i < RETRY_COUNT; ++i)
            {
                try
                {
                    ret = await DownloadOnce(url);
                }
                catch (Exception e)
                {
                    // After the third exception the error is logged and Fail is returned instead
                    // of rethrowing.
                    if (i == RETRY_COUNT - 1)
                    {
                        FSLogger.ErrorC("Download fail for %s1, %s2 with: %s3:\n %s4", url.fullfilename, url.srcUrl, e.GetType().FullName, e.Message);
                        return FSDLResult.Fail;
                    }
                    FSLogger.DebugC("Doing trial %d1 for %s1 , %s2", i + 1, url.fullfilename, url.srcUrl);
                    continue;
                }
                break;
            }

            if (ret != FSDLResult.Equal){
              FSLogger.DebugC("Download Complete :%s1 URI:%s2   done %s3", url.fullfilename, url.srcUrl, FSLogger.GetEnumName(ret));
            }
            FSLogger.DebugC("DOWNEND   : %s1, URI:%s2", url.fullfilename, url.srcUrl);

            return ret;
        }

        /// <summary>
        /// The handler may be null. It is called on the background task after all attempts finish.
        /// </summary>
        internal async Task DownloadAsync(FSUrl url, FSResult handler)
        {
            FSDLResult ret = await DownloadAsync(url);
            if(handler!=null)handler.OnFSResult(ret, url);
        }

        private async Task<FSDLResult> DownloadOnce(FSUrl url)
        {
            int index = nIndex++;

            FSLogger.DebugC("IDX[%d1] DownloadOnce: %s1 / %s2", index, url.srcUrl, useEnhance ? "T" : "F");

            // A positive per-URL limit wins. For example, url.maxFileSize 0 with MaxFileSize
            // 368640 gives 368640.
            int maxFileSize = url.maxFileSize > 0 ? url.maxFileSize : MaxFileSize;
            FSLogger.DebugC("IDX[%d1] MaxFileSize = %d2 bytes (%d3 vs %d4))", index, maxFileSize, url.maxFileSize, MaxFileSize);
            FileInfo f = new FileInfo(url.fullfilename);
            string path = url.fullfilename;
            // Cache shortcut: no request is made when updates are off, the URL is not new and the
            // file is present.
            if (!updateCheck && !url.newUrl)
            {
                // use cached file
                if (f.Exists)
                {
                    FSLogger.DebugC("IDX[%d1] file Equal", index);
                    return FSDLResult.Equal;
                }
            }

            if (useEnhance)
            {
                // With enhancement, the raw bytes go to a temporary file and the enhancer writes
                // fullfilename from it.
                path = url.fullfilename + ".origin.jpg";
            }

            bool fileCreated = false;
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url.srcUrl))
                {
                    // ResponseHeadersRead returns once the headers arrive, so the size checks
                    // below run before any body is read.
                    using (HttpResponseMessage response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                      long contentLength = 0;
                      // A missing Content-Length header leaves contentLength at 0.
                      if(response.Content.Headers.ContentLength != null) contentLength = response.Content.Headers.ContentLength.Value;

                      if(f.Exists){
                          FSLogger.DebugC("IDX[%d1] ServerFileSize:%d2 LocalFileSize:%d3 url.filesize:%d4", index, contentLength, f.Length, url.filesize);
                          // Either the local file's length or the size recorded from the last
                          // download matching the server length counts as unchanged. A new URL
                          // reports Success rather than Equal.
                          if(f.Length == contentLength || url.filesize == contentLength){
                              FSLogger.DebugC("IDX[%d1] FileDownloader engine don't download this file because the size of this file is equal to the file size of server. : ", index);
                              if(url.newUrl) return FSDLResult.Success;
                              else return FSDLResult.Equal;
                          }
                      }

                      FSLogger.DebugC("IDX[%d1] FileExist : %s1 -> %s2", index, url.srcUrl, f.Exists ? "T" : "F");

                      bool fail = false;
                      if (response.StatusCode >= HttpStatusCode.BadRequest && (int)response.StatusCode < 600)
                      {
                          FSLogger.ErrorC("IDX[%d1] StatusCode : %s1 %s2", index, FSLogger.GetEnumName(response.StatusCode), url.srcUrl);
                          fail = true;
                      }

                        // UNLIMITED comes from the statically imported FSDownloadManager. A
                        // limited URL with a larger announced size fails before the body is read.
                        if(url.maxFileSize!=UNLIMITED && contentLength > maxFileSize)
                      {
                          FSLogger.ErrorC("IDX[%d1] ServerFileSize (%d2) is larger than %d3. %s1", index, response.Content.Headers.ContentLength??-1, maxFileSize, url.srcUrl);
                          fail = true;
                      }

                      if(fail){
                        if(!failList.Contains(url.srcUrl) )failList.Add(url.srcUrl);
                        return FSDLResult.Fail;
                      }

                      int bufferSize = contentLength > 0 ? (int) contentLength : maxFileSize;
                      FSLogger.DebugC("bufferSize: IDX[%d1] %d2", index, bufferSize);
                      try
                      {
                          // This catches non-success codes outside 400–599, such as redirects.
                          // They fail without being added to failList.
                          response.EnsureSuccessStatusCode();
                          FSLogger.DebugC("IDX[%d1] DEBUG 2 ContentLength:%d2 -> %s1", index, response.Content.Headers.ContentLength??-1, url.fullfilename);
                      }
                      catch (Exception)
                      {
                          return FSDLResult.Fail;
                      }

                      // Reset here, then it counts the bytes actually received. That count feeds
                      // the progress callback and the next size comparison.
                      url.filesize = 0;

                      byte[] buffer = new byte[NETWORK_READ_BUFFER_SIZE];

                      using (Stream contentStream = await response.Content.ReadAsStreamAsync())
                      {
                          // FileMode.Create truncates any existing file. From here on, fileCreated
                          // makes the error paths delete the partial file.
                          using (FileStream fileStream = new FileStream(path, FileMode.Create))
                          {
                              fileCreated = true;
                              int readLength = 0;
                              int pos = 0;
                              do
                              {
                                  readLength = contentStream.Read(buffer, 0, NETWORK_READ_BUFFER_SIZE);

                                  url.filesize += readLength;
                                  pos += readLength;
                                  // The cap is checked before writing. With 368640 bytes allowed,
                                  // five full chunks give 327680 and the sixth gives 393216, so it
                                  // throws and the catch deletes the file.
                                  if (url.maxFileSize != UNLIMITED && url.filesize > maxFileSize)
                                  {
                                      throw new IOException($"IDX[{index}] Downloaded size exceeds {maxFileSize} bytes");
                                  }
                                  if (readLength > 0) fileStream.Write(buffer, 0, readLength);
                                  // The callback receives the announced total, 0 when there is no
                                  // header, and the bytes so far.
                                  if(url.callback!=null)  url.callback(contentLength, url.filesize);


                              } while (readLength > 0);
                              FSLogger.DebugC("IDX[%d1] Download Size: %s1 -> pos:%d2 complete : %d3  filesize:%d4", index, url.srcUrl, pos, readLength, url.filesize);

                              // Flush(true) forces the data to the storage device before the file
                              // is treated as complete.
                              fileStream.Flush(true);
                          }

                      }
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // A timeout becomes a TimeoutException, which DownloadAsync treats as a failed
                // attempt and retries.
                if (fileCreated) File.Delete(path);
                throw new TimeoutException($"IDX[{index}] ContentStream timeout: could not read in {REQUEST_TIMEOUT_MS} ms");
            }
            catch (Exception e)
            {
                if (fileCreated) File.Delete(path);
                throw e;
            }

            FSLogger.DebugC("IDX[%d1] Download done:%s1", index, url.srcUrl);

            if (checkValidation)
            {
                // An invalid image is deleted and turned into an exception, so it also uses a
                // retry attempt.
                if (!ImageChecker.CheckImageValidation(path))
                {
                    File.Delete(path);
                    throw new Exception($"IDX[{index}] Invalid image");
                }
            }

            if (useEnhance)
            {
                using (new CheckDeadlock("AI"))
                {
                    try
                    {
                        // The enhancer is initialised on first use. An init failure lands in the
                        // catch below, which falls back to copying.
                        if(!isAIReady) InitPictureEnhancer();

                        FSLogger.DebugC("Call API : IDX[%d1] %s1", index, path);
                        // RunFile reads the temporary original and writes the processed image to
                        // fullfilename. Afterwards the temporary file is removed.
                        enhancement.RunFile(path, url.fullfilename);
                        FSLogger.DebugC("Call API END: IDX[%d1] %s1", index, path);
                        File.Delete(path);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception: %s1", path);
                        FSLogger.Error(e);
                        // cannot process image : just copy
                        try
                        {
                            // Fallback: the unprocessed original is copied over fullfilename. If
                            // the temporary file is gone, any final file is removed and the
                            // download fails.
                            if (File.Exists(path))
                            {
                                File.Copy(path, url.fullfilename, true);
                                File.Delete(path);
                            }
                            else
                            {
                                if(File.Exists(url.fullfilename)) File.Delete(url.fullfilename);
                                return FSDLResult.Fail;
                            }
                        }catch (Exception ex2){
                          return FSDLResult.Fail;
                        }

                    }
                }
            }
            return FSDLResult.Success;
        }

        /// <summary>
        /// Double-checked under autolock so concurrent downloads create and initialise the enhancer
        /// once. An existing instance is reused when a previous Init failed. A failure clears
        /// isAIReady and rethrows, so a later download tries again.
        /// </summary>
        private void InitPictureEnhancer()
        {
            lock (autolock)
            {
                if (isAIReady) return;
                try
                {
                    using (new CheckTime("InitPictureEnhance"))
                    {
                        if (enhancement == null)
                        {
                            enhancement = new PictureEnhancer();
                        }
                        enhancement.Init(PictureEnhancerType.Jpeg);
                        isAIReady = true;
                    }
                }catch (Exception e){
                  isAIReady = false;
                  throw e;
                }
            }
        }
    }
}
