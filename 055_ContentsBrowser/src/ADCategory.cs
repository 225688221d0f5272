/*
 * Advertisement category using the fixed ad group ID; its PM_ID joins the category prefix and that
 * ID.
 */
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    class ADCategory : CategoryBase
    {
        public ADCategory(string groupTag) : base(CommonDefines.GROUP_ID_AD, GROUP_TYPE.ADVERTISEMENT, groupTag)
        {
            PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
        }
    }
}
