/*
 * Holds five IntPtr fields with no behavior; callers set and read them directly.
 */
using System;

namespace EvleRen.Common
{
    public struct ThreadHolderStruct
    {
        public IntPtr hwinstaSave;
        public IntPtr dwThreadId;
        public IntPtr hdeskSave;
        public IntPtr hwinstaUser;
        public IntPtr hdeskUser;
    }
}
