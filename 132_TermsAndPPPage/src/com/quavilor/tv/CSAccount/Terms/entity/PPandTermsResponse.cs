/*
 * Defines the XML shapes of server responses about privacy policies and terms, bound with
 * System.Xml.Serialization attributes. GetPPResponse and GetTermsData both map a root rsp element
 * with a stat attribute, but their bodies differ: one holds a url and a pps block with one pp
 * entry, the other a terms list. PPsListInfo and Terms map list roots, and their GetTitle and
 * GetBody helpers flatten the entries into arrays. The string and list defaults keep those
 * properties non-null when an element is absent from the XML.
 */
using CSAccount.Common_Util;
using System.Collections.Generic;
using System.Xml.Serialization;
using static CSAccount.Common_Util.SSOServerResponse;

namespace com.quavilor.tv.CSAccount.Terms.entity
{

    // Terms Response
    public class PPandTermsResponse
    {

        #region GetTermInfo Response
        [XmlRoot("rsp")]
        public class GetPPResponse : ResponseBase<GetPPResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;
            [XmlElement("contents_type")]
            public string ContentType { get; set; } = string.Empty;

            [XmlElement("url")]
            public string Url {  get; set; } = string.Empty;
            [XmlElement("pps")]
            public PPsData Data { get; set; }


            public override string ToString()
            {
                // PPsData does not override ToString, so only its type name appears here.
                return $"State : {Stat}, contents_type : {ContentType}, Url : {Url}, PPsData {Data} ";
            }
        }

        public class PPsData
        {
            /// <summary>
            /// Count comes from the attribute and is never checked against the entries.
            /// </summary>
            [XmlAttribute("count")]
            public int Count { get; set; }

            /// <summary>
            /// Bound as a single item, so this shape holds one pp element rather than a list.
            /// </summary>
            [XmlElement("pp")]
            public PPItem Item { get; set; }  

        }

        public class PPItem
        {
            [XmlElement("title")]
            public string Title { get; set; } = string.Empty;

            [XmlElement("url")]
            public string Url { get; set; } = string.Empty;

            /// <summary>
            /// With no XmlElement attribute, the serializer maps this property to an element named
            /// exactly Body, and the match is case-sensitive.
            /// </summary>
            public string Body { get; set; } = string.Empty;

            public override string ToString()
            {
                return "Title : " + Title + ", Url : " + Url + ", Body : " + Body;
            }

        }

        [XmlRoot("pps")]
        public class PPsListInfo : ResponseBase<PPsListInfo>
        {

            [XmlAttribute("count")]
            public int Count { get; set; }

            [XmlElement("pp")]
            public List<PPDataInfo> PPInfo { get; set; } = new List<PPDataInfo>();

            /// <summary>
            /// Returns the titles in document order, and an empty list gives an empty array;
            /// GetBody follows the same pattern for bodies.
            /// </summary>
            public string[] GetTitle()
            {
                List<string> result = new List<string>();
                foreach (var terms in PPInfo)
                {
                    result.Add(terms.Title);
                }
                return result.ToArray();
            }

            public string[] GetBody()
            {
                List<string> result = new List<string>();
                foreach (var terms in PPInfo)
                {
                    result.Add(terms.Body);
                }
                return result.ToArray();
            }
        }
        public class PPDataInfo
        {
            [XmlElement("title")]
            public string Title { get; set; } = string.Empty;
            /// <summary>
            /// Unlike PPItem and Term, Body is bound here to a lowercase body element.
            /// </summary>
            [XmlElement("body")]
            public string Body { get; set; } = string.Empty;
            [XmlElement("url")]
            public string Url { get; set; } = string.Empty;

            public override string ToString()
            {
                return "Title : " + Title + ", Body : " + Body + ", Url : " + Url + " ";
            }
        }

        [XmlRoot("term")]
        public class Term
        {
            [XmlElement("title")]
            public string Title { get; set; } = string.Empty;
            [XmlElement("url")]
            public string Url { get; set; } = string.Empty;
            /// <summary>
            /// Like PPItem.Body, this has no attribute, so the element name is Body.
            /// </summary>
            public string Body { get; set; } = string.Empty;
            public override string ToString()
            {
                return "Title : " + Title + ", Url : " + Url + ", Body " + Body;
            }
        }
        [XmlRoot("terms")]
        public class Terms
        {
            /// <summary>
            /// Count is the attribute value, separate from the number of term elements actually
            /// read.
            /// </summary>
            [XmlAttribute("count")]
            public int Count { get; set; }

            [XmlElement("term")]
            public List<Term> Term { get; set; } = new List<Term>();

            public string[] GetTitle()
            {
                List<string> result = new List<string>();
                foreach (var terms in Term)
                {
                    result.Add(terms.Title);
                }
                return result.ToArray();
            }

            public string[] GetBody()
            {
                List<string> result = new List<string>();
                foreach (var terms in Term)
                {
                    result.Add(terms.Body);
                }
                return result.ToArray();
            }

            public override string ToString()
            {
                // Writes the count and each entry to the log as a side effect and returns an empty
                // string, so GetTermsData.ToString shows nothing after Terms while the entries
                // still reach the log.
                SSOLogger.Info($"Count : {Count}");

                // The default list means this check only fails if Term was set to null explicitly.
                if (Term != null)
                {
                    foreach (var item in Term)
                    {
                        SSOLogger.Info($"{item}");
                    }
                }
                return "";
            }
        }

        [XmlRoot("rsp")]
        public class GetTermsData : ResponseBase<GetTermsData>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;
            /// <summary>
            /// contents_type is bound as int here but as string in GetPPResponse, so a non-numeric
            /// value fails to deserialize only with this type.
            /// </summary>
            [XmlElement("contents_type")]
            public int ContentsType { get; set; }
            [XmlElement("terms")]
            public Terms Terms { get; set; }

            public override string ToString()
            {
                return $"Contents_Type : {ContentsType}, Terms : {Terms}";
            }
        }

        #endregion GetTermInfo Response
    }
}
