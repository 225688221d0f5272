/*
 * Bundles a page layout type, four untyped parameters and an exit callback for a page; ToString
 * shows only the four parameters.
 */
namespace CSAccount.Common_Util
{
    public class PageParams
    {
        public PageTemplateType PageLayoutType { get; set; }

        public object Param1 { get; set; }

        public object Param2 { get; set; }

        public object Param3 { get; set; }

        public object Param4 { get; set; }

        public PageManager.PageExitCB ParamCB { get; set; }

        public override string ToString()
        {
            // Each value follows a literal $, and null parameters print as empty.
            return string.Format("Param1 : ${0};  Param2 : ${1};  Param3 : ${2};  Param4 : ${3}", Param1, Param2, Param3, Param4);
        }
    }
}
