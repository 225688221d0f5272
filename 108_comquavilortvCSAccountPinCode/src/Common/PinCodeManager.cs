/*
 * Keeps one process-wide cached copy of a PIN and its mismatch count in two static strings, and
 * reads and writes the stored values through AccountInfo and RequestManager. Reads go through
 * M_GetPinCode, which serves the cache when it holds a valid PIN and otherwise loads the account
 * record and refreshes the cache. Writes go through SetPinCode, which rejects invalid PINs, and
 * then PerformSetPINs, which sends the update and then either clears the cache or, for count-only
 * updates, copies the written values into it on success. The mismatch count is carried as a
 * decimal string and is converted to int only when incremented or read.
 */
using System;

using CSAccount.Common_Util;

namespace  com.quavilor.tv.CSAccount.PinCode.Common
{
    public class PinCodeManager
    {
        /// <summary>
        /// Cached PIN for whichever account was read or written last; it is not keyed by account
        /// ID, so while it holds a valid PIN it is returned for any accountId passed to the
        /// readers.
        /// </summary>
        public static string LocalAccountPin = string.Empty;
        /// <summary>
        /// Cached mismatch count as a string; an empty value is read as 0 by
        /// IncreasePinMismatchCount and GetPinCodeCheckCount.
        /// </summary>
        public static string LocalAccountPinCount = string.Empty;

        /// <summary>
        /// Reset all local PIN infomation.
        /// </summary>
        public static void ResetAll()
        {
            SSOLogger.Info("");
            LocalAccountPin = string.Empty;
            LocalAccountPinCount = string.Empty;
        }

        /// <summary>
        /// Check if the pincode string is valid.
        /// </summary>
        /// <param name="pinCode">the pincode string</param>
        /// <returns>true/false</returns>
        public static bool IsValidPINCode(string pinCode)
        {
            // Valid means non-null and exactly Common_Data.PIN_MSIZE characters long; the
            // characters themselves are not checked.
            if (String.IsNullOrEmpty(pinCode) || pinCode.Length != Common_Data.PIN_MSIZE)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Initialize a pin for a specified account.
        /// </summary>
        /// <param name="accountId"> the specified account ID</param>
        /// <param name="pinCode">   the pincode string</param>
        public static void InitializePIN(string accountId, string pinCode)
        {
            SSOLogger.Start($"{accountId}");

            // This write clears both cache fields because isResetLocal defaults to true; an
            // invalid pinCode is only logged and nothing is written.
            SetPinCode(accountId, pinCode, Common_Data.PIN_COUNT_ZERO);

            LocalAccountPin = string.Empty;
            LocalAccountPinCount = Common_Data.PIN_COUNT_ZERO;
        }

        public static void ResetPinAndCount(string accountId)
        {
            // Calls PerformSetPINs directly because SetPinCode would reject the empty PIN; the
            // default isResetLocal clears the cache before the fields below are set.
            PerformSetPINs(accountId, "", Common_Data.PIN_COUNT_ZERO);

            LocalAccountPin = "";
            LocalAccountPinCount = Common_Data.PIN_COUNT_ZERO;
        }

        public static void SetPinCodeCount(string accountId, string countIn)
        {
            SSOLogger.Start($"{accountId}  {countIn}");

            // The count is always written together with a PIN, so an invalid cached PIN is
            // reloaded first; if the account has no valid PIN the cache becomes empty, and
            // SetPinCode below logs an error and writes nothing.
            if (String.IsNullOrEmpty(LocalAccountPin) || !IsValidPINCode(LocalAccountPin))
            {
                string pinCode = string.Empty;
                string count = Common_Data.PIN_COUNT_ZERO;
                LocalAccountPin = M_GetPinCode(accountId, ref pinCode, ref count) && IsValidPINCode(pinCode) ? pinCode : string.Empty;
            }
            // isResetLocal false keeps the cache, and PerformSetPINs updates it with the new count
            // only when the write reports success.
            SetPinCode(accountId, LocalAccountPin, countIn, isResetLocal: false);
        }

        /// <summary>
        /// Set pincode for a specified account and update the pincode count
        /// </summary>
        /// <param name="accountId">the specified account ID</param>
        /// <param name="pinCode">  the pincode string</param>
        /// <param name="count">    the mismatch count</param>
        private static void SetPinCode(string accountId, string pinCode, string count = "0", bool isResetLocal = true)
        {
            SSOLogger.Start($"{accountId}  {count}");
            // Shared guard for every PIN write except ResetPinAndCount, which bypasses it to store
            // an empty PIN.
            if (!IsValidPINCode(pinCode))
            {
                SSOLogger.Err("Input pinCode is empty or null");
                return;
            }

            PerformSetPINs(accountId, pinCode, count, isResetLocal);
        }

        private static void PerformSetPINs(string accountId, string pinCode, string count = "0", bool isResetLocal = true)
        {
            SSOLogger.Start($"{accountId}  {count}");
            string response = RequestManager.UpdatePinInfoInLocal(new UserLoginDAO()
            {
                strAccountID = accountId,
                IsUpdatePin = 1,
                strAccountPin = pinCode,
                strAccountPinCount = count
            });

            // A null parsed result also counts as failure, because comparing 0 with a null int?
            // gives not-equal.
            ActionResultFromWrapper result = ActionResultFromWrapper.GetResult(response);
            // Full writes drop the cache whatever the outcome, so the next read reloads from the
            // account record; only count-only writes keep it, and then only on success.
            if (isResetLocal)
            {
                LocalAccountPin = string.Empty;
                LocalAccountPinCount = string.Empty;
            }
            else if (0 != result?.result)
            {
                SSOLogger.Err($"Set PINs failed. res : {response}");
            }
            else
            {
                if (LocalAccountPin != pinCode)
                {
                    LocalAccountPin = pinCode;
                }
                LocalAccountPinCount = count;
            }

            SSOLogger.End();
        }

        /// <summary>
        /// Judge whether pin exist for a specified account.
        /// </summary>
        /// <param name="accountId"> the specified account ID</param>
        /// <returns>true/false</returns>
        public static bool IsSsoHasPincode(string accountId)
        {
            SSOLogger.Start($"{accountId}");
            bool result = false;

            string pinCode = string.Empty;
            string pinCodeCheckTimes = string.Empty;
            result = M_GetPinCode(accountId, ref pinCode, ref pinCodeCheckTimes);
            result = result && IsValidPINCode(pinCode);

            SSOLogger.Info(string.Format("IsSsoHasPincode = {0}", result));
            return result;
        }

        /// <summary>
        /// Gets the pin code.
        /// </summary>
        /// <param name="accountId">the specified account ID</param>
        /// <param name="pinCode">  the pincode string</param>
        /// <param name="count">    the mismatch count</param>
        /// <returns>result     true/false</returns>
        private static bool M_GetPinCode(string accountId, ref string pinCode, ref string count)
        {
            SSOLogger.Start($"{accountId}  {count}");

            //Priority to get the value from memory
            if (IsValidPINCode(LocalAccountPin))
            {
                SSOLogger.Info("Local PINs is ready, just read locally");
                pinCode = LocalAccountPin;
                count = LocalAccountPinCount;
                return true;
            }

            string defaultCount = Common_Data.PIN_COUNT_ZERO;
            bool result = false;
            AccountInfo.Account accountInfo = AccountInfo.GetCurrentAccountInfo(accountId);
            // When the account is missing, result stays false and pinCode and count keep whatever
            // values the caller passed in.
            if (accountInfo != null)
            {
                result = IsValidPINCode(accountInfo.AccountPin);
                pinCode = result ? accountInfo.AccountPin : string.Empty;
                count = result ? accountInfo.AccountPinCount : defaultCount;
            }

            // The cache is only invalid at this point, so it is refilled whenever the loaded PIN
            // differs; for example, an empty cache and a valid account PIN copy both the PIN and
            // its count.
            if (LocalAccountPin != pinCode)
            {
                LocalAccountPin = pinCode;
                LocalAccountPinCount = count;
            }
            SSOLogger.End(accountId + " " + count);

            return result;
        }

        /// <summary>
        /// Gets the pin code.
        /// </summary>
        /// <param name="accountId">the specified account ID</param>
        /// <param name="pinCode">  the pincode string</param>
        /// <returns>result     true/false</returns>
        public static bool GetPinCode(string accountId, ref string pinCode)
        {
            SSOLogger.Start($"{accountId}");

            string pinCodeTemp = string.Empty;
            string pinCodeCheckTimes = string.Empty;

            bool result = M_GetPinCode(accountId, ref pinCodeTemp, ref pinCodeCheckTimes);
            // On failure pinCode is left untouched, so callers keep their initial value.
            if (!result)
            {
                SSOLogger.Err("Get Pin Code failed");
                return result;
            }

            pinCode = IsValidPINCode(pinCodeTemp) ? pinCodeTemp : string.Empty;
            return result;
        }

        public static void IncreasePinMismatchCount(string accountId)
        {
            SSOLogger.Start("");
            string pinCode = String.Empty;
            string pinCodeCheckTimes = String.Empty;
            if (!M_GetPinCode(accountId, ref pinCode, ref pinCodeCheckTimes))
            {
                SSOLogger.Err("Get Pin Code failed");
                return;
            }

            // An empty count is treated as 0; for example, a stored "2" becomes 3 and is written
            // back as "3". A non-numeric count makes Convert.ToInt32 throw.
            int checkCount = String.IsNullOrEmpty(pinCodeCheckTimes) ? 0 : Convert.ToInt32(pinCodeCheckTimes);
            checkCount++;
            // SetPinCodeCount rewrites the stored PIN with the new count and keeps the cache in
            // step on success.
            SetPinCodeCount(accountId, Convert.ToString(checkCount));

            SSOLogger.End();
        }

        public static int GetPinCodeCheckCount(string accountId)
        {
            SSOLogger.Start($"{accountId}");
            int pinCodeCheckCount = 0;

            string pinCode = string.Empty;
            string percount = string.Empty;
            // Returns 0 both when the lookup fails and when the count is empty.
            if (!M_GetPinCode(accountId, ref pinCode, ref percount))
            {
                SSOLogger.Err("M_GetPinCode error");
                return 0;
            }

            if (!String.IsNullOrEmpty(percount))
            {
                pinCodeCheckCount = Convert.ToInt32(percount);
            }
            SSOLogger.End("count:" + percount);

            return pinCodeCheckCount;
        }

        public static bool ValidatePinAndResetCount(string accountId, string pinCode)
        {
            SSOLogger.Start($"{accountId}");
            string pinCodePrivatePlatformDB = "";
            GetPinCode(accountId, ref pinCodePrivatePlatformDB);

            // Plain string equality, so the comparison is exact and case-sensitive; the reference
            // value is empty if GetPinCode failed.
            if (pinCode != pinCodePrivatePlatformDB)
            {
                SSOLogger.Err("Input pin code error, not same as existed");
                return false;
            }

            // The count is reset by rewriting the same PIN with a zero count, which also clears
            // the cache.
            SetPinCode(accountId, pinCode, Common_Data.PIN_COUNT_ZERO); //Reser checkCode count
            return true;
        }

        /// <summary>
        /// Check if the user info has pin code setup.
        /// </summary>
        /// <param name="accountInfo"> the specified account info</param>
        /// <returns>result     true/false</returns>
        public static bool CheckUserInfoPinSetup(AccountInfo.Account accountInfo)
        {
            SSOLogger.Start($"{accountInfo}");
            bool isExistPincodeAndAvailable = false;

            if (accountInfo != null)
            {
                int pinCodeCheckTimes;
                // A missing or unparsable count leaves pinCodeCheckTimes at 0, which counts as
                // available.
                int.TryParse(accountInfo.AccountPinCount, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out pinCodeCheckTimes);
                SSOLogger.Info($"pinCodeCheckTimes : {pinCodeCheckTimes}");

                bool isExistPincode = IsValidPINCode(accountInfo.AccountPin);
                // Available needs a valid PIN and a count strictly below
                // Common_Data.PINCODE_CHECK_7_TIMES; a count equal to that limit is unavailable.
                // Only the passed record is used, not the cache.
                isExistPincodeAndAvailable = isExistPincode && (Common_Data.PINCODE_CHECK_7_TIMES > pinCodeCheckTimes);
                SSOLogger.Info(string.Format("check result isExistPincode : {0} isExistPincodeAndAvailable : {1}", isExistPincode, isExistPincodeAndAvailable));
            }
            return isExistPincodeAndAvailable;
        }
    }
}
