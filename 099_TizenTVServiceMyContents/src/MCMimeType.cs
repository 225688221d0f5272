/*
 * Supplies the file-extension lists that filter media by type, through one shared instance created
 * up front and reached via GetInstance. Most getters return a fixed array. Three decide at call
 * time: the music list depends on the USB flag, the UHD list on a system config boolean, and the
 * APK and document lists on flags and the current filter held by MCGlobal. The document list is
 * the only mutable state: when GetWpsFilter passes its checks, it re-reads a vconf JSON value and
 * edits wpsFilter in place before copying it out.
 */
using System;
using Tizen.TV.Multimedia.ContentService;
using Tizen;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.Multimedia.Remoting;
using TextResources;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public class MCMimeType
    {
        /// <summary>
        /// filter support video formats.
        /// </summary>
        private string[] videoFilter = new string[]{
                  //AVI,MPEG,TS
                  "avi","mpg","mpeg","mp4","vob","vro","ts","trp","tp","svi",
                  //MKV,ASF,WMV
                  "mkv","wmv","asf",
                  // 3GP. FLV
                  "3gp","flv"
                 //MOV
                 ,"m2ts","mov","mts","webm"
                 //SUU18514
                 ,"s4ud","rmvb","rm"

        };

        /// <summary>
        /// filter support photo formats.
        /// </summary>

        private string[] photoFilter = new string[]{
                  //ORIGINAL RULE
                  "jpg","jpeg","mpo","bmp","png","heic"
        };

        /// <summary>
        /// filter support apk formats.
        /// </summary>
        private string[] apkFilter = new string[]{
            "apk"
        };

        /// <summary>
        /// Returned instead of apkFilter when APK browsing is not allowed, so callers get an empty
        /// array rather than null.
        /// </summary>
        private string[] apkNullFilter = new string[] { };

        /// <summary>
        /// filter support wps formats.
        /// </summary>
        private List<string> wpsFilter = new List<string>{
            "Doc","docx","dot","dotx","wps","wpt","ppt","pptx","pot",
            "potx","pps","dps","dpt","xls","xlt","xlsx","xltx","et","ett","pdf"
        };

        /// <summary>
        /// Returned by GetWpsFilter when documents are not offered. wpsFilter above is a List
        /// rather than an array so that GetWpsFormatString can add and remove entries at run time.
        /// </summary>
        private string[] wpsNullFilter = new string[] { };

        /// <summary>
        /// UI filter support music formats.
        /// </summary>
        private string[] musicFilterUsb = new string[]{
            "aac","aif","aiff","midi","ape","flac",
            "m4a","mid","mp3","mpa","ogg","wav","wma",
            "mp4","3gp","asf"
        };

        /// <summary>
        /// Identical to musicFilterUsb except that it leaves out mp4, 3gp and asf, which also
        /// appear in videoFilter; GetMusicFilter picks between the two by its isUSB argument.
        /// </summary>
        private string[] musicFilter = new string[]{
            "aac","aif","aiff","midi","ape","flac",
            "m4a","mid","mp3","mpa","ogg","wav","wma"
        };

        private string[] pvrFilter = new string[]{
            "srf"
        };

        /// <summary>
        /// filter support UHD formats
        /// </summary>
        private string[] uhdFilter = new string[]{
            "um4","sum4"
        };

        /// <summary>
        /// GetUhdFilter chooses this list over uhdFilter when the config boolean is true; the only
        /// difference is the extra km4 entry.
        /// </summary>
        private string[] korUhdFilter = new string[]{
            "um4","km4","sum4"
        };

        private string[] scsaFilter = new string[]{
            "scsa","uvu","uva","uvp","smp","svp","dmp"
        };

        private MCMimeType()
        {
        }

        /// <summary>
        /// Created during type initialization, so GetInstance never returns null and every caller
        /// shares the same arrays and the same wpsFilter list.
        /// </summary>
        private static MCMimeType instance = new MCMimeType();

        public static MCMimeType GetInstance()
        {
            return instance;
        }

        public string[] GetMusicFilter(bool isUSB)
        {
            if (isUSB) {
                return musicFilterUsb;
            } else {
                return musicFilter;
            }
        }

        /// <summary>
        /// Returns the same array instance on every call, as the other fixed-list getters do; no
        /// copy is made here.
        /// </summary>
        public string[] GetVideoFilter()
        {
            return videoFilter;
        }

        public string[] GetPhotoFilter()
        {
            return photoFilter;
        }

        /// <summary>
        /// Returns apkFilter only when all five checks pass: AOT support, a current filter that is
        /// empty or equal to the localized all string, APK support, IsOOBECompleted and
        /// IsAuthenticated. The &amp;&amp; chain short-circuits, so the two MCUtility calls run
        /// only when the MCGlobal checks already hold. Any other current filter, such as the
        /// document filter, yields the empty array.
        /// </summary>
        public string[] GetApkFilter()
        {
                       
            MCLogger.E(" CurrentFilter : ["+ MCGlobal.GetInstance().CurrentFilter+"]");
            MCLogger.E(string.Format(" IsAotSupport = [{0}]", MCGlobal.GetInstance().IsAotSupport));
            if (MCGlobal.GetInstance().IsAotSupport == true && ( MCGlobal.GetInstance().CurrentFilter=="" || MCGlobal.GetInstance().CurrentFilter== TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION)
                && (MCGlobal.GetInstance().IsApkSupport) && (MCUtility.GetInstance().IsOOBECompleted())
                && MCUtility.GetInstance().IsAuthenticated())
            {
    
                MCLogger.E("apk is supported");
                return apkFilter;
            }
            else
            {
                MCLogger.E(" not support apk");
                return apkNullFilter;
            }
           
        }

        /// <summary>
        /// Offers document extensions only on AOT targets, and only when the current filter is
        /// empty, the all string or the document string; every other case gets the empty array.
        /// </summary>
        public string[] GetWpsFilter()
        {
            MCLogger.D("");
            if (MCGlobal.GetInstance().IsAotSupport == false)
            {
                MCLogger.E("not aot target,return null wps filter");
                return wpsNullFilter;
            }

            MCLogger.E(" CurrentFilter = [" + MCGlobal.GetInstance().CurrentFilter + "]");
            if ( ( MCGlobal.GetInstance().CurrentFilter =="") || (MCGlobal.GetInstance().CurrentFilter == TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION)
                 || (MCGlobal.GetInstance().CurrentFilter == TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT)
                )
            {
                //Document All or Document 
                MCLogger.E("to get wps format string");
                // Failures while merging the vconf value are logged and swallowed, so the result
                // is whatever wpsFilter holds at that moment.
                try
                {
                    GetWpsFormatString();

                }catch(Exception e)
                {
                    MCLogger.E("... vconf string = [" + e.Message + "]");
                }

                // ToArray copies the list, so callers get a snapshot that later vconf edits do not
                // change.
                return wpsFilter.ToArray();
            } else
            {
                return wpsNullFilter;
            }
           
        }

        /// <summary>
        /// Reads the vconf key DB_SUPPORT_DOC_TYPE as JSON with optional Add and Remove members,
        /// each a comma-separated extension string, and applies them to wpsFilter in place. Edits
        /// build on the current shared list rather than on the initial entries, and they carry over
        /// to later calls. For example, {"Add":"txt,doc","Remove":"pdf"} adds txt and doc and drops
        /// pdf. doc is added because Contains is case-sensitive and the list holds Doc.
        /// </summary>
        private void GetWpsFormatString()
        {
            MCLogger.E("...");
            string vconfStr = "";


            try
            {
                vconfStr = MCUtility.GetInstance()
                  .GetVconfString(MCCommonDefine.DB_SUPPORT_DOC_TYPE);
                MCLogger.E("... parms = [" + vconfStr + "]");

                // A missing or empty value leaves wpsFilter exactly as it was.
                if (string.IsNullOrEmpty(vconfStr)) {
                    
                    MCLogger.E("... null db/cnmedia/wps_format infor, return");
                    return ;

                }

                JsonData vconfJson = null;

                vconfJson = JsonMapper.ToObject(vconfStr);

                if(vconfJson ==null)
                {
                    MCLogger.E("...  vconf infor is null, return");
                    return;
                }


                // Add is applied before Remove, so an extension named in both ends up absent from
                // the list.
                bool addFlag = vconfJson.ContainsKey("Add");
                bool removeFlag = vconfJson.ContainsKey("Remove");

                MCLogger.E(string.Format(" ... addFlag : [{0}], removeFlag : [{1}]",
                    addFlag, removeFlag));


                if (addFlag)
                {
                    string strAdd = vconfJson["Add"].ToString();

                    MCLogger.E("... add keys : [" + strAdd + "]");

                    // Split keeps empty pieces and surrounding spaces. So "a,,b" yields an empty
                    // entry that the loop skips, while "a, b" adds " b" with its leading space.
                    string[] strArray = strAdd?.Split(",");

                    MCLogger.E(string.Format(" ... add strArray.Length : [{0}]",
                        strArray?.Length));


                    if (!string.IsNullOrEmpty(strAdd)
                        && strArray != null)
                    {
                        int arrayLength = strArray.Length;

                        string strExt = "";

                        for(int i=0; i< arrayLength;i++)
                        {
                            strExt = strArray[i];

                            MCLogger.E(string.Format(" [{0}] ext : [{1}]", i, strExt));


                            if (!string.IsNullOrEmpty(strExt))
                            {

                                // This check keeps repeated calls from adding the same extension
                                // twice.
                                if (wpsFilter.Contains(strExt) == false)
                                {
                                    MCLogger.E(" ... add ext = [" + strExt + "]");
                                    wpsFilter.Add(strExt);

                                }
                            }
                        }
                    }


                }

               
                if (removeFlag)
                {
                    string strRemove = vconfJson["Remove"].ToString();
                    MCLogger.E("remove keys : [" + strRemove + "]");

                    string[] strArray = strRemove?.Split(",");

                    MCLogger.E(string.Format(" remove strArray.Length : [{0}]",
                        strArray?.Length));

                    if (!string.IsNullOrEmpty(strRemove)
                       && strArray != null)
                    {
                        int arrayLength = strArray.Length;

                        string strExt = "";

                        for (int i = 0; i < arrayLength; i++)
                        {
                            strExt = strArray[i];

                            MCLogger.E(string.Format("[{0}] ext = [{1}]", i, strExt));


                            if (!string.IsNullOrEmpty(strExt))
                            {

                                // List.Remove drops only the first match. Since the initial list
                                // has no duplicates and the Add path never inserts one, that
                                // removes the extension entirely.
                                if (wpsFilter.Contains(strExt))
                                {
                                    MCLogger.E(" remove :[" + strExt + "]");
                                    wpsFilter.Remove(strExt);

                                }
                            }
                        }
                    }
                }
                
            } catch(Exception e)
            {
                // A JsonMapper parse error ends up here; any edits applied before the failure stay
                // in wpsFilter.
                MCLogger.E( "... message = [" + e.Message + "]");

            }

        }

        public string[] GetPvrFilter()
        {
            return pvrFilter;
        }

        /// <summary>
        /// get the UHD format string
        /// </summary>
        public string[] GetUhdFilter()
        {
            // Read on every call rather than cached; true selects korUhdFilter, and false selects
            // uhdFilter.
            bool iskorFilter = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/mycontents.uhd_filter");
            MCLogger.E("iskorFilter : "+iskorFilter.ToString());
            string[] filter;
            if (iskorFilter)
            {
                filter = korUhdFilter;
            }
            else
            {
                filter = uhdFilter;
            }
            return filter;
        }

        public string[] GetSCSAFilter()
        {
            return scsaFilter;
        }

    }
}
