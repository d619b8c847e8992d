/*
 * Builds WMI Win32_Trustee and Win32_Ace instances for share access control lists; Win32_Ace
 * stores a trustee, such as the one Win32_Trustee returns, in the ACE's Trustee property.
 */
using System.Management;

namespace Minerex.West.DraftingAssistant.Utilities
{
    // WMI security objects for the share ACLs (Windows only).
    internal static class Win32_Object
    {
        internal static ManagementObject Win32_Trustee(string user, string domain)
        {
            ManagementObject trustee = new ManagementClass("Win32_Trustee").CreateInstance();
            trustee["Name"] = user;
            trustee["Domain"] = domain;
            return trustee;
        }

        /// <summary>
        /// Mask, type and flags are stored as given and unchecked, so their values come entirely
        /// from the caller.
        /// </summary>
        internal static ManagementObject Win32_Ace(ManagementObject trustee, object accessMask, object aceType, object aceFlags)
        {
            ManagementObject ace = new ManagementClass("Win32_Ace").CreateInstance();
            ace["AccessMask"] = accessMask;
            ace["AceType"] = aceType;
            ace["AceFlags"] = aceFlags;
            ace["Trustee"] = trustee;
            return ace;
        }
    }
}
