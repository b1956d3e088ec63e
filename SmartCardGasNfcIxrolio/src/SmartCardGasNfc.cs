/*
 * Reads and writes NDEF data on contactless cards through PC/SC readers, using the APDUs of an NFC
 * Forum Type 4 Tag. Each public method opens its own connection to the named reader and runs a
 * fixed sequence of command APDUs. It then disconnects the card and the reader in a finally block,
 * so no state is kept between calls. GetCardList and GetSerialNumber send the PC/SC get-data
 * command for the card identifier. ReadFiles and WriteFiles select the tag application, then the
 * capability container, then the NDEF file it names, before reading or updating that file. Card
 * payloads travel as hex strings, one per NDEF record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GS.PCSC;
using GS.SCard;
using GS.SCard.Const;
using GS.Apdu;
using GS.Util.Hex;
using NdefLibrary.Ndef;

namespace SmartCardGasNfcIxrolio
{
    public static class SmartCardGasNfc
    {
        /// <summary>
        /// Returns the names of readers whose card answers the identifier query with status 0x9000
        /// (36864). Any exception on a reader is swallowed, so a reader that cannot be opened or
        /// has no card is left out. The result may be empty.
        /// </summary>
        public static string[] GetCardList()
        {
            List<string> cardList = new List<string>();
            WinSCard scard = new WinSCard();
            string[] readerList = scard.ListReaders();
            for (int i = 0; i < readerList.Length; i++)
            {
                string readerName = readerList[i];
                PCSCReader reader = new PCSCReader();
                try
                {
                    reader.Connect(readerName);
                    // Exclusive share mode keeps other applications off the card while it is
                    // queried.
                    reader.SCard.Connect(readerName, SCARD_SHARE_MODE.Exclusive, SCARD_PROTOCOL.Tx);
                    if (reader.SCard.IsCardPresent)
                    {
                        // PC/SC get-data command with P1 00, which asks the reader for the card's
                        // UID.
                        RespApdu respApdu = reader.Exchange("FF CA 00 00 00");
                        if (respApdu.SW1SW2 == 36864)
                        {
                            cardList.Add(readerName);
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs for every reader, including one whose connect threw, so each iteration
                    // releases its handles before the next reader is tried.
                    reader.SCard.Disconnect();
                    reader.Disconnect();
                }
            }
            return cardList.ToArray();
        }

        /// <summary>
        /// Returns the card UID as a hex string built from the get-data response. Returns an empty
        /// string when no card is present or the status is not 0x9000. Unlike GetCardList,
        /// connection errors reach the caller after cleanup.
        /// </summary>
        public static string GetSerialNumber(string readerName)
        {
            string res = "";
            PCSCReader reader = new PCSCReader();
            try
            {
                reader.Connect(readerName);
                reader.SCard.Connect(readerName, SCARD_SHARE_MODE.Exclusive, SCARD_PROTOCOL.Tx);
                if (reader.SCard.IsCardPresent)
                {
                    RespApdu respApdu = reader.Exchange("FF CA 00 00 00");
                    if (respApdu.SW1SW2 == 36864)
                    {
                        res = HexFormatting.ToHexString(respApdu.Data, false);
                    }
                }
            }
            finally
            {
                reader.SCard.Disconnect();
                reader.Disconnect();
            }
            return res;
        }

        /// <summary>
        /// Returns the payload of each NDEF record on the card as a hex string, in record order.
        /// Each failed step throws an exception whose message names the step. If no card is
        /// present, an empty array is returned.
        /// </summary>
        public static string[] ReadFiles(string readerName)
        {
            List<string> files = new List<string>();
            PCSCReader reader = new PCSCReader();
            try
            {
                reader.Connect(readerName);
                reader.SCard.Connect(readerName, SCARD_SHARE_MODE.Exclusive, SCARD_PROTOCOL.Tx);
                if (reader.SCard.IsCardPresent)
                {
                    // NDEF tag application identifier; it must be selected before the capability
                    // container and NDEF file can be reached.
                    byte[] APPL_ID = new byte[] { 0xD2, 0x76, 0x00, 0x00, 0x85, 0x01, 0x01 };
                    RespApdu seltapp = reader.Exchange(new CmdApdu(0x00, 0xA4, 0x04, 0x00, APPL_ID, 7));
                    if (seltapp.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'select tag application\'");
                    }
                    // P1 00 selects by file identifier; E103 is the capability container file.
                    RespApdu seltcc = reader.Exchange(new CmdApdu(0x00, 0xA4, 0x00, 0x0c, new byte[] { 0xE1, 0x03 }, 2));
                    if (seltcc.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'select capability container\'");
                    }
                    // Reads the first 15 bytes of the capability container, which is enough to
                    // reach the NDEF file control fields.
                    RespApdu readbinfcc = reader.Exchange(new CmdApdu(0x00, 0xB0, 0x00, 0x00, (byte[])null, 15));
                    if (readbinfcc.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'readbinary data from cc\'");
                    }
                    if (readbinfcc.Data == null || readbinfcc.Data.Length == 0)
                    {
                        throw new Exception("Error: readbinary data from cc returned null");
                    }
                    byte[] NDEF_ID = new byte[2];
                    // Bytes 9 and 10 of the capability container hold the NDEF file identifier. A
                    // response shorter than 11 bytes makes this copy throw.
                    Array.Copy(readbinfcc.Data, 9, NDEF_ID, 0, 2);
                    RespApdu selndef = reader.Exchange(new CmdApdu(0x00, 0xA4, 0x00, 0x0c, NDEF_ID, 2));
                    if (selndef.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'select ndef file\'");
                    }
                    // The first two bytes of the NDEF file are its big-endian message length.
                    RespApdu readbinfndef = reader.Exchange(new CmdApdu(0x00, 0xB0, 0x00, 0x00, (byte[])null, 2));
                    if (readbinfndef.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'readbinary ndef file for determine data size\'");
                    }
                    if (readbinfndef.Data == null || readbinfndef.Data.Length == 0)
                    {
                        throw new Exception("Error: readbinary ndef file returned null");
                    }
                    byte[] ndefLength = new byte[2];
                    Array.Copy(readbinfndef.Data, 0, ndefLength, 0, 2);
                    // Hex-formats the two length bytes and parses them back as a number. For 0x01
                    // 0x2C the string is 012C and length is 300.
                    int length = int.Parse(BitConverter.ToString(ndefLength).Replace("-", String.Empty), System.Globalization.NumberStyles.HexNumber);
                    // Reads the length prefix plus the message from offset 0, which is 302 bytes
                    // in the example above.
                    RespApdu readbinndef = reader.Exchange(new CmdApdu(0x00, 0xB0, 0x00, 0x00, (byte[])null, length + 2));
                    if (readbinndef.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'readbinary ndef file\'");
                    }
                    if (readbinndef.Data == null || readbinndef.Data.Length == 0)
                    {
                        throw new Exception("Error: readbinary ndef file returned null");
                    }
                    byte[] ndefDataFile = new byte[readbinndef.Data.Length];
                    // Skips the two-byte length so the NDEF parser starts at the first record
                    // header. The array keeps the full response size, so its last two bytes stay
                    // zero.
                    Array.Copy(readbinndef.Data, 2, ndefDataFile, 0, ndefDataFile.Length - 2);
                    NdefMessage recvMessage = NdefMessage.FromByteArray(ndefDataFile);
                    for (int i = 0; i < recvMessage.Count; i++)
                    {
                        files.Add(HexFormatting.ToHexString(recvMessage[i].Payload, false));
                    }
                }
            }
            finally
            {
                reader.SCard.Disconnect();
                reader.Disconnect();
            }
            return files.ToArray();
        }

        /// <summary>
        /// Replaces the card's NDEF message with one record per hex string, in array order. The
        /// whole file image is built in memory first. The same select sequence as ReadFiles then
        /// runs, and one update-binary command writes the image from offset 0. Connects in shared
        /// mode, unlike the read methods.
        /// </summary>
        public static void WriteFiles(string readerName, string[] files)
        {
            PCSCReader reader = new PCSCReader();
            try
            {
                reader.Connect(readerName);
                reader.SCard.Connect(readerName, SCARD_SHARE_MODE.Shared, SCARD_PROTOCOL.Tx);
                if (reader.SCard.IsCardPresent)
                {
                    // Record id counter; it is incremented before use, so the first record gets id
                    // 1.
                    byte i = 0;
                    NdefMessage message = new NdefMessage();
                    for (int j = 0; j < files.Length; j++)
                    {
                        string currentRecord = files[j];
                        // Each pair of hex characters becomes one byte. With an odd length the
                        // last character is ignored, so ABC yields the single byte 0xAB. A non-hex
                        // pair makes Convert.ToByte throw before anything is sent to the card.
                        int records_bytes = currentRecord.Length / 2;
                        string[] hexRecord = new string[records_bytes];
                        for (int w = 0; w < records_bytes; w++)
                        {
                            hexRecord[w] = currentRecord[2 * w].ToString() + currentRecord[2 * w + 1].ToString();
                        }
                        byte[] hexBuffer = new byte[records_bytes];
                        for (int k = 0; k < records_bytes; k++)
                        {
                            hexBuffer[k] = Convert.ToByte(hexRecord[k], 16);
                        }
                        i++;
                        // Records use the Unknown type name format and carry only an id and a
                        // payload.
                        NdefRecord record = new NdefRecord()
                        {
                            TypeNameFormat = NdefRecord.TypeNameFormatType.Unknown,
                            Id = new byte[] { i },
                            Payload = hexBuffer
                        };
                        message.Add(record);
                    }
                    byte[] messageSerial = message.ToByteArray();
                    int ndef_file_size = messageSerial.Length;
                    byte[] messageSize = new byte[2];
                    // Big-endian length prefix in the form ReadFiles reads back, so a 300-byte
                    // message gives 0x01 0x2C. Only the low 16 bits of the size are kept.
                    messageSize[0] = (byte)(ndef_file_size >> 8);
                    messageSize[1] = (byte)ndef_file_size;
                    byte[] resultBytes = new byte[messageSerial.Length + 2];
                    resultBytes[0] = messageSize[0];
                    resultBytes[1] = messageSize[1];
                    for (int k = 0; k < messageSerial.Length; k++)
                    {
                        resultBytes[k + 2] = messageSerial[k];
                    }
                    RespApdu seltapp = reader.Exchange(new CmdApdu(0x00, 0xA4, 0x04, 0x00, new byte[] { 0xD2, 0x76, 0x00, 0x00, 0x85, 0x01, 0x01 }, 7));
                    if(seltapp.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'select tag application\'");
                    }
                    RespApdu seltcc = reader.Exchange(new CmdApdu(0x00, 0xA4, 0x00, 0x0c, new byte[] { 0xE1, 0x03 }, 2));
                    if(seltcc.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'select capability container\'");
                    }
                    RespApdu readbinfcc = reader.Exchange(new CmdApdu(0x00, 0xB0, 0x00, 0x00, (byte[])null, 15));
                    if (readbinfcc.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'readbinary data from cc\'");
                    }
                    if (readbinfcc.Data == null || readbinfcc.Data.Length == 0)
                    {
                        throw new Exception("Error: readbinary data from cc returned null");
                    }
                    byte[] NDEF_ID = new byte[2];
                    Array.Copy(readbinfcc.Data, 9, NDEF_ID, 0, 2);
                    RespApdu selndef = reader.Exchange(new CmdApdu(0x00, 0xA4, 0x00, 0x0c, NDEF_ID, 2));
                    if (selndef.SW1SW2 != 36864)
                    {
                        throw new Exception("Error during \'select ndef file\'");
                    }
                    // Update binary at offset 0 writes the length prefix and the message together
                    // as a single command.
                    RespApdu updatebin = reader.Exchange(new CmdApdu(0x00, 0xD6, 0x00, 0x00, resultBytes.Length, resultBytes, null));
                    if (updatebin.SW1SW2 != 36864)
                    {
                        throw new Exception("Error while writing to card");
                    }
                }
            }
            finally
            {
                // Releases the card and the reader even when a step above threw.
                reader.SCard.Disconnect();
                reader.Disconnect();
            }
        }
    }
}
