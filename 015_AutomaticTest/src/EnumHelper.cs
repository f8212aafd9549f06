/*
 * Returns the text of the first DescriptionAttribute on an enum member, and falls back to the
 * value's ToString text when there is no attribute or no matching member.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace AutomaticTest
{
    public static class EnumHelper
    {
        public static string GetDescription(Enum en)
        {
            Type type = en.GetType();
            MemberInfo[] memInfo = type.GetMember(en.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            // This fallback is reached for members without the attribute and for values with no
            // named member, where GetMember returns an empty array.
            return en.ToString();
        }
    }
}
