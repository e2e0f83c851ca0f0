/*
 * Looks up the system default proxy for a fixed probe URL and sets a WinINet proxy through
 * InternetSetOption. RefreshIESettings copies the proxy string and a bypass value into unmanaged
 * ANSI strings and marshals them in an INTERNET_PROXY_INFO layout. It then passes that structure
 * with a null internet handle, which WinINet applies to the whole process.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;


namespace com.Quabenor.Desktop.Utilities.WebClient
{
    public class LSProxyServer
    {
        /// <summary>
        /// Field order and sequential layout must match the native structure: the access type, then
        /// two string pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Struct_INTERNET_PROXY_INFO
        {
            public int dwAccessType;
            public IntPtr proxy;
            public IntPtr proxyBypass;
        }

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        public static String GetDefaultProxy()
        {
            const String url = "http://www.vendor.example/";
            Uri proxy = WebRequest.DefaultWebProxy.GetProxy(new Uri(url));
            // GetProxy returns the destination itself when no proxy applies, so a case-insensitive
            // match with the probe URL yields an empty string.
            if (proxy.ToString().ToUpper().Equals(url.ToUpper()))
            {
                return String.Empty;
            }
            return proxy.ToString();
        }

        #region Using Pinvoke

        // using Pinvoke 

        public static void RefreshIESettings(String strProxy)
        {
            const int INTERNET_OPTION_PROXY = 38;
            const int INTERNET_OPEN_TYPE_PROXY = 3;

            Struct_INTERNET_PROXY_INFO struct_IPI;
            // Filling in structure 
            struct_IPI.dwAccessType = INTERNET_OPEN_TYPE_PROXY;
            struct_IPI.proxy = Marshal.StringToHGlobalAnsi(strProxy);
            struct_IPI.proxyBypass = Marshal.StringToHGlobalAnsi("local");
            // Allocating memory 
            IntPtr intptrStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(struct_IPI));
            // Converting structure to IntPtr 
            Marshal.StructureToPtr(struct_IPI, intptrStruct, true);

            bool iReturn = InternetSetOption(IntPtr.Zero, INTERNET_OPTION_PROXY, intptrStruct, Marshal.SizeOf(struct_IPI));
        }
       
        #endregion
    }
}
