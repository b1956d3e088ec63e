/*
 * Declares entry points of the Mwic_32.dll card-reader library and adds card read and write
 * helpers plus two hex converters. ReadCard and WriteCard each open the USB reader with ic_usbinit
 * and move bytes through unmanaged buffers from Marshal.AllocHGlobal. Both close the device with
 * ic_exit. WriteCard converts its hex key and data with hexStrToCharArray, calls ReadCard first,
 * then checks the key and writes from offset 4. hexStrToStr is not used by the card routines.
 */
using System;
using System.Runtime.InteropServices;
namespace NORLABEX
{
    /// <summary>
    /// Every member is static, so no instance state exists; each helper opens and closes its own
    /// device session.
    /// </summary>
    public class Mwic_32
    {
        /// <summary>
        /// All imports use the stdcall convention. The int handle returned by ic_usbinit is the
        /// icdev value passed to the later calls.
        /// </summary>
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ic_usbinit")]
        public static extern Int32 ic_usbinit();
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ic_exit")]
        public static extern Int16 ic_exit(int icdev);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "srd_ver")]
        public static extern Int16 srd_ver(int icdev, Int16 length, string ver);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "dv_beep")]
        public static extern Int16 dv_beep(int icdev, Int16 time);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "get_status")]
        public static extern Int16 get_status(int icdev, string status);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "swr_4428")]
        public static extern Int16 swr_4428(int icdev, Int16 offset, Int16 length, IntPtr PtrData);
        /// <summary>
        /// PtrData must point to unmanaged memory of at least length bytes, which the caller
        /// allocates and frees.
        /// </summary>
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "srd_4428")]
        public static extern Int16 srd_4428(int icdev, Int16 offset, Int16 length, IntPtr PtrData);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "chk_4428")]
        public static extern Int16 chk_4428(int icdev);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "csc_4428")]
        public static extern Int16 csc_4428(int icdev, Int16 length, IntPtr password);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "wsc_4428")]
        public static extern Int16 wsc_4428(int icdev, Int16 length, string password);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "rsct_4428")]
        public static extern Int16 rsct_4428(int icdev, string counter);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "asc_hex")]
        public static extern Int16 asc_hex(string asc, string hex, Int16 len);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hex_asc")]
        public static extern Int16 hex_asc(string asc, string hex, Int16 len);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ic_encrypt")]
        public static extern Int16 ic_encrypt(string key, string source, Int16 len, string dest);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ic_decrypt")]
        public static extern Int16 ic_decrypt(string key, string dest, Int16 len, string source);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "sam_slt_reset")]
        public static extern Int16 sam_slt_reset(Int32 icdev, Int16 cardnumber, IntPtr len, string databuff);
        [DllImport("Mwic_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "sam_slt_protocol")]
        public static extern Int16 sam_slt_protocol(Int32 icdev, Int16 cardnumber, Int16 len, string send_cmd, IntPtr rlen, string rece_cmd);
        /// <summary>
        /// This reads 1024 bytes from card offset 0 into a new array and throws unless the read
        /// call reports status 0.
        /// </summary>
        public static byte[] ReadCard()
        {
            byte[] data = new byte[1024];
            // status starts at -1, so if anything inside the try throws before srd_4428 returns,
            // the check below still reports failure.
            int status = -1;
            
            try
            {
                int icdev = Mwic_32.ic_usbinit();
                IntPtr buffer = Marshal.AllocHGlobal(1024);
                status = Mwic_32.srd_4428(icdev, 0, 1024, buffer);
                // All 1024 bytes are copied out before the status is checked, but they are
                // returned only on success.
                Marshal.Copy(buffer, data, 0, 1024);
                Marshal.FreeHGlobal(buffer);
                Mwic_32.ic_exit(icdev);
            }
            catch (Exception ex) { }
            if (status != 0)
                throw new Exception("Cannot read card");
            return data;
    }
    public static bool WriteCard(string cardKey, string data)
    {
        int icdev = Mwic_32.ic_usbinit();
        // A handle of zero or less is taken as no reader, and false is returned before any buffer
        // is allocated.
        if (icdev <= 0)
            return false;
        byte[] keyBytes = Mwic_32.hexStrToCharArray(cardKey);
        IntPtr keyBuffer = Marshal.AllocHGlobal(keyBytes.Length);
        Marshal.Copy(keyBytes, 0, keyBuffer, keyBytes.Length);
        byte[] dataBytes = Mwic_32.hexStrToCharArray(data);
        IntPtr dataBuffer = Marshal.AllocHGlobal(dataBytes.Length);
        Marshal.Copy(dataBytes, 0, dataBuffer, dataBytes.Length);
        // ReadCard opens its own session and its bytes are discarded here. A read failure throws
        // out of WriteCard before the write.
        Mwic_32.ReadCard();
        bool written = false;
        try
        {
            // The key buffer is passed with length 2.
            int checkStatus = csc_4428(icdev, 2, keyBuffer);
            // The write starts at offset 4 and is capped at 1016 bytes, so it ends by byte 1020.
            // Data of 1100 bytes has only its first 1016 written.
            int writeStatus = Mwic_32.swr_4428(icdev, 4, (short)Math.Min(dataBytes.Length, 1016), dataBuffer);
            // The write runs even when the key check fails, but success needs both statuses to be
            // 0.
            written = checkStatus == 0 && writeStatus == 0;
            
        }
        catch (Exception ex) { Console.WriteLine(ex.Message); }
        finally { Mwic_32.ic_exit(icdev); Marshal.FreeHGlobal(keyBuffer); Marshal.FreeHGlobal(dataBuffer); }
        return written;
    }
    /// <summary>
    /// Each hex pair becomes one character with code 0-255; for example, "41FF" gives "A" followed
    /// by character 255. An odd final digit is ignored. An invalid pair is logged and skipped,
    /// which shortens the result.
    /// </summary>
    public static string hexStrToStr(string s)
    {
        byte[] numArray = new byte[s.Length / 2];
        string str = "";
        for (int index = 0; index < numArray.Length; ++index)
        {
            try
            {
                numArray[index] = (byte)(byte.MaxValue & Convert.ToInt32(s.Substring(index * 2, 2), 16));
                str = str + ((char)numArray[index]).ToString();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        return str;
    }
    /// <summary>
    /// This decodes each hex pair into one byte, so "0A1" gives {0x0A}. An invalid pair throws
    /// FormatException from Convert.ToByte with no catch.
    /// </summary>
    public static byte[] hexStrToCharArray(string s)
    {
        byte[] array = new byte[s.Length / 2];
        for (int i = 0; i < s.Length / 2; i++)
        {
            array[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
        }
        return array;
    }
  }
}
