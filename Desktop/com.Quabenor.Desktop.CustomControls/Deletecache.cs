/*
 * Deletes entries from the WinINet URL cache whose source URL ends with a fixed suffix, through
 * P/Invoke declarations of the wininet cache-enumeration functions. ClearCache first queries the
 * first cache group and may return early on its result. It then walks the URL entries with one
 * unmanaged buffer. It sizes that buffer from a probing call, grows it when an entry needs more
 * room, and frees it after the loop. Each entry is copied into the managed
 * INTERNET_CACHE_ENTRY_INFO layout before its URL is tested.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Quabenor.Desktop.CustomControls
{
    class DeleteCache
    {

        /// <summary>
        /// Returns a handle for enumerating cache groups and writes the first group's ID through
        /// the ref argument.
        /// </summary>
        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheGroup(
            int dwFlags,
            int dwFilter,
            IntPtr lpSearchCondition,
            int dwSearchCondition,
            ref Int64 lpGroupId,
            IntPtr lpReserved);

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheGroup(
            IntPtr hFind,
            ref Int64 lpGroupId,
            IntPtr lpReserved);

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = System.Runtime.InteropServices.CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheGroup(
            Int64 GroupId,
            int dwFlags,
            IntPtr lpReserved);

        /// <summary>
        /// Called with a null pattern, this enumerates all entries. With a zero-size buffer it
        /// reports the size it needs through the ref size argument.
        /// </summary>
        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = System.Runtime.InteropServices.CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheEntry(
            [MarshalAs(UnmanagedType.LPTStr)] string lpszUrlSearchPattern,
            IntPtr lpFirstCacheEntryInfo,
            ref int lpdwFirstCacheEntryInfoBufferSize);

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = System.Runtime.InteropServices.CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheEntry(
            IntPtr hFind,
            IntPtr lpNextCacheEntryInfo,
            ref int lpdwNextCacheEntryInfoBufferSize);

        /// <summary>
        /// EntryPoint names the ANSI export and CharSet.Ansi matches it, so the URL is marshalled
        /// as single-byte text.
        /// </summary>
        [DllImport(@"wininet",
            EntryPoint = "DeleteUrlCacheEntryA",
            SetLastError = true,
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheEntry(
            string lpszUrlName);

        /// <summary>
        /// Field order and types mirror the native entry layout, which PtrToStructure relies on to
        /// read the buffer correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public struct INTERNET_CACHE_ENTRY_INFO
        {
            public int dwStructSize;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpszSourceUrlName;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpszLocalFileName;
            public int CacheEntryType;
            public int dwUseCount;
            public int dwHitRate;
            /// <summary>
            /// The entry's size in bytes is split into low and high 32-bit halves.
            /// </summary>
            public int dwSizeLow;
            public int dwSizeHigh;
            public FILETIME LastModifiedTime;
            public FILETIME ExpireTime;
            public FILETIME LastAccessTime;
            public FILETIME LastSyncTime;
            public IntPtr lpHeaderInfo;
            public int dwHeaderInfoSize;
            public IntPtr lpszFileExtension;
            public int dwExemptDelta;
        }

        public static void ClearCache(string cookieName)
        {
            Int64 GroupId = 0;
            int CacheEntryInfoBufferSize = 0;
            int FirstCacheEntryInfoBufferSize = 0;
            IntPtr CacheEntryInfoBuffer = IntPtr.Zero;
            INTERNET_CACHE_ENTRY_INFO InternetCacheEntry;
            IntPtr hCacheDir = IntPtr.Zero;
            bool retval = false;

            hCacheDir = FindFirstUrlCacheGroup(
                0,
                0,
                IntPtr.Zero,
                0,
                ref GroupId,
                IntPtr.Zero);
            // The group handle serves only this early exit: a non-zero handle together with last
            // error 259 ends the method before any entry is touched.
            if (hCacheDir != IntPtr.Zero)
                if (259 == Marshal.GetLastWin32Error()) return;

            //Start to delete URLs
            FirstCacheEntryInfoBufferSize = 0;
            // This probing call passes no buffer, so the size needed for the first entry comes
            // back in FirstCacheEntryInfoBufferSize.
            hCacheDir = FindFirstUrlCacheEntry(
                null,
                IntPtr.Zero,
                ref FirstCacheEntryInfoBufferSize);
            // A zero handle with last error 259 returns before anything is allocated.
            if (hCacheDir == IntPtr.Zero)
                if (259 == Marshal.GetLastWin32Error()) return;

            CacheEntryInfoBufferSize = FirstCacheEntryInfoBufferSize;
            // This method owns the buffer and releases it after the loop with FreeHGlobal.
            CacheEntryInfoBuffer = Marshal.AllocHGlobal(CacheEntryInfoBufferSize);
            // The second call fills the buffer with the first entry and yields the handle that
            // later FindNextUrlCacheEntry calls use.
            hCacheDir = FindFirstUrlCacheEntry(
              null,
              CacheEntryInfoBuffer,
              ref FirstCacheEntryInfoBufferSize);
            while (true)
            {
                // The native structure is copied out of the buffer on every pass, and its strings
                // are read through pointers stored inside the buffer.
                InternetCacheEntry = (INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure(
                    CacheEntryInfoBuffer,
                    typeof(INTERNET_CACHE_ENTRY_INFO));
                // FindNextUrlCacheEntry overwrites the size argument with the size it needs, so
                // the argument is reset to the current allocation before each call.
                FirstCacheEntryInfoBufferSize = CacheEntryInfoBufferSize;
                retval = false;
                if (InternetCacheEntry.lpszSourceUrlName.EndsWith(@"@pen-vendor.example/"))
                {
                    // When this deletion succeeds, retval is true and no FindNextUrlCacheEntry
                    // call is made in this pass.
                    retval = DeleteUrlCacheEntry(InternetCacheEntry.lpszSourceUrlName);
                }
                if (retval == false)
                {
                    retval = FindNextUrlCacheEntry(
                        hCacheDir,
                        CacheEntryInfoBuffer,
                        ref FirstCacheEntryInfoBufferSize);
                }
                // A failed call leaving last error 259 is the only way out of the loop.
                if (retval == false && 259 == Marshal.GetLastWin32Error())
                {
                    break;
                }
                if (retval == false)
                {
                    // If the reported size exceeds the allocation, the buffer is grown to that
                    // size and the same entry is requested again.
                    if (FirstCacheEntryInfoBufferSize > CacheEntryInfoBufferSize)
                    {
                        CacheEntryInfoBufferSize = FirstCacheEntryInfoBufferSize;
                        CacheEntryInfoBuffer = Marshal.ReAllocHGlobal(CacheEntryInfoBuffer, (IntPtr)CacheEntryInfoBufferSize);
                        retval = FindNextUrlCacheEntry(
                            hCacheDir,
                            CacheEntryInfoBuffer,
                            ref FirstCacheEntryInfoBufferSize);
                    }
                }
            }

            // This is reached only after the loop's break.
            Marshal.FreeHGlobal(CacheEntryInfoBuffer);
        }
    }
}
