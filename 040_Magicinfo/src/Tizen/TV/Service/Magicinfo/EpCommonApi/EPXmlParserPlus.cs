/*
 * Declares an XML element handle type and a DOM parser whose methods each log a not-supported
 * message under the shared tag and return fixed values without reading any XML. ReadXmlFromFile
 * reports true for any path. GetElementList reports zero elements. GetElement and GetRootElement
 * return fresh elements. GetElementValue returns the text "Not Available".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.TV.Service.Magicinfo.EpCommonApi
{
    public class EPXmlElement
    {
        /// <summary>
        /// Nothing in these classes assigns this field, so every element handed out by EPDomParser
        /// carries IntPtr.Zero.
        /// </summary>
        public IntPtr EPXmlElement_Unmanaged_Ptr = IntPtr.Zero;
        public EPXmlElement()
        {
           
        }
        ~EPXmlElement()
        {

        }
    }

    public class EPDomParser
    {
        public IntPtr EPDomParser_Unmanaged_Ptr = IntPtr.Zero;
        public EPDomParser()
        {
             Log.Info(EPCommonDef.LogTag, "Not Supported API");
        }
        ~EPDomParser()
        {
             Log.Info(EPCommonDef.LogTag, "Not Supported API");
        }

        public bool ReadXmlFromFile(string path)
        {
             Log.Info(EPCommonDef.LogTag, "Not Supported API");
            bool ret = true;
            return ret;
        }

        /// <summary>
        /// The ref list is not touched, so any entries the caller already had remain and the
        /// returned count is always 0.
        /// </summary>
        public int GetElementList(string strName, ref List<EPXmlElement> elementList)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            int nRetSize = 0;
            return nRetSize;
        }

        public EPXmlElement GetElement(EPXmlElement element, string name)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            EPXmlElement retElement = new EPXmlElement();

            return retElement;
        }

        public string GetElementValue(EPXmlElement element)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            int nLength = 256;
            // The 256 only presizes the builder's capacity; the returned text is just its initial
            // value.
            global::System.Text.StringBuilder str = new global::System.Text.StringBuilder("Not Available", nLength);
            return str.ToString();
        }

        public EPXmlElement GetRootElement()
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            EPXmlElement retElement = new EPXmlElement();

            return retElement;
        }
    }
}
