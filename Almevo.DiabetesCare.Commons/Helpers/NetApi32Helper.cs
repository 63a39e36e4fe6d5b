/*
 * Lists the names of the local computer's shared resources through the Windows NetShareEnum API at
 * information level 0, copying each name into a managed string before freeing the buffer the API
 * allocated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    public class NetApi32Helper
    {
        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
        extern static int NetShareEnum(StringBuilder ServerName, int level, ref IntPtr bufPtr, uint prefmaxlen, ref int entriesread, ref int totalentries, ref int resume_handle);

        [DllImport("Netapi32.dll", SetLastError = true)]
        extern static int NetApiBufferFree(IntPtr Buffer);
        /// <summary>
        /// Lets NetShareEnum allocate a buffer as large as needed, so a single call returns every
        /// entry and resume_handle is never reused.
        /// </summary>
        const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;

        const int NERR_Success = 0;

        /// <summary>
        /// Matches the native level-0 record: a single pointer to a Unicode share name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_0
        {
            public string shi0_netname;
        }

        public static List<string> ListNetworkShares()
        {
            List<string> _ShareList = new List<string>();

            int entriesread = 0;
            int totalentries = 0;
            int resume_handle = 0;
            int nStructSize = Marshal.SizeOf(typeof(SHARE_INFO_0));
            IntPtr bufPtr = IntPtr.Zero;

            // A null server name queries the local computer.
            int ret = NetShareEnum(null, 0, ref bufPtr, MAX_PREFERRED_LENGTH, ref entriesread, ref totalentries, ref resume_handle);

            if (ret == NERR_Success)
            {
                IntPtr currentPtr = bufPtr;
                for (int i = 0; i < entriesread; i++)
                {
                    SHARE_INFO_0 shi1 = (SHARE_INFO_0)Marshal.PtrToStructure(currentPtr, typeof(SHARE_INFO_0));
                    _ShareList.Add(shi1.shi0_netname);
                    // Steps to the next record; 64-bit arithmetic keeps this correct for both 32-
                    // and 64-bit pointers.
                    currentPtr = new IntPtr(currentPtr.ToInt64() + nStructSize);
                }

                // PtrToStructure has already copied each name into a managed string, so freeing
                // the native buffer here leaves the list intact.
                NetApiBufferFree(bufPtr);
                return _ShareList;
            }
            else
            {
                // Any non-zero status returns null rather than an empty list, so callers must
                // check for null.
                return null;
            }
        }
    }
}
