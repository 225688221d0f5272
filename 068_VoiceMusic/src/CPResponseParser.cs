/*
 * Turns XML response strings from a content provider into results the caller can use: a method
 * name, integer status codes, a success flag, a list of media-ID items and a one-item music list.
 * SetData must run first, because every other method reads the string it stores. Each query method
 * then opens its own XmlReader over that same string, so the queries can be called in any order
 * and more than once. Every reader expects the root element CPM. Most methods return 0, false or
 * null when the response is not marked ok or the expected content is empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using Tizen;

namespace VoiceMusic
{
    class CPResponseParser
    {
        /// <summary>
        /// The cleaned response XML set by SetData and read by every query method; it stays null
        /// until SetData has been called.
        /// </summary>
        private String m_xmlData;

        public CPResponseParser()
        {
            Log.Info("VOICEMUSIC", "");
        }

        public void SetData(string xmlData)
        {
            Log.Info("VOICEMUSIC", "");
            // Fill up the XmlData
            string m_xmlOriData = xmlData;
            // Any text before the last "<?" is cut off, so the reader starts at a single
            // declaration. For example, "<?xml ...?><?xml ...?><CPM>" with the second "<?" at
            // index 21 becomes the string from index 21 on. When "<?" is absent (both positions
            // are -1) or occurs once (both positions match), the data is kept unchanged.
            string strDecl = "<?";
            int firstdeclpos = m_xmlOriData.IndexOf(strDecl);
            int lastdeclpos = m_xmlOriData.LastIndexOf(strDecl);
            if (firstdeclpos != lastdeclpos)
            {
                // has two times "<?" 
                m_xmlOriData = m_xmlOriData.Remove(0, lastdeclpos);
            }
            this.m_xmlData = m_xmlOriData;
        }

        // Common function
        public bool GetMethodName(ref String methodName)
        {
            Log.Info("VOICEMUSIC", "");
            bool hasMethodName = false;

            using (XmlReader reader = XmlReader.Create(new StringReader(this.m_xmlData)))
            {
                // The first Read lands on the declaration when there is one. ReadStartElement then
                // moves on to the CPM element and fails if the root has another name. Without a
                // declaration, the first Read already sits on CPM, and the check still passes.
                reader.Read();

                reader.ReadStartElement("CPM");
                // The method element must come directly after CPM opens. ReadContentAsString then
                // returns its text, so "<CPM><method>500</method>" gives "500".
                reader.ReadStartElement("method");

                methodName = reader.ReadContentAsString();
                Log.Info("VOICEMUSIC", "method :[" + methodName + "]");
                // An empty method text leaves methodName as "" and returns false, so callers
                // should check the result before using the name.
                if (methodName.Length != 0)
                {
                    hasMethodName = true;
                }
            }
            return hasMethodName;
        }

        // 100 : SignInState function
        public int CheckSignInState()
        {
            Log.Info("VOICEMUSIC", "");
            int result = 0;

            // The reader is created from scratch, so this call does not depend on an earlier
            // GetMethodName call having moved any shared position.
            using (XmlReader reader = XmlReader.Create(new StringReader(this.m_xmlData)))
            {
                reader.Read();

                reader.ReadStartElement("CPM");
                // ReadToFollowing skips any nodes in between, such as the method element. If no
                // response element exists, the reader ends at EOF, GetAttribute returns null, and
                // the check below treats this as invalid.
                reader.ReadToFollowing("response");

                // Returning inside the using block still disposes the reader. A non-ok response
                // gives 0, the same value returned when the content is empty.
                if (reader.GetAttribute("result") != "ok")
                {
                    //Invalid response!
                    return 0;
                }

                // ReadElementContentAsString reads the text and moves the reader past the end tag.
                // With the invariant culture, "1" parses to 1 on any device locale; non-numeric
                // text makes Int32.Parse throw.
                reader.ReadToFollowing("signinstatus");
                string content = reader.ReadElementContentAsString();
                if (!string.IsNullOrEmpty(content))
                {
                    result = Int32.Parse(content, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    Log.Info("VOICEMUSIC", "signinstatus :[" + result.ToString() + "]");
                }
                else
                {
                    Log.Error("VOICEMUSIC", "Failed by empty content");
                }
            }
            // A result of 0 can mean a reported status of 0, an invalid response or empty content;
            // only the log tells these cases apart.
            return result;
        }

        // 101 : SetSettingsRequest function
        public int CheckSetSettingsResult()
        {
            Log.Info("VOICEMUSIC", "");
            int result = 0;

            using (XmlReader reader = XmlReader.Create(new StringReader(this.m_xmlData)))
            {
                reader.Read();

                reader.ReadStartElement("CPM");
                // Works the same way as CheckSignInState, but reads the status element that
                // follows an ok response.
                reader.ReadToFollowing("response");

                if (reader.GetAttribute("result") != "ok")
                {
                    //Invalid response!
                    return 0;
                }

                reader.ReadToFollowing("status");
                string content = reader.ReadElementContentAsString();
                if (!string.IsNullOrEmpty(content))
                {
                    result = Int32.Parse(content, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    Log.Info("VOICEMUSIC", "status :[" + result.ToString() + "]");
                }
                else
                {
                    Log.Error("VOICEMUSIC", "Failed by empty content");
                }
            }
            // As in CheckSignInState, 0 covers an invalid response, empty content and a reported
            // value of 0.
            return result;
        }

        // 501 : MethodName_CheckSetStatus
        public bool CheckSetStatus()
        {
            Log.Info("VOICEMUSIC", "");
            bool result = false; // if false, result NG.

            using (XmlReader reader = XmlReader.Create(new StringReader(this.m_xmlData)))
            {
                reader.Read();

                // Unlike the other status checks, no response element or result attribute is
                // checked here. The first status element found anywhere after CPM decides the
                // outcome.
                reader.ReadStartElement("CPM");

                reader.ReadToFollowing("status");
                string content = reader.ReadElementContentAsString();
                if (!string.IsNullOrEmpty(content))
                {
                    int status = Int32.Parse(content, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    // Only the value 1 gives true; "0" or "2" give false, and the log shows the
                    // boolean rather than the raw number.
                    if (status == 1) // 1 : SET OK
                    {
                        result = true;
                    }
                    Log.Info("VOICEMUSIC", "status :[" + result.ToString() + "]");
                }
                else
                {
                    Log.Error("VOICEMUSIC", "Failed by empty content");
                }
            }
            return result;
        }

        // 502 : MethodName_GetMediaID

        public List<MediaIDItem> GetMediaID()
        {
            Log.Info("VOICEMUSIC", "start");
            // Collects one MediaIDItem for each mediaid element found. Fields that appear before a
            // mediaid go into the same item.
            var mediaIDItemList = new List<MediaIDItem>();
            // This item is reused across loop passes and filled field by field until its data is
            // set, then it is replaced.
            MediaIDItem mediaidItem = new MediaIDItem();
            // Set once any mediaid element is read, even an empty one. It decides whether a list
            // or null is returned.
            bool bListItemAdd = false;

            using (XmlReader reader = XmlReader.Create(new StringReader(this.m_xmlData)))
            {
                reader.Read();

                reader.ReadStartElement("CPM");

                reader.ReadToFollowing("async_response");
                if (reader.GetAttribute("result") != "ok")
                {
                    //Invalid response!
                    return null;
                }

                // Walks every remaining node. Text and whitespace nodes have an empty Name and
                // fall to the default branch, which steps one node forward so the loop keeps
                // moving.
                while (!reader.EOF)
                {
                    switch (reader.Name)
                    {
                        case "cpname":
                            // Only the one provider name tested here maps to CP_ID_BUGS. Any other
                            // name is logged and mapped to CP_ID_UNKNOWN.
                            string cpname = reader.ReadElementContentAsString();
                            if (cpname == "BugsMusic")
                            {
                                mediaidItem.CPId = CPId.CP_ID_BUGS;
                            }
                            else
                            {
                                Log.Warn("VOICEMUSIC", "CPName : [" + cpname + "]");
                                mediaidItem.CPId = CPId.CP_ID_UNKNOWN;
                            }
                            break;
                        case "category":
                            // The category text is read only to move the reader past the element;
                            // its value is not stored.
                            string category = reader.ReadElementContentAsString();
                            break;
                        case "album":
                            // Content-type elements are wrappers. The type is recorded, and Read
                            // steps inside so their child title and mediaid elements are visited
                            // next.
                            mediaidItem.contentType = CPContentType.CONTENT_TYPE_ALBUM;
                            reader.Read();
                            break;
                        case "artist":
                            mediaidItem.contentType = CPContentType.CONTENT_TYPE_ARTIST;
                            reader.Read();
                            break;
                        case "song":
                            mediaidItem.contentType = CPContentType.CONTENT_TYPE_SONG;
                            reader.Read();
                            break;
                        case "station":
                            mediaidItem.contentType = CPContentType.CONTENT_TYPE_STATION;
                            reader.Read();
                            break;
                        case "esalbum":
                            mediaidItem.contentType = CPContentType.CONTENT_TYPE_ESALBUM;
                            reader.Read();
                            break;
                        case "title":
                            // Titles seen after a mediaid go to the next item, because the
                            // previous item has already been added.
                            mediaidItem.title = reader.ReadElementContentAsString();
                            break;
                        case "mediaid":
                            mediaidItem.data = reader.ReadElementContentAsString();
                            bListItemAdd = true;
                            break;
                        default:
                            reader.Read();
                            break;
                    }

                    // Checked after every branch, so an item is added as soon as a non-empty
                    // mediaid is read. For example, title "A" then mediaid "123" gives one item,
                    // and the following title starts a new one. An empty mediaid is never added,
                    // but it still sets bListItemAdd.
                    if (!string.IsNullOrEmpty(mediaidItem.data))
                    {
                        Log.Info("VOICEMUSIC", "" + mediaidItem);
                        mediaIDItemList.Add(mediaidItem);
                        // reinit
                        mediaidItem = new MediaIDItem();
                    }
                }

            }

            // A document with no mediaid gives null. One whose only mediaid elements are empty
            // gives an empty, non-null list.
            if (bListItemAdd)
            {
                return mediaIDItemList;
            }
            return null;
        }

        // 500 : MethodName_GetMusicItem

        public List<MusicItem> GetMusicItem(bool bSignInStatus)
        {
            Log.Info("VOICEMUSIC", "");
            var musicItemList = new List<MusicItem>();
            bool bListItemAdd = false;

            // A single MusicItem collects every field. Repeated elements overwrite earlier values,
            // so the last one wins.
            MusicItem musicItem = new MusicItem();
            //default music Item
            musicItem.Duration = 0; // Save milliseconds.
            musicItem.CpSubscription = false;
            using (XmlReader reader = XmlReader.Create(new StringReader(this.m_xmlData)))
            {
                reader.Read(); // disable <xml version="1.0" encoding="UTF-8">

                reader.ReadStartElement("CPM");

                reader.ReadToFollowing("response");
                // For a non-ok response, the remaining nodes are scanned for the first errcode.
                if (reader.GetAttribute("result") != "ok")
                {
                    //Invalid response!
                    while (reader.Read())
                    {
                        // The start tag of errcode is met before its end tag, so its text is read
                        // here.
                        if (reader.Name == "errcode")
                        {
                            // The returned list holds one item with only ErrCode, CpLogin and the
                            // defaults set, which lets the caller report the error code.
                            musicItem.ErrCode = reader.ReadElementContentAsString();
                            Log.Error("VOICEMUSIC", "errcode :[" + musicItem.ErrCode + "]");
                            musicItem.CpLogin = bSignInStatus;
                            musicItemList.Add(musicItem);
                            return musicItemList;
                        }
                    }
                    // A failed response with no errcode element gives null.
                    return null;
                }

                // Each ReadElementContentAsString moves the reader past the element's end tag onto
                // the next node, so reader.Read is only called for nodes that are not read here.
                while (!reader.EOF)
                { 
                    switch (reader.Name) 
                    { 
                        case "errcode": 
                            // An errcode inside an ok response is stored and logged, but parsing
                            // goes on.
                            musicItem.ErrCode = reader.ReadElementContentAsString(); 
                            Log.Error("VOICEMUSIC", "errcode :[" + musicItem.ErrCode + "]"); 
                            break; 
                        case "cpname":
                            // The raw provider name is kept in CpId, and CpIdEnum holds the mapped
                            // value. Only the one name tested here maps to CP_ID_BUGS.
                            musicItem.CpId = reader.ReadElementContentAsString();
                            if (musicItem.CpId == "BugsMusic")
                                musicItem.CpIdEnum = CPId.CP_ID_BUGS;
                            else
                            {
                                Log.Warn("VOICEMUSIC", "CPName : [" + musicItem.CpId + "]");
                                musicItem.CpIdEnum = CPId.CP_ID_UNKNOWN;
                            }
                            break;
                        case "title":
                            musicItem.Title = reader.ReadElementContentAsString();
                            break;
                        case "TrackUrl":
                            musicItem.ContentURI = reader.ReadElementContentAsString();
                            break;
                        case "thumbnail":
                            musicItem.AlbumartURI = reader.ReadElementContentAsString();
                            break;
                        case "artist":
                            musicItem.Artist = reader.ReadElementContentAsString();
                            break;
                        case "album":
                            musicItem.Album = reader.ReadElementContentAsString();
                            break;
                        case "tracklength":
                            string content1 = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(content1))
                            {
                                // tracklength is read as whole seconds and converted to
                                // milliseconds, so "215" becomes 215000. Empty text leaves the
                                // default 0.
                                musicItem.Duration = Int64.Parse(content1, NumberStyles.Integer, CultureInfo.InvariantCulture);
                                musicItem.Duration *= 1000; // Save milliseconds.
                            }
                            else
                            {
                                Log.Error("VOICEMUSIC", "Failed by empty content");
                            }
                            break;
                        case "mediaid":
                            musicItem.MediaID = reader.ReadElementContentAsString();
                            break;
                        case "is_preview":
                            // is_preview is only logged; its value is not kept on the item.
                            string content2 = reader.ReadElementContentAsString();
                            Log.Info("VOICEMUSIC", "is_preview:" + content2);
                            break;
                        case "cookies":
                            musicItem.Cookies = reader.ReadElementContentAsString();
                            break;
                        case "explicit":
                            string content3 = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(content3))
                            {
                                Log.Info("VOICEMUSIC", "explicit: [" + content3 + "]");
                                // The number is stored as a "Y"/"N" flag: 1 gives "Y", and any
                                // other integer, such as 0 or 2, gives "N".
                                int explicit_value = Int32.Parse(content3, NumberStyles.Integer, CultureInfo.InvariantCulture);
                                if (explicit_value == 1)
                                    musicItem.Explicit = "Y";
                                else
                                    musicItem.Explicit = "N";
                            }
                            else
                            {
                                Log.Error("VOICEMUSIC", "Failed by empty content explicit");
                            }
                            break;
                        case "adult_yn":
                            string content4 = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(content4))
                            {
                                Log.Info("VOICEMUSIC", "adult_yn : [" + content4 + "]");
                                // adult_yn is stored exactly as received, with no conversion. An
                                // empty value leaves AdultContent unchanged.
                                musicItem.AdultContent = content4;
                            }
                            else
                            {
                                Log.Error("VOICEMUSIC", "Failed by empty content");
                            }
                            break;
                        case "adult_certify":
                            string content5 = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(content5))
                            {
                                Log.Info("VOICEMUSIC", "adult_certify : [" + content5 + "]");
                                // Converted the same way as explicit: 1 gives "Y", and any other
                                // integer gives "N".
                                int adultcertify_value = Int32.Parse(content5, NumberStyles.Integer, CultureInfo.InvariantCulture);
                                if (adultcertify_value == 1)
                                    musicItem.AdultCertify = "Y";
                                else
                                    musicItem.AdultCertify = "N";
                            }
                            else
                            {
                                Log.Error("VOICEMUSIC", "Failed by empty content");
                            }
                            break;
                        case "streamtype":
                            // streamtype is logged when present but not stored.
                            string content6 = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(content6))
                            {
                                Log.Info("VOICEMUSIC", "streamtype:" + content6);
                            }
                            break;

                        case "Subscription":
                            string content7 = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(content7))
                            {
                                Log.Info("VOICEMUSIC", "Subscription: [" + content7 + "]");
                                // 1 gives true, and any other integer gives false. Empty text
                                // keeps the false default set before parsing.
                                int Subscription_value = Int32.Parse(content7, NumberStyles.Integer, CultureInfo.InvariantCulture);
                                if (Subscription_value == 1)
                                    musicItem.CpSubscription = true;
                                else
                                    musicItem.CpSubscription = false;
                            }
                            else
                            {
                                Log.Error("VOICEMUSIC", "Failed by empty content");
                            }
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }
                // The sign-in state comes from the caller, not from the XML, so it is set after
                // all fields are parsed.
                musicItem.CpLogin = bSignInStatus;

                // On the ok path, exactly one item is always added, even if no known element was
                // found.
                musicItemList.Add(musicItem);
                bListItemAdd = true;
            }

            // On the ok path this flag is always true, so a one-item list is returned. Null comes
            // only from the earlier branch for failed responses without an errcode.
            if (bListItemAdd)
            {
                return musicItemList;
            }
            return null;
        }
    }
}
