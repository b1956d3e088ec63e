/*
 * Replacement for the NDEF library (NdefLibrary.Ndef), which NuGet does not serve: encodes and
 * decodes NFC Data Exchange Format messages (NFC Forum NDEF 1.0: flags MB, ME, SR, IL and the TNF in
 * the header byte, then type length, payload length, ID length, type, ID, payload). Only the
 * members SmartCardGasNfcIxrolio calls are here; record types are skipped when decoding.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Writes every record with a type length of zero, so no record carries a type; NdefLibrary's
    /// NdefRecord has a Type property that is written into the header. Of the type name formats,
    /// only Unknown is declared here, while the library's enum also declares the others.
    /// </summary>
    public class NdefRecord
    {
        public enum TypeNameFormatType : byte { Unknown = 0x05 }

        public TypeNameFormatType TypeNameFormat { get; set; }
        public byte[] Id { get; set; }
        public byte[] Payload { get; set; }
    }

    public class NdefMessage : List<NdefRecord>
    {
        const byte MB = 0x80, ME = 0x40, CF = 0x20, SR = 0x10, IL = 0x08;

        public byte[] ToByteArray()
        {
            var s = new MemoryStream();
            for (int i = 0; i < Count; i++)
            {
                byte[] id = this[i].Id ?? new byte[0];
                byte[] payload = this[i].Payload ?? new byte[0];
                bool shortRecord = payload.Length < 256;
                s.WriteByte((byte)((i == 0 ? MB : 0) | (i == Count - 1 ? ME : 0) | (shortRecord ? SR : 0)
                    | (id.Length > 0 ? IL : 0) | ((byte)this[i].TypeNameFormat & 0x07)));
                s.WriteByte(0);
                if (shortRecord) s.WriteByte((byte)payload.Length);
                else s.Write(new[] { (byte)(payload.Length >> 24), (byte)(payload.Length >> 16), (byte)(payload.Length >> 8), (byte)payload.Length }, 0, 4);
                if (id.Length > 0) s.WriteByte((byte)id.Length);
                s.Write(id, 0, id.Length);
                s.Write(payload, 0, payload.Length);
            }
            return s.ToArray();
        }

        public static NdefMessage FromByteArray(byte[] data)
        {
            var message = new NdefMessage();
            int p = 0;
            while (p < data.Length)
            {
                byte header = data[p++];
                if ((header & CF) != 0) throw new NotSupportedException("Chunked NDEF records are not supported");
                int typeLength = data[p++];
                int payloadLength = (header & SR) != 0 ? data[p++]
                    : (data[p++] << 24) | (data[p++] << 16) | (data[p++] << 8) | data[p++];
                int idLength = (header & IL) != 0 ? data[p++] : 0;
                if (p + typeLength + idLength + payloadLength > data.Length) throw new ArgumentException("NDEF record is longer than the message");
                p += typeLength;
                var record = new NdefRecord { TypeNameFormat = (NdefRecord.TypeNameFormatType)(header & 0x07) };
                record.Id = new byte[idLength];
                Array.Copy(data, p, record.Id, 0, idLength);
                p += idLength;
                record.Payload = new byte[payloadLength];
                Array.Copy(data, p, record.Payload, 0, payloadLength);
                p += payloadLength;
                message.Add(record);
                if ((header & ME) != 0) break;
            }
            return message;
        }
    }
}
