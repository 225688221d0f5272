/*
 * Holds one term entry with its order, texts, link and agreement flags. The constructor sets every
 * string to empty, order to zero and every flag to false except isOptional, which starts true.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public class BixbyTerm
    {
        public int order;
        public string viewDetailURL;
        public string title;
        public string type;
        public string clientPresentType;
        public string version;
        public string code;
        public string description;
        public string scope;
        public string textSID;
        public string detailContents;

        public bool isAgreed;
        /// <summary>
        /// The constructor does not assign this field, so it starts at the bool default of false.
        /// </summary>
        public bool isAgreedOriginal;
        public bool isRevised;
        public bool isNotificationNeeded;
        /// <summary>
        /// The constructor assigns true again, so both paths give the same starting value.
        /// </summary>
        public bool isOptional = true;


        public BixbyTerm()
        {
            this.order = 0;
            this.viewDetailURL = string.Empty;
            this.title = string.Empty;
            this.type = string.Empty;
            this.clientPresentType = string.Empty;
            this.version = string.Empty;
            this.code = string.Empty;
            this.description = string.Empty;
            this.scope = string.Empty;
            this.textSID = string.Empty;
            this.detailContents = string.Empty;
            this.isOptional = true;
            this.isAgreed = false;
            this.isRevised = false;
            this.isNotificationNeeded = false;
        }
    }
}
