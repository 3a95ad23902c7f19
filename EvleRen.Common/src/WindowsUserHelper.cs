using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace EvleRen.Common
{
    public class WindowsUserHelper
    {
        //释放内存的非托管DLL函数 
        //这是API中的一个函数，用于根据API函数调用获取缓冲区信息，并释放缓冲区。 
        [DllImport("Netapi32.dll ")]
        extern static int NetApiBufferFree(IntPtr Buffer);

        //读取本机用户信息的非托管DLL函数-NetUserEnum 
        //这个函数的描述具体可以从MSDN上查到。 
        [DllImport("Netapi32.dll ")]
        extern static int NetUserEnum([MarshalAs(UnmanagedType.LPWStr)] string servername,
        int level, int filter, out IntPtr bufptr, int prefmaxlen, out int entriesread,
        out int totalentries, out int resume_handle);

        //注意:因为这里的返回结果(struct)是一个非托管的结果，因此为了让 
        //.net能够正确的对其解析，应该使用sequential 的结构类型。 
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USER_INFO_0
        {
            public string Username;
        }

        /// <summary>
        /// Returns the first local account whose name starts with "IUS", or an empty string if none
        /// is found.
        /// </summary>
        public static string IUSER_name()
        {
            //传入为空则返回本机的机器结果 
            int entriesread;
            int totalentries;
            int resume_handle;

            IntPtr bufptr;

            string retstr = "";
            // Level 0 returns names only; filter 2 limits the list to normal accounts, and -1 asks
            // for all entries in one buffer.
            NetUserEnum(null, 0, 2, out  bufptr, -1, out  entriesread, out totalentries, out  resume_handle);

            if (entriesread > 0)
            {
                USER_INFO_0[] Users = new USER_INFO_0[entriesread];

                IntPtr iter = bufptr;

                for (int i = 0; i < entriesread; i++)
                {
                    Users[i] = (USER_INFO_0)Marshal.PtrToStructure(iter, typeof(USER_INFO_0));

                    // Each USER_INFO_0 holds one string pointer, so the loop steps by the struct
                    // size through the array.
                    iter = IntPtr.Add(iter, Marshal.SizeOf(typeof(USER_INFO_0)));

                    if (Users[i].Username.Trim().StartsWith("IUS"))
                    {
                        retstr = Users[i].Username.Trim();
                        break;
                    }
                }

                // The buffer is allocated by NetUserEnum and must be freed here even when the loop
                // stops early.
                NetApiBufferFree(bufptr);
            }
            return retstr;
        }
    }
}
