using System;
using System.Linq;
using System.Text;

namespace NORLABEX
{
    /// <summary>
    /// String and key helpers for KFPrepayment and ParseDataToXML. A "str" is a byte string (one
    /// char per byte), a "hexStr" its upper-case hex text. Card data is enciphered in 8-byte blocks
    /// with the part's own TripleDES (ECB, no padding).
    /// </summary>
    public class Util
    {
        public static string hexStrToStr(string s)
        {
            return Mwic_32.hexStrToStr(s);
        }

        public static string strToHexStr(string s)
        {
            return string.Concat(s.Select(c => ((int)c & 0xFF).ToString("X2")));
        }

        public static string reverseStr(string s)
        {
            return new string(s.Reverse().ToArray());
        }

        /// <summary>Pads s with c up to len characters, on the left when left is true.</summary>
        public static string fullWith(string s, char c, int len, bool left)
        {
            return left ? s.PadLeft(len, c) : s.PadRight(len, c);
        }

        /// <summary>Pads s with repeats of fill up to len characters, on the left when left is true.</summary>
        public static string fullWithStr(string s, string fill, int len, bool left)
        {
            StringBuilder pad = new StringBuilder();
            while (s.Length + pad.Length < len)
                pad.Append(fill);
            string p = pad.ToString().Substring(0, Math.Max(0, len - s.Length));
            return left ? p + s : s + p;
        }

        private static readonly Random random = new Random();

        public static string getNRndChar(int n)
        {
            lock (random)
                return new string(Enumerable.Range(0, n).Select(i => (char)random.Next(256)).ToArray());
        }

        /// <summary>2-byte checksum: the sum of the bytes of s modulo 65536, high byte first.</summary>
        public static string CS_2Byte(string s)
        {
            int sum = s.Sum(c => c & 0xFF) & 0xFFFF;
            return new string(new[] { (char)(sum >> 8), (char)(sum & 0xFF) });
        }

        /// <summary>The TripleDES key (hex) that protects a card's data, from the card password data.</summary>
        public static string getPSCPwd(string pwdData)
        {
            return pwdData + "02FD" + pwdData + "04FB" + pwdData + "06F9";
        }

        /// <summary>Enciphers the card data (a byte string of whole 8-byte blocks) with the card key.</summary>
        public static string getICCardKey(string data, string key)
        {
            return cipher(data, Mwic_32.hexStrToCharArray(key), true);
        }

        /// <summary>
        /// Writes into key the hex TripleDES key of the meter: three DES blocks, each the meter
        /// number block XOR the control block (key type, SGC, tariff index, key version, expiry,
        /// mode), enciphered under the vending key made from keyNo.
        /// </summary>
        public static int getCurTokenKey(int keyType, string meterNo, string Sgc, int tariffIndex,
            int keyVersion, int keyExpiredTime, long keyNo, int mode, StringBuilder key)
        {
            byte[] kn = BitConverter.GetBytes(keyNo).Reverse().ToArray();
            byte[] vendingKey = kn.Concat(kn.Select(b => (byte)~b)).Concat(kn.Select(b => (byte)(b ^ 0x5A))).ToArray();
            string pan = meterNo.Trim();
            pan = fullWith(pan.Substring(Math.Max(0, pan.Length - 16)), '0', 16, true);
            string control = fullWith(keyType.ToString("X") + Sgc.Trim() + tariffIndex.ToString("X2") + keyVersion.ToString("X")
                + keyExpiredTime.ToString("X2") + mode.ToString("X"), 'F', 16, false).Substring(0, 16);
            byte[] block = Mwic_32.hexStrToCharArray(pan).Zip(Mwic_32.hexStrToCharArray(control), (p, c) => (byte)(p ^ c)).ToArray();
            for (int i = 1; i <= 3; i++)
            {
                block[0] ^= (byte)i;
                key.Append(BitConverter.ToString(TripleDES.encryptMode(vendingKey, block)).Replace("-", ""));
            }
            return 0;
        }

        /// <summary>
        /// Deciphers the bytes start..end (inclusive) of the hex card data with the hex key and checks
        /// that their last two bytes are the CS_2Byte of the others. When they are and replace is 1,
        /// the deciphered bytes replace the enciphered ones in data.
        /// </summary>
        public static bool CheckDeCryptAndCSAndReplace(StringBuilder data, string key, int start, int end, int replace)
        {
            int length = end - start + 1;
            string plain = cipher(hexStrToStr(data.ToString(start * 2, length * 2)), Mwic_32.hexStrToCharArray(key), false);
            bool valid = CS_2Byte(plain.Substring(0, length - 2)) == plain.Substring(length - 2);
            if (valid && replace == 1)
            {
                data.Remove(start * 2, length * 2);
                data.Insert(start * 2, strToHexStr(plain));
            }
            return valid;
        }

        /// <summary>The card's dates: 12 hex digits holding yyMMddHHmmss with the bytes reversed.</summary>
        public static bool isValidDate(string s)
        {
            DateTime date;
            return s.Length == 12 && DateTime.TryParseExact(strToHexStr(reverseStr(hexStrToStr(s))), "yyMMddHHmmss",
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
        }

        private static string cipher(string data, byte[] key, bool encrypt)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i + 8 <= data.Length; i += 8)
            {
                byte[] block = data.Substring(i, 8).Select(c => (byte)c).ToArray();
                byte[] done = encrypt ? TripleDES.encryptMode(key, block) : TripleDES.decryptMode(key, block);
                result.Append(done.Select(b => (char)b).ToArray());
            }
            return result.ToString();
        }
    }
}
