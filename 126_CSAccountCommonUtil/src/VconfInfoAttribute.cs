/*
 * An attribute holding one string key, given to the constructor and later read or replaced through
 * VconfInfoKey.
 */
using System;

namespace CSAccount.Common_Util
{
    public class VconfInfoAttribute : Attribute
    {
        private string m_remark;

        public VconfInfoAttribute(string remark)
        {
            m_remark = remark;
        }

        public string VconfInfoKey
        {
            get { return m_remark; }
            set { m_remark = value; }
        }
    }
}
