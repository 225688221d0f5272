/*
 * Downloads a URL into a "_ing" temporary file and renames it to the target only after its size
 * matches the response's Content-Length. As a result, a file at the target path is taken as
 * complete and is not fetched again. Failures remove both files and rethrow.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using PhotoCommonLCC;
namespace PhotoCommonLCC
{
    public class PhotoExpiredException : Exception
    {
        public PhotoExpiredException() { }
    }

    public class Downloader
    {
        public async Task DownloadFileAsync(string url, string targetPath, CancellationToken ct)
        {
            LOG.I("url : " + url + " / targetPath : " + targetPath);

            ct.ThrowIfCancellationRequested();
            // Returns before any network use, because the target is only created by the rename
            // after a size check.
            if (File.Exists(targetPath))
            {
                LOG.I("already downloaded " + targetPath);
                return;
            }
            
            Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
            string tempPath = targetPath + "_ing";
            // Clears a leftover partial file from an earlier interrupted attempt.
            File.Delete(tempPath);
            ct.ThrowIfCancellationRequested();
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // With ResponseHeadersRead this timeout covers the request up to the headers;
                    // the body copy is bounded separately below.
                    httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_DOWNLOAD);
                    using (HttpResponseMessage response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false))
                    using (Stream streamWrite = File.Open(tempPath, FileMode.Create))
                    {
                        response.EnsureSuccessStatusCode();
                        using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                        using (Stream streamRead = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        {
                            // Same limit as the header phase, applied to the body copy; the linked
                            // source also ends the copy when ct is cancelled.
                            cts.CancelAfter(TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_DOWNLOAD));
                            await streamRead.CopyToAsync(streamWrite, 81920, cts.Token).ConfigureAwait(false);
                        }
                        // Flushes before the size check so that FileInfo sees every byte written.
                        await streamWrite.FlushAsync().ConfigureAwait(false);

                        LOG.I("downloaded : " + tempPath + " " + new FileInfo(tempPath).Length + "/" + response.Content.Headers.ContentLength);
                        // A response without Content-Length gives an empty string here, so
                        // long.Parse throws and the download is treated as failed.
                        if (!CheckFileCompletion(tempPath, long.Parse(response.Content.Headers.ContentLength.ToString())))
                        {
                            throw new Exception("file is not completed(h) : " + targetPath);
                        }
                        File.Move(tempPath, targetPath);

                    }
                }
            }
            catch (Exception e)
            {
                LOG.E("download failed : " + url + " " + e.ToString());

                // Removes any target left by a failure, so a later call does not return early on a
                // bad file.
                File.Delete(targetPath);
                throw;
            }
            finally
            {
                // Runs on success too; after the Move the temp path no longer exists, and
                // File.Delete on a missing file does nothing.
                File.Delete(tempPath);
            }
        }

        /// <summary>
        /// True only when the file exists and its length equals expectedSize; a missing file or an
        /// I/O error gives false.
        /// </summary>
        private bool CheckFileCompletion(string targetPath, double expectedSize)
        {
            try
            {
                if (File.Exists(targetPath))
                {
                    FileInfo fi = new FileInfo(targetPath);
                    LOG.I(targetPath + " : " + fi.Length + " / " + expectedSize);
                    if (fi.Length == expectedSize)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LOG.E(e.Message.ToString());
            }
            return false;
        }
    }
}
