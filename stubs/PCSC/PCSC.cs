/*
 * Stand-in for the PC/SC reader library (GS.PCSC, GS.SCard, GS.SCard.Const, GS.Apdu, GS.Util.Hex)
 * that SmartCardGasNfcIxrolio calls. There are no card readers here: each file in the folder named
 * by the environment variable PCSC_READERS_DIR is one reader, the file name is the reader's name,
 * and the file holds the NFC Forum Type 4 tag lying on it (see SimulatedTag.cs). An empty file is a
 * reader without a tag. Only the members the callers use are here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GS.Apdu;
using GS.SCard.Const;

namespace GS.SCard.Const
{
    public enum SCARD_SHARE_MODE { Exclusive = 1, Shared = 2 }

    public enum SCARD_PROTOCOL { Tx = 3 }
}

namespace GS.SCard
{
    public class WinSCard
    {
        internal SimulatedTag Tag;

        internal static string ReadersDir
        {
            get { return Environment.GetEnvironmentVariable("PCSC_READERS_DIR") ?? ""; }
        }

        public string[] ListReaders()
        {
            if (!Directory.Exists(ReadersDir)) return new string[0];
            return Directory.GetFiles(ReadersDir).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        public void Connect(string readerName, SCARD_SHARE_MODE shareMode, SCARD_PROTOCOL protocol)
        {
            string path = Path.Combine(ReadersDir, readerName ?? "");
            if (string.IsNullOrEmpty(readerName) || !File.Exists(path))
                throw new Exception("SCardConnect: reader '" + readerName + "' not found (SCARD_E_UNKNOWN_READER)");
            Tag = SimulatedTag.Load(path);
        }

        public bool IsCardPresent
        {
            get { return Tag != null; }
        }

        public void Disconnect()
        {
            Tag = null;
        }
    }
}

namespace GS.PCSC
{
    public class PCSCReader
    {
        public GS.SCard.WinSCard SCard { get; private set; }

        public PCSCReader()
        {
            SCard = new GS.SCard.WinSCard();
        }

        public void Connect(string readerName)
        {
            SCard.Connect(readerName, SCARD_SHARE_MODE.Shared, SCARD_PROTOCOL.Tx);
        }

        public void Disconnect()
        {
            SCard.Disconnect();
        }

        /// <summary>Sends an APDU written as hex, e.g. "FF CA 00 00 00".</summary>
        public RespApdu Exchange(string apdu)
        {
            byte[] b = GS.Util.Hex.HexFormatting.ToBytes(apdu);
            if (b.Length < 4) throw new ArgumentException("APDU too short: " + apdu);
            byte[] data = b.Length > 5 ? b.Skip(5).Take(b[4]).ToArray() : null;
            int? le = b.Length == 5 ? b[4] : b.Length > 5 + b[4] ? b[5 + b[4]] : (int?)null;
            return Exchange(new CmdApdu(b[0], b[1], b[2], b[3], data, le));
        }

        public RespApdu Exchange(CmdApdu apdu)
        {
            if (SCard.Tag == null) throw new Exception("SCardTransmit: no card in the reader (SCARD_W_REMOVED_CARD)");
            return SCard.Tag.Process(apdu);
        }
    }
}

namespace GS.Apdu
{
    public class CmdApdu
    {
        public byte Cla, Ins, P1, P2;
        public byte[] Data;
        public int? Le;

        public CmdApdu(byte cla, byte ins, byte p1, byte p2, byte[] data, int? le)
        {
            Cla = cla; Ins = ins; P1 = p1; P2 = p2; Data = data; Le = le;
        }

        public CmdApdu(byte cla, byte ins, byte p1, byte p2, int? lc, byte[] data, int? le)
            : this(cla, ins, p1, p2, lc.HasValue && data != null ? data.Take(lc.Value).ToArray() : data, le)
        {
        }
    }

    public class RespApdu
    {
        public byte[] Data { get; private set; }
        public int SW1SW2 { get; private set; }

        public RespApdu(byte[] data, int sw1sw2)
        {
            Data = data;
            SW1SW2 = sw1sw2;
        }
    }
}

namespace GS.Util.Hex
{
    public static class HexFormatting
    {
        public static string ToHexString(byte[] data, bool spaced)
        {
            if (data == null) return "";
            return string.Join(spaced ? " " : "", data.Select(x => x.ToString("X2")));
        }

        internal static byte[] ToBytes(string hex)
        {
            hex = new string((hex ?? "").Where(Uri.IsHexDigit).ToArray());
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }
    }
}
