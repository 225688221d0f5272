/*
 * Reads, writes and deletes named UTF-8 strings in TV secure storage under one fixed set of
 * credentials. SSCredentialGenerator fills a Credentials value from a module id, two UUID halves
 * and version constants in its constructor. SecureStorageUtil takes that value in its constructor
 * and passes it to every storage call, and each operation logs and returns false on a nonzero
 * status or an exception.
 */
using System;
using System.Text;
using Tizen.TV.Security.SecureStorage;

namespace CSAccount.Common_Util
{
    internal class SSCredentials_SSO_DNA
    {
        public const string SSO_SHARED_SECURE_STORAGE_MODULE_NAME = "SSO_SHARED";
        public const UInt32 SSO_SHARED_SECURE_STORAGE_MODULE_ID = 0x05325AF2;

        public const UInt64 SSO_SHARED_SECURE_STORAGE_UUID1 = 12461243158093907683UL;
        public const UInt64 SSO_SHARED_SECURE_STORAGE_UUID2 = 17411448708910519591UL;
    }

    /// <summary>
    /// Aliases of the shared-module identifiers plus version 1.0, given as major 1 and minor 0 to
    /// InitCredentials.
    /// </summary>
    internal class SSOCredentialsData
    {
        public const string SSCRED_DATA_modulename = SSCredentials_SSO_DNA.SSO_SHARED_SECURE_STORAGE_MODULE_NAME;
        public const UInt32 SSCRED_DATA_moduleid = SSCredentials_SSO_DNA.SSO_SHARED_SECURE_STORAGE_MODULE_ID;
        public const UInt64 SSCRED_DATA_uuid1 = SSCredentials_SSO_DNA.SSO_SHARED_SECURE_STORAGE_UUID1;
        public const UInt64 SSCRED_DATA_uuid2 = SSCredentials_SSO_DNA.SSO_SHARED_SECURE_STORAGE_UUID2;
        public const UInt32 SSCRED_DATA_ver_maj = 1;
        public const UInt32 SSCRED_DATA_ver_min = 0;
    }

    internal class SSCredentialGenerator
    {
        private Credentials creds;

        public Credentials Credential { get { return creds; } }

        public SSCredentialGenerator()
        {
            InitCredential();
        }

        /// <summary>
        /// InitCredentials fills creds through the ref argument. A nonzero return or an exception
        /// is only logged, so construction still completes and Credential returns whatever creds
        /// then holds.
        /// </summary>
        private void InitCredential()
        {
            SSOLogger.Start();
            try
            {
                int ret = API.InitCredentials(ref creds,
                                              SSOCredentialsData.SSCRED_DATA_moduleid,
                                              SSOCredentialsData.SSCRED_DATA_uuid1,
                                              SSOCredentialsData.SSCRED_DATA_uuid2,
                                              SSOCredentialsData.SSCRED_DATA_ver_maj,
                                              SSOCredentialsData.SSCRED_DATA_ver_min);
                if (ret != 0)
                {
                    SSOLogger.Err("Secure storage credentials init failed: " + ret);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Builds a path under the application's resource directory; with no current application
        /// the prefix is null, and the concatenation yields just "certificate/" followed by the
        /// file name.
        /// </summary>
        private string GetLocalCertResourceURL(string filename)
        {
            return Tizen.Applications.Application.Current?.DirectoryInfo.Resource + "certificate/" + filename;
        }
    }

    public class SecureStorageUtil
    {
        private Credentials creds;
        /// <summary>
        /// Field initializers run before the constructor body, so the generator has already run
        /// InitCredentials when creds is assigned.
        /// </summary>
        private SSCredentialGenerator ssCredentialGenerator = new SSCredentialGenerator();
        private static readonly SecureStorageUtil instance = new SecureStorageUtil();

        public SecureStorageUtil()
        {
            creds = ssCredentialGenerator.Credential;
        }

        public static SecureStorageUtil Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The empty array is passed by ref for the API to replace with the stored bytes, which are
        /// then decoded as UTF-8. On every failure path data is string.Empty and the method returns
        /// false.
        /// </summary>
        public bool SecureRead(string dataName, out string data)
        {
            SSOLogger.Start(dataName);
            try
            {
                byte[] byteData = new byte[0];
                int ret = API.Read(ref byteData, dataName, creds);
                if (ret != 0)
                {
                    SSOLogger.Err("Secure read failed: " + ret);
                    data = string.Empty;
                    return false;
                }
                data = Encoding.UTF8.GetString(byteData);
            }
            catch (Exception e)
            {
                SSOLogger.Err("Exception: " + e.Message);
                data = string.Empty;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The string is stored as UTF-8 bytes. A null data makes GetBytes throw inside the try, so
        /// the method returns false.
        /// </summary>
        public bool SecureWrite(string dataName, string data)
        {
            SSOLogger.Start(dataName);
            try
            {
                int ret = API.Write(Encoding.UTF8.GetBytes(data), dataName, creds);
                if (ret != 0)
                {
                    SSOLogger.Err("Secure write failed: " + ret);
                    return false;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("Exception: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the named entry; any nonzero status from Delete, like an exception, is logged
        /// and returns false.
        /// </summary>
        public bool SecureClear(string dataName)
        {
            SSOLogger.Start(dataName);
            try
            {
                int ret = API.Delete(dataName, creds);
                if (ret != 0)
                {
                    SSOLogger.Err("Secure delete failed: " + ret);
                    return false;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("Exception: " + e.Message);
                return false;
            }
            return true;
        }

    }
}
