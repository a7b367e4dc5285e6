/*
 * Converts an integer into an EPermissionGroup, returning the matching defined member.
 */
using System;

namespace RALVAZA.Base.Constant
{
    public class EnumParse
    {
        public static EPermissionGroup EPermissionGroupParse(int eType)
        {
            foreach (EPermissionGroup item in Enum.GetValues(typeof(EPermissionGroup)))
            {
                if (eType == (int)item)
                {
                    return item;
                }
            }

            // With no defined match, Enum.Parse of the number's text still yields a value, e.g. 99
            // becomes (EPermissionGroup)99.
            return (EPermissionGroup)Enum.Parse(typeof(EPermissionGroup),  eType.ToString());
        }
    }
}
