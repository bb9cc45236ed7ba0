/*
 * An attribute carries display text for enum members. The ToDescription extension reads that text
 * back and falls back to the member's own name.
 */
using System;

namespace TracingDB
{
    public class Description : Attribute
    {
        public string Text;
        public Description(string t) { Text = t; }
    }

    public static class GetDescription
    {
        public static string ToDescription(this Enum enm)
        {
            Type enmType = enm.GetType();
            // A combined flags value or an undefined number turns into text such as "A, B" or "7",
            // which matches no member, so the plain ToString result is returned.
            System.Reflection.MemberInfo[] memInfo = enmType.GetMember(enm.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(Description), false);
                if (attrs != null && attrs.Length > 0)
                    return ((Description)attrs[0]).Text;
            }

            return enm.ToString();
        }
    }
}
