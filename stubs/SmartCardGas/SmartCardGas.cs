/*
 * Stand-in for the contact gas-card reader library (SmartCard.SmartCardGas) that QuavoTec.SelfHost
 * calls. There are no readers here: each file in the folder named by the environment variable
 * SMARTCARDGAS_READERS_DIR is one reader (the file name is its name) and holds the card lying in
 * it, one "KEY=value" line each:
 *   SERIAL=00A1B2C3      the card's serial number; a card without one is not a valid gas card
 *   FILE=0102030405      the card's files (hex), in order, one line each
 *   COPYCARD=True        written by a copy-card write
 *   CONNECT_ERROR=text   the reader fails to connect with this message
 * An empty file is a reader without a card. Only the members the callers use are here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SmartCard
{
    public class SmartCardGas
    {
        string path;
        List<KeyValuePair<string, string>> card;

        static string ReadersDir
        {
            get { return Environment.GetEnvironmentVariable("SMARTCARDGAS_READERS_DIR") ?? ""; }
        }

        public string[] cardList_Get()
        {
            if (!Directory.Exists(ReadersDir)) return new string[0];
            return Directory.GetFiles(ReadersDir).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        public void Connect(string readerName)
        {
            Disconnect();
            string file = Path.Combine(ReadersDir, readerName ?? "");
            if (string.IsNullOrEmpty(readerName) || !File.Exists(file))
                throw new Exception("Reader '" + readerName + "' not found");
            var lines = File.ReadAllLines(file).Where(l => l.Contains("="))
                .Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf('=')).Trim().ToUpperInvariant(), l.Substring(l.IndexOf('=') + 1).Trim())).ToList();
            string error = Value(lines, "CONNECT_ERROR");
            if (error != null) throw new Exception(error);
            path = file;
            card = lines.Count > 0 ? lines : null;
        }

        static string Value(List<KeyValuePair<string, string>> lines, string key)
        {
            return lines.Where(l => l.Key == key).Select(l => l.Value).FirstOrDefault();
        }

        /// <summary>True while connected to a reader that holds a card.</summary>
        public bool isConnected
        {
            get { return card != null; }
        }

        public bool ValidGasSmartCard
        {
            get { return card != null && !string.IsNullOrEmpty(Value(card, "SERIAL")); }
        }

        public string SerialNumber
        {
            get { return RequireCard(() => Value(card, "SERIAL")); }
        }

        public string[] Files
        {
            get { return RequireCard(() => card.Where(l => l.Key == "FILE").Select(l => l.Value).ToArray()); }
        }

        /// <summary>Writes the files onto the card whose serial number is serialNumber.</summary>
        public void files_Write(string[] files, string serialNumber)
        {
            if (!string.Equals(SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase))
                throw new Exception("The card's serial number is not " + serialNumber);
            Write(files, null);
        }

        /// <summary>Writes the files onto the card in the reader, marking it as a copy card or not.</summary>
        public void files_Write(string[] files, bool copyCard)
        {
            RequireCard(() => 0);
            Write(files, copyCard.ToString());
        }

        void Write(string[] files, string copyCard)
        {
            if (files == null || files.Any(f => f == null || f.Length % 2 != 0 || !f.All(Uri.IsHexDigit)))
                throw new Exception("Files must be hex strings of whole bytes");
            var lines = card.Where(l => l.Key != "FILE" && (copyCard == null || l.Key != "COPYCARD")).ToList();
            lines.AddRange(files.Select(f => new KeyValuePair<string, string>("FILE", f.ToUpperInvariant())));
            if (copyCard != null) lines.Add(new KeyValuePair<string, string>("COPYCARD", copyCard));
            File.WriteAllLines(path, lines.Select(l => l.Key + "=" + l.Value));
            card = lines;
        }

        T RequireCard<T>(Func<T> read)
        {
            if (card == null) throw new Exception("No card in the reader");
            return read();
        }

        public void Disconnect()
        {
            path = null;
            card = null;
        }
    }
}
