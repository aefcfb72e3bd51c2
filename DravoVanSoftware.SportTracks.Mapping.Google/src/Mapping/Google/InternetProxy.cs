using System;
using System.Runtime.InteropServices;


namespace DravoVanSoftware.SportTracks.Mapping.Google {
    /// <summary>
    /// Static utility class to set WinInet settings for the Internet Explorer control
    /// It is not possible to create one proxy setting per instance of the Internet Explorer control, therefor we use WinInet method for now  
    /// More details see http://msdn2.microsoft.com/en-us/library/bb250053.aspx#Using_Proxies
    /// </summary>
    class  InternetProxy {
        #region INTERNET_OPTION_*
        /// <summary>
        /// WinInet option ids passed to InternetSetOption; these values are what the native call
        /// expects, not managed enums.
        /// </summary>
        private const Int32 INTERNET_OPTION_PROXY = 38;
        #endregion

        #region INTERNET_OPEN_TYPE_*
        private const Int32 INTERNET_OPEN_TYPE_PROXY = 3;
        private const Int32 INTERNET_OPEN_TYPE_DIRECT = 1;
        #endregion

        // The internet options IDs returned by InternetQueryOption and set by InternetSetOption are not documented in MSDN Documentation.
        // To workaround this problem we would have been required to use a header file to get the IDs
        // This line of code imports the function InternetSetOption() from wininet.dll non managed library
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, Int32 dwOption, IntPtr lpBuffer, Int32 lpdwBufferLength);

        /// <summary>
        /// Sequential layout is required so the marshalled block matches the native proxy info
        /// struct field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct INTERNET_PROXY_INFO {
            public Int32 dwAccessType;
            public IntPtr proxy;
            public IntPtr proxyBypass;
        }

        private const int INTERNET_OPTION_PROXY_USERNAME = 43;
        private const int INTERNET_OPTION_PROXY_PASSWORD = 44;


        /// <summary>
        /// Applies to the whole process through WinInet, because a handle of IntPtr.Zero sets the
        /// global option rather than one browser instance.
        /// </summary>
        public static void SetProxyInfo(string proxyAddress) {
            /*h2INTERNET_OPEN_TYPE_DIRECT
            Resolves all host names locally.
            TemporaryIE.INTERNET_OPEN_TYPE_PRECONFIG

            Retrieves the proxy or direct configuration from the registry.
            TemporaryIE.INTERNET_OPEN_TYPE_PROXY

            Passes requests to the proxy unless a proxy bypass list is supplied and the name to be resolved bypasses the proxy. In this case, the function returns a valid handle and INTERNET_OPEN_TYPE_DIRECT is assumed.
            
            More details see http://msdn2.microsoft.com/en-us/library/bb268018.aspx*/
            INTERNET_PROXY_INFO proxyInfo;
            proxyInfo.dwAccessType = INTERNET_OPEN_TYPE_PROXY; // to set proxy info
            // ANSI strings are allocated in unmanaged memory because the native struct holds raw
            // char pointers.
            proxyInfo.proxy = Marshal.StringToHGlobalAnsi(proxyAddress); // proxy address
            proxyInfo.proxyBypass = Marshal.StringToHGlobalAnsi("local"); // to bypass proxy for local hosts

            // The struct is copied to unmanaged memory since InternetSetOption takes a pointer
            // plus its byte size.
            IntPtr intptrStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(proxyInfo));
            Marshal.StructureToPtr(proxyInfo, intptrStruct, true);
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_PROXY, intptrStruct,  Marshal.SizeOf(proxyInfo));
        }

        /// <summary>
        /// Lengths are character count plus one for the ANSI terminator; a null user or password
        /// throws on Length.
        /// </summary>
        public static void SetProxyUserPass(string user, string password) {
 
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_PROXY_USERNAME, Marshal.StringToHGlobalAnsi(user), user.Length + 1);


            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_PROXY_PASSWORD, Marshal.StringToHGlobalAnsi(password), password.Length + 1);
        }

    }
}
