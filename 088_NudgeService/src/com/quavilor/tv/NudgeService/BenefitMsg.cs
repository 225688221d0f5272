namespace com.quavilor.tv.NudgeService
{
    /// <summary>
    /// One benefit of signing in, as the start page lists it: its header and its description.
    /// </summary>
    public class BenefitMsg
    {
        public string header;
        public string description;

        public BenefitMsg(string header, string description)
        {
            this.header = header;
            this.description = description;
        }
    }
}
