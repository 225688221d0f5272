/*
 * Holds two string settings, Custom_yn and Custom_url, both initialised empty rather than null.
 */
namespace TermsAndPPPage.entity
{
    public class CountryDefault
    {
        public string Custom_yn { get; set; }
        public string Custom_url { get; set; }

        public CountryDefault()
        {
            Custom_url = "";
            Custom_yn = "";
        }
    }
}
