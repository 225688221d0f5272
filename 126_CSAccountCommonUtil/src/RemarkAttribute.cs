/*
 * Attaches a text remark to enum members and reads it back by reflection.
 */
using System;
using System.Linq;

namespace CSAccount.Common_Util
{
    public class RemarkAttribute : Attribute
    {
        private string m_remark;

        public RemarkAttribute(string remark)
        {
            m_remark = remark;
        }

        public string Remark
        {
            get { return m_remark; }
            set { m_remark = value; }
        }

        /// <summary>
        /// Finds the enum member's field by name. A value with no named member, whose ToString
        /// gives digits, has no field and returns empty, as does a member without the attribute; if
        /// several remarks are found, the last one wins.
        /// </summary>
        public static string GetRemark(Enum val)
        {
            System.Reflection.FieldInfo fi = val.GetType().GetField(val.ToString());
            if (fi == null)
            {
                return string.Empty;
            }
            object[] customAttributes = fi.GetCustomAttributes(typeof(RemarkAttribute), false);
            string typeName = string.Empty;
            foreach (var customAttribute in customAttributes.Cast<RemarkAttribute>())
            {
                typeName = customAttribute.Remark;
            }

            return typeName;
        }

    }
}
