using System;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// <c>value.GetRemark()</c>: the Remark attribute text of an enum value (RemarkAttribute.GetRemark).
    /// </summary>
    public static class RemarkExtension
    {
        public static string GetRemark(this Enum val)
        {
            return RemarkAttribute.GetRemark(val);
        }
    }
}
