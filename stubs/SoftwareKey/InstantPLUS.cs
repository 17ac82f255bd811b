// Stand-in for the SoftwareKey InstantPLUS managed API (Ip2LibManaged, Ip2Lib32Managed): it always
// refuses, as the real API does when no licence is there and the server refuses it. The API never
// opens (no return key is made), no trial is granted, nothing is activated, read or written, and no
// network is called.
using System;
using System.Text;

namespace com.softwarekey.ClientLib.InstantPLUS
{
    public static class Ip2LibManaged
    {
        /// <summary>The API's failure result, as the callers test it.</summary>
        private const int Failed = -1;

        /// <summary>Refuses: it returns 0, never the caller's return key.</summary>
        public static int CallInstantPLUSEx(int hwnd, int flags, string key, string xmlPath, string arg1, string arg2, string arg3, int arg4, int arg5, int arg6)
        {
            return 0;
        }

        /// <summary>Nothing was activated.</summary>
        public static int WR_IsJustActivated(int flags)
        {
            return 0;
        }

        public static int WR_Activate(int hwnd, int flags, int arg1, int arg2)
        {
            return Failed;
        }

        public static int WR_Close(int flags)
        {
            return 0;
        }

        /// <summary>No trial is granted.</summary>
        public static int WR_IsTrial(int flags)
        {
            return 0;
        }

        public static int WR_LFGetString(int flags, int field, out string value)
        {
            value = string.Empty;
            return Failed;
        }

        public static int WR_LFSetString(int flags, int field, string value)
        {
            return Failed;
        }

        /// <summary>Leaves the value as it was given.</summary>
        public static int WR_LFGetNum(int flags, int field, ref int value)
        {
            return Failed;
        }

        public static int WR_GetProductID(int flags, ref int productID)
        {
            return Failed;
        }

        public static int WR_GetPassword(StringBuilder password)
        {
            return Failed;
        }

        public static int WR_GetLicenseID(ref int licenseID)
        {
            return Failed;
        }
    }

    public static class Ip2Lib32Managed
    {
        /// <summary>Nothing is deactivated: there is no activation.</summary>
        public static int WR_DeactivateInstallation(int flags, IntPtr hwnd)
        {
            return -1;
        }
    }
}
