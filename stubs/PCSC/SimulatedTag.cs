/*
 * Part of the PC/SC stand-in: an NFC Forum Type 4 tag kept in a text file, one "KEY=hex" line each:
 *   UID=04A1B2C3D4E5F6                  answered to GET UID (FF CA); no UID line: 6A81
 *   AID=D2760000850101                  the NDEF tag application; another AID refuses the select
 *   CC=000F20003B00340406E10408000000   capability container (file E103); bytes 9-10 name the NDEF
 *                                       file, bytes 11-12 its maximum size
 *   NDEF=0000                           the NDEF file: 2-byte length, then the NDEF message
 * An empty file is a reader with no tag. UPDATE BINARY writes the NDEF file back into the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GS.Apdu;
using GS.Util.Hex;

namespace GS.SCard
{
    internal class SimulatedTag
    {
        const int OK = 0x9000;
        string path;
        Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();
        bool applicationSelected;
        string selectedFile;

        internal static SimulatedTag Load(string path)
        {
            var lines = File.ReadAllLines(path).Where(l => l.Contains("=")).ToList();
            if (lines.Count == 0) return null;
            var tag = new SimulatedTag { path = path };
            foreach (string line in lines)
            {
                int eq = line.IndexOf('=');
                tag.fields[line.Substring(0, eq).Trim().ToUpperInvariant()] = HexFormatting.ToBytes(line.Substring(eq + 1));
            }
            return tag;
        }

        byte[] Field(string name)
        {
            byte[] value;
            return fields.TryGetValue(name, out value) ? value : new byte[0];
        }

        internal RespApdu Process(CmdApdu c)
        {
            if (c.Cla == 0xFF && c.Ins == 0xCA)
                return fields.ContainsKey("UID") ? new RespApdu(Field("UID"), OK) : new RespApdu(null, 0x6A81);
            if (c.Cla != 0x00) return new RespApdu(null, 0x6E00);
            switch (c.Ins)
            {
                case 0xA4: return Select(c);
                case 0xB0: return ReadBinary(c);
                case 0xD6: return UpdateBinary(c);
                default: return new RespApdu(null, 0x6D00);
            }
        }

        RespApdu Select(CmdApdu c)
        {
            byte[] id = c.Data ?? new byte[0];
            if (c.P1 == 0x04)
            {
                applicationSelected = id.SequenceEqual(Field("AID"));
                selectedFile = null;
                return new RespApdu(null, applicationSelected ? OK : 0x6A82);
            }
            byte[] cc = Field("CC");
            if (applicationSelected && id.SequenceEqual(new byte[] { 0xE1, 0x03 })) selectedFile = "CC";
            else if (applicationSelected && cc.Length >= 11 && id.SequenceEqual(cc.Skip(9).Take(2))) selectedFile = "NDEF";
            else return new RespApdu(null, 0x6A82);
            return new RespApdu(null, OK);
        }

        RespApdu ReadBinary(CmdApdu c)
        {
            if (selectedFile == null) return new RespApdu(null, 0x6986);
            byte[] file = Field(selectedFile);
            int offset = (c.P1 << 8) | c.P2;
            int le = c.Le.HasValue && c.Le.Value > 0 ? c.Le.Value : 256;
            if (offset > file.Length) return new RespApdu(null, 0x6B00);
            byte[] data = file.Skip(offset).Take(le).ToArray();
            return new RespApdu(data, data.Length < le ? 0x6282 : OK);
        }

        RespApdu UpdateBinary(CmdApdu c)
        {
            if (selectedFile != "NDEF") return new RespApdu(null, selectedFile == null ? 0x6986 : 0x6982);
            byte[] cc = Field("CC");
            int maxSize = cc.Length >= 13 ? (cc[11] << 8) | cc[12] : 0;
            byte[] data = c.Data ?? new byte[0];
            int offset = (c.P1 << 8) | c.P2;
            if (offset + data.Length > maxSize) return new RespApdu(null, 0x6A84);
            byte[] file = Field("NDEF");
            if (file.Length < offset + data.Length) Array.Resize(ref file, offset + data.Length);
            Array.Copy(data, 0, file, offset, data.Length);
            fields["NDEF"] = file;
            File.WriteAllLines(path, fields.Select(f => f.Key + "=" + HexFormatting.ToHexString(f.Value, false)));
            return new RespApdu(null, OK);
        }
    }
}
