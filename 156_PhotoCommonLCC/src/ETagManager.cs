/*
 * Caches HTTP response bodies on disk, one JSON record per URL path, holding the URL, the ETag the
 * server sent, the body and a SHA-1 hex digest of the body. The shared instance creates the cache
 * directory under the app data directory. GetETag supplies the stored tag for a conditional
 * request, and SaveContent writes a record after a response that carries a tag. LoadContent
 * returns the stored body when the server reports it unchanged. A URL, tag or hash mismatch on
 * load deletes the record and rethrows, and a failed save also deletes the record.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Tizen.Applications;

namespace PhotoCommonLCC
{
    internal sealed class ETagManager
    {
        private readonly string eTagDataPath;

        private ETagManager()
        {
            // Cache files sit directly in this directory, one file per distinct sanitized URL
            // path.
            eTagDataPath = Application.Current.DirectoryInfo.Data + "ETAG/";
            if (!Directory.Exists(eTagDataPath))
            {
                LOG.E("create dir");
                Directory.CreateDirectory(eTagDataPath);
            }
        }

        public string GetETag(string url)
        {
            try
            {
                var path = GetStoredDataPath(url);
                if (!File.Exists(path))
                {
                    LOG.I("no etag cache file for " + url);
                    // A null tag means the caller sends no If-None-Match header, so the request is
                    // unconditional.
                    return null;
                }

                var etag = JsonConvert.DeserializeObject<ContentInfo>(File.ReadAllText(path));

                // Different URLs can share one file name because only the path is kept and every
                // non-alphanumeric character becomes an underscore. For example, "/a-b" and "/a_b"
                // both map to "_a_b", and queries are dropped. This check rejects a record written
                // for the other URL.
                if (etag.Url != url)
                {
                    throw new Exception("unmatched url " + etag.Url);
                }

                return etag.ETag;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
                // Every error, including a URL mismatch, is treated as having no tag. The record
                // is not deleted here.
                return null;
            }
        }

        /// <summary>
        /// Any failure, including a missing file, is rethrown after the record is deleted, so the
        /// caller never gets a stale or mismatched body and the next request goes out
        /// unconditionally.
        /// </summary>
        public string LoadContent(string url, string etag)
        {
            try
            {
                var info = JsonConvert.DeserializeObject<ContentInfo>(File.ReadAllText(GetStoredDataPath(url)));

                if (info.Url != url)
                {
                    throw new Exception("invalid url : " + info.Url);
                }
                if (info.ETag != etag)
                {
                    throw new Exception("invalid etag : " + info.ETag);
                }

                // Recomputing the digest over the stored body detects a record whose content
                // changed after it was saved.
                if (GenerateHash(info.Content) != info.Hash)
                {
                    throw new Exception("diff hash : " + info.Content.GetHashCode().ToString() + " != " + info.Hash);
                }

                return info.Content;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
                RemoveContent(url);
                throw;
            }
        }

        public void SaveContent(string url, string etag, string content)
        {
            try
            {
                var path = GetStoredDataPath(url);
                // The digest is taken over the same string that is stored, so LoadContent can
                // recompute and compare it.
                var ser = JsonConvert.SerializeObject(new ContentInfo() { Url = url, ETag = etag, Content = content, Hash = GenerateHash(content) });
                LOG.E("ser length : " + ser.Length);
                // Overwrites any earlier record that maps to the same file name.
                File.WriteAllText(path, ser);
            }
            catch (Exception e)
            {
                LOG.E("failed to save " + e.ToString());
                // Deleting after a failed write stops a partial record from being read later.
                RemoveContent(url);
            }
        }

        private void RemoveContent(string url)
        {
            try
            {
                var path = GetStoredDataPath(url);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                // Deletion errors are only logged, so callers' own error handling continues
                // unaffected.
                LOG.I(e.ToString());
            }
        }

        private string GetStoredDataPath(string url)
        {
            var u = new Uri(url);
            var path = eTagDataPath + Regex.Replace(u.AbsolutePath, "[^a-zA-Z0-9]", "_");
            LOG.E(path);
            return path;
        }

        private string GenerateHash(string cont)
        {
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(cont));
            // BitConverter yields "0A-1B-…". Removing the dashes leaves 40 uppercase hex
            // characters for SHA-1's 20 bytes.
            return System.BitConverter.ToString(bytes).Replace("-", "");
        }

        public static ETagManager Instance { get; } = new ETagManager();

        /// <summary>
        /// Shape of the JSON record on disk; the property names are the serialized field names.
        /// </summary>
        struct ContentInfo
        {
            public string Url { get; set; }
            public string ETag { get; set; }
            public string Content { get; set; }
            public string Hash { get; set; }
        }
    }
}
