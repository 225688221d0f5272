namespace CSAccount.MainBenefit
{
    /// <summary>
    /// One benefit of an account, as the main benefit page lists it: its header and its
    /// description.
    /// </summary>
    public class BenefitMsg
    {
        public BenefitMsg(string header, string description)
        {
            Header = header;
            Description = description;
        }

        public string Header { get; }

        public string Description { get; }
    }
}
