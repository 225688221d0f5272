/*
 * Keeps, as static process-wide state, a list of user terms parsed from a JSON payload, along with
 * flags and a registration string that other code sets. SetBixbyTerms rebuilds the list from the
 * payload's "UserTerms" array and sorts it. The fetched flag is separate: it must be set through
 * SetFetchedBixbyTermsFlag, or IsAllTermAgree and IsAudioAgree return false. GetBixbyTerms hands
 * out the live list, so agreement changes made on its items are what IsAllTermAgree later reads.
 * IfAllTermsAccepted instead reads the agreement values received in the payload. Nothing here
 * locks, so callers on several threads share this state unguarded.
 */
using com.quavilor.tv.VoiceInstant.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Logger;

namespace com.quavilor.tv.VoiceInstant.Common
{
    /// <summary>
    /// Terms Util
    /// </summary>
    class TermsUtil
    {

        public static bool IsBixbyTermsAgreed { get; set; } = false;
        public static bool IsReceiveBixbyTerms { get; set; } = false;

        /// <summary>
        /// Copy of the last raw payload given to SetBixbyTerms; this class only writes it.
        /// </summary>
        static string m_strBixbyTerms = "";
        static bool m_bIsFetchedBixbyTerms = false;
        static bool m_bReceiveBixbyRegistration = false;
        static string m_strBixbyRegistration = "";

        /// <summary>
        /// Live list of parsed terms in comparer order. It starts empty and is replaced by a new
        /// instance on every SetBixbyTerms call.
        /// </summary>
        static List<BixbyTerm> m_BixbyTermsList = new List<BixbyTerm>();

        /// <summary>
        /// These plain accessors only store or return their field and log it at error level; they
        /// do no validation.
        /// </summary>
        public static void SetReceiveBixbyRegistrationFlag(bool bReceiveBixbyRegistration)
        {
            m_bReceiveBixbyRegistration = bReceiveBixbyRegistration;
            VoiceInstantLogger.E("m_bReceiveBixbyRegistration is:" + m_bReceiveBixbyRegistration);
        }
        public static bool IsReceiveBixbyRegistration()
        {
            VoiceInstantLogger.E("m_bReceiveBixbyRegistration is:" + m_bReceiveBixbyRegistration);
            return m_bReceiveBixbyRegistration;
        }
        public static void SetBixbyRegistration(string strBixbyRegistration)
        {
            m_strBixbyRegistration = strBixbyRegistration;
            VoiceInstantLogger.E("m_bIsBixbyRegistrationSuccess is:" + m_strBixbyRegistration);

        }
        public static string GetBixbyRegistration()
        {
            VoiceInstantLogger.E("m_strBixbyRegistration is:" + m_strBixbyRegistration);
            return m_strBixbyRegistration;
        }
        public static void SetFetchedBixbyTermsFlag(bool bIsFetchedBixbyTerms)
        {
            m_bIsFetchedBixbyTerms = bIsFetchedBixbyTerms;
            VoiceInstantLogger.E("m_bIsFetchedBixbyTerms is:" + m_bIsFetchedBixbyTerms);
        }
        public static bool IsFetchedBixbyTerms()
        {
            VoiceInstantLogger.E("m_bIsFetchedBixbyTerms is:" + m_bIsFetchedBixbyTerms);
            return m_bIsFetchedBixbyTerms;
        }

        /// <summary>
        /// Returns true only when the fetched flag is set and every item's current isAgreed is
        /// true, optional items included. A fetched but empty list gives true. The first item that
        /// is not agreed ends the scan, and its textSID is logged.
        /// </summary>
        public static bool IsAllTermAgree()
        {
            if (m_bIsFetchedBixbyTerms)
            {
                foreach (BixbyTerm item in m_BixbyTermsList)
                {
                    if (!item.isAgreed)
                    {
                        VoiceInstantLogger.E("NOT AGREED:" + item.textSID);
                        return false;
                    }
                }

                return true;
            }
            else
            {
                VoiceInstantLogger.E("Get Terms Fail");
                return false;
            }
        }
        /// <summary>
        /// Returns the isAgreed of the first item whose clientPresentType exactly matches the
        /// literal (ordinal, case-sensitive). Returns false when no item matches or the fetched
        /// flag is off.
        /// </summary>
        public static bool IsAudioAgree()
        {
            if (m_bIsFetchedBixbyTerms)
            {
                foreach (BixbyTerm item in m_BixbyTermsList)
                {
                    if ("AudioRecordingReview" == item.clientPresentType)
                    {
                        return item.isAgreed;
                    }
                }
            }
            else
            {
                VoiceInstantLogger.E("Get Terms Fail");
            }

            return false;
        }
        /// <summary>
        /// Hands out the same list instance held here, not a copy. It stays valid only until the
        /// next SetBixbyTerms, which clears that instance before swapping in a new one.
        /// </summary>
        public static void GetBixbyTerms(out List<BixbyTerm> bixbyTermsList)
        {
            bixbyTermsList = m_BixbyTermsList;
        }
        public static void SetBixbyTerms(string strBixbyTerms)
        {
            m_strBixbyTerms = strBixbyTerms;
            VoiceInstantLogger.E("m_strBixbyTerms is:" + strBixbyTerms);

            // Clearing empties the list that earlier GetBixbyTerms callers still hold, so their
            // references see no items after this call.
            m_BixbyTermsList?.Clear();
            m_BixbyTermsList = new List<BixbyTerm>();

            // Parse errors are not caught. An invalid payload throws to the caller after the list
            // has already been reset, leaving it empty. An exception inside the loop leaves only
            // the items added so far, unsorted.
            JObject jsonTermsContents = JObject.Parse(strBixbyTerms);

            // A missing "UserTerms" key yields null and the list stays empty; a value that is not
            // an array makes the cast throw.
            JArray UserTerms = (JArray)jsonTermsContents["UserTerms"];

            if (UserTerms != null)
            {
                // Each element is cast to JObject, so an entry that is not an object throws here.
                foreach (JObject jsonTermsElement in UserTerms)
                {
                    if (jsonTermsElement != null)
                    {
                        BixbyTerm item = new BixbyTerm();
                        // Every key is optional: an absent key leaves that BixbyTerm field at the
                        // default its type gives it.
                        if (jsonTermsElement.Property("order") != null)
                        {
                            // The value is parsed from its string form using the invariant
                            // culture. A JSON 3 becomes "3" and then 3; a fractional or
                            // non-numeric value throws FormatException.
                            int value = int.Parse(jsonTermsElement.GetValue("order").ToString(), CultureInfo.InvariantCulture);
                            VoiceInstantLogger.E("order :" + value);
                            item.order = value;
                        }
                        if (jsonTermsElement.Property("viewDetailURL") != null)
                        {
                            string value = jsonTermsElement.GetValue("viewDetailURL").ToString();
                            VoiceInstantLogger.E("viewDetailURL :" + value);
                            item.viewDetailURL = value;
                        }
                        if (jsonTermsElement.Property("title") != null)
                        {
                            string value = jsonTermsElement.GetValue("title").ToString();
                            VoiceInstantLogger.E("title :" + value);
                            item.title = value;
                        }
                        if (jsonTermsElement.Property("type") != null)
                        {
                            string value = jsonTermsElement.GetValue("type").ToString();
                            VoiceInstantLogger.E("type :" + value);
                            item.type = value;
                        }
                        if (jsonTermsElement.Property("clientPresentType") != null)
                        {
                            string value = jsonTermsElement.GetValue("clientPresentType").ToString();
                            VoiceInstantLogger.E("clientPresentType :" + value);
                            item.clientPresentType = value;
                        }
                        if (jsonTermsElement.Property("version") != null)
                        {
                            string value = jsonTermsElement.GetValue("version").ToString();
                            VoiceInstantLogger.E("version :" + value);
                            item.version = value;
                        }
                        if (jsonTermsElement.Property("code") != null)
                        {
                            string value = jsonTermsElement.GetValue("code").ToString();
                            VoiceInstantLogger.E("code :" + value);
                            item.code = value;
                        }
                        if (jsonTermsElement.Property("description") != null)
                        {
                            string value = jsonTermsElement.GetValue("description").ToString();
                            VoiceInstantLogger.E("description :" + value);
                            item.description = value;
                        }
                        if (jsonTermsElement.Property("scope") != null)
                        {
                            string value = jsonTermsElement.GetValue("scope").ToString();
                            VoiceInstantLogger.E("scope :" + value);
                            item.scope = value;
                        }
                        if (jsonTermsElement.Property("textSID") != null)
                        {
                            string value = jsonTermsElement.GetValue("textSID").ToString();
                            VoiceInstantLogger.E("textSID :" + value);
                            item.textSID = value;
                        }
                        if (jsonTermsElement.Property("detailContents") != null)
                        {
                            string value = jsonTermsElement.GetValue("detailContents").ToString();
                            VoiceInstantLogger.E("detailContents :" + value);
                            item.detailContents = value;
                        }
                        if (jsonTermsElement.Property("isOptional") != null)
                        {
                            // bool.Parse on the token's text accepts true or false in any letter
                            // case, so JSON true becomes "True" and then true. Strings such as "1"
                            // or "yes" throw.
                            bool value = bool.Parse(jsonTermsElement.GetValue("isOptional").ToString());
                            VoiceInstantLogger.E("isOptional :" + value.ToString());
                            item.isOptional = value;
                        }
                        if (jsonTermsElement.Property("isAgreed") != null)
                        {
                            bool value = bool.Parse(jsonTermsElement.GetValue("isAgreed").ToString());
                            VoiceInstantLogger.E("isAgreed :" + value.ToString());
                            // Both fields start equal. isAgreed is the working copy that others
                            // may change through the list from GetBixbyTerms; isAgreedOriginal
                            // keeps the received value that IfAllTermsAccepted checks.
                            item.isAgreedOriginal = item.isAgreed = value;
                        }
                        if (jsonTermsElement.Property("isRevised") != null)
                        {
                            bool value = bool.Parse(jsonTermsElement.GetValue("isRevised").ToString());
                            VoiceInstantLogger.E("isRevised :" + value.ToString());
                            item.isRevised = value;
                        }
                        if (jsonTermsElement.Property("isNotificationNeeded") != null)
                        {
                            bool value = bool.Parse(jsonTermsElement.GetValue("isNotificationNeeded").ToString());
                            VoiceInstantLogger.E("isNotificationNeeded :" + value.ToString());
                            item.isNotificationNeeded = value;
                        }

                        m_BixbyTermsList.Add(item);
                    }
                }

                // Sorting runs only when the array existed and uses BixbyTermOrderCompare.
                // List.Sort is not stable, so items the comparer treats as equal may come out in
                // any order.
                m_BixbyTermsList.Sort(new BixbyTermOrderCompare());
            }
        }
        /// <summary>
        /// Returns false at the first non-optional item whose isAgreedOriginal is false. It ignores
        /// the fetched flag and any later edits to isAgreed, and an empty list returns true.
        /// Example: the items (optional, not agreed) and (required, agreed) give true.
        /// </summary>
        public static bool IfAllTermsAccepted()
        {
            bool bIsAccepted = true;
            int listCount = m_BixbyTermsList.Count;

            VoiceInstantLogger.E("listCount is: " + listCount);

            for (int i = 0; i < listCount; i++)
            {
                VoiceInstantLogger.E("bixby terms item[" + i + "], isOptional[" + m_BixbyTermsList[i].isOptional + "], isAgreed[" + m_BixbyTermsList[i].isAgreed + "]");
                if (!m_BixbyTermsList[i].isOptional && !m_BixbyTermsList[i].isAgreedOriginal)
                {
                    VoiceInstantLogger.E("terms item is not accepted:" + i);
                    bIsAccepted = false;
                    break;
                }
            }

            return bIsAccepted;
        }
    }
}
