/*
 * Declares P/Invoke bindings for four functions exported by a native library loaded from a fixed
 * absolute path. All four use the cdecl convention and return an int. Strings are passed as ANSI
 * character pointers through StringBuilder, and the native side writes into that buffer. So the
 * caller must give each output builder enough capacity before the call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace QuavoTec.SelfHost.SmartCards
{
    public static class StarDLLWrapper
    {
        [DllImport(@"C:\Star_DLL\PMSP_Client.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StarDLL_GetDLLVersion")]
        public static extern int StarDLL_GetDLLVersion([MarshalAs(UnmanagedType.LPStr)] StringBuilder szver);

        /// <summary>
        /// This function takes only an int, so no character set is declared.
        /// </summary>
        [DllImport(@"C:\Star_DLL\PMSP_Client.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "StarDLL_SetCardReaderPort")]
        public static extern int StarDLL_SetCardReaderPort(int icomport);

        [DllImport(@"C:\Star_DLL\PMSP_Client.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StarDLL_ReadFromCard")]
        public static extern int StarDLL_ReadFromCard([MarshalAs(UnmanagedType.LPStr)] StringBuilder outbufXml);

        /// <summary>
        /// Both buffers are StringBuilder, so the input XML is also passed as a writable buffer.
        /// </summary>
        [DllImport(@"C:\Star_DLL\PMSP_Client.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StarDLL_WriteToCard")]
        public static extern int StarDLL_WriteToCard([MarshalAs(UnmanagedType.LPStr)] StringBuilder inbufXml,
                                         [MarshalAs(UnmanagedType.LPStr)] StringBuilder outbufXml);
    }
}
