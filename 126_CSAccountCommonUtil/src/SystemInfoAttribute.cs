/*
 * An attribute holding one SystemSettingsKey, given to the constructor and later read or replaced
 * through SystemInfoKey, which wraps m_remark.
 */
using System;
using Tizen.TV.System.Information;

namespace CSAccount.Common_Util
{
    public class SystemInfoAttribute : Attribute
    {
        private SystemSettingsKey m_remark;

        public SystemInfoAttribute(SystemSettingsKey remark)
        {
            m_remark = remark;
        }

        public SystemSettingsKey SystemInfoKey
        {
            get { return m_remark; }
            set { m_remark = value; }
        }
    }
}
