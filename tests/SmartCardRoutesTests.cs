/*
 * Exercises the smart-card routes of the shared running host against card files kept in a fresh
 * temporary directory for each test. The constructor creates the gas and nfc reader folders and
 * points four process-wide environment variables at that directory, so each test writes cards with
 * Card, calls routes through Host.Get and Host.Post, and then checks the JSON result, resultData
 * or exceptionCode fields. Card can also read back a file after a write route, which shows exactly
 * what the route stored. Dispose deletes the directory and everything the test wrote.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The smart-card routes through the real host, on the simulated readers and cards of stubs/.
    [Collection("Host")]
    public class SmartCardRoutesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory and
        /// never sees another test's cards.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "cards-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Text written verbatim after the UID line of the NFC reader file.
        /// </summary>
        const string NfcTag = "AID=D2760000850101\nCC=000F20003B00340406E10408000000\nNDEF=0000\n";

        public SmartCardRoutesTests(HostServer server)
        {
            // Stops at once with the host's own error text if the shared host did not start,
            // instead of failing later inside some route.
            Assert.True(server.Host.Running, "host: " + server.Host.Error);
            foreach (string sub in new[] { "gas", "nfc" }) Directory.CreateDirectory(Path.Combine(dir, sub));
            // These variables are process-wide, so each new instance repoints them at its own
            // directory before its test calls any route.
            Environment.SetEnvironmentVariable("SMARTCARDGAS_READERS_DIR", Path.Combine(dir, "gas"));
            Environment.SetEnvironmentVariable("PCSC_READERS_DIR", Path.Combine(dir, "nfc"));
            Environment.SetEnvironmentVariable("STAR_CARD_FILE", Path.Combine(dir, "star.xml"));
            Environment.SetEnvironmentVariable("MWIC_CARD_FILE", Path.Combine(dir, "mwic.bin"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes only when content is given, then always reads the file back, so Card(path) alone
        /// returns what a route left; a missing file throws.
        /// </summary>
        string Card(string path, string content = null)
        {
            path = Path.Combine(dir, path);
            if (content != null) File.WriteAllText(path, content);
            return File.ReadAllText(path);
        }

        static JObject Get(string path)
        {
            return JObject.Parse(Host.Get(path));
        }

        [Fact]
        public void SmartCardGas_lists_valid_cards_reads_and_writes_by_reader_serial_number_and_copy()
        {
            // Cards B (empty), C (no SERIAL) and D (CONNECT_ERROR) are left out of the list
            // checked next, so a card needs a serial and no connect error to be listed.
            Card("gas/A", "SERIAL=0A\nFILE=0102\n");
            Card("gas/B", "");
            Card("gas/C", "FILE=0304\n");
            Card("gas/D", "SERIAL=0D\nCONNECT_ERROR=reader busy\n");
            Card("gas/E", "SERIAL=0E\nFILE=05\n");
            Assert.Equal(new[] { "A", "E" }, Get("SmartCardGas/GetCardList")["cardList"].ToObject<string[]>());
            // With no reader named, the serial comes from A, the first listed card.
            Assert.Equal("0A", (string)Get("SmartCardGas/GetSerialNumber")["serialNumber"]);
            Assert.Equal(new[] { "05" }, Get("SmartCardGas/ReadFromCard?ReaderName=E")["files"].ToObject<string[]>());
            // Without ReaderName the card is found by its serial; all FILE lines are replaced in
            // order while the SERIAL line stays.
            Assert.Equal(0, (int)Host.Post("SmartCardGas/WriteToCardWithSerialNumber", new { SerialNumber = "0E", Files = new[] { "AA", "BB" } })["result"]);
            Assert.Equal("SERIAL=0E\nFILE=AA\nFILE=BB\n", Card("gas/E"));
            Assert.Equal(0, (int)Host.Post("SmartCardGas/WriteToCardWithSerialNumber", new { ReaderName = "A", SerialNumber = "0A", Files = new[] { "11" } })["result"]);
            Assert.Equal("SERIAL=0A\nFILE=11\n", Card("gas/A"));
            // With neither reader nor serial, the first card, A, is written, and CopyCard adds a
            // COPYCARD line after the files.
            Assert.Equal(0, (int)Host.Post("SmartCardGas/WriteToCardCopyCard", new { Files = new[] { "CC" }, CopyCard = true })["result"]);
            Assert.Equal("SERIAL=0A\nFILE=CC\nCOPYCARD=True\n", Card("gas/A"));
            // No card has serial FF, so the route reports code "1" instead of a result.
            JObject noMatch = Host.Post("SmartCardGas/WriteToCardWithSerialNumber", new { SerialNumber = "FF", Files = new[] { "AA" } });
            Assert.Equal("1", (string)noMatch["exceptionCode"]);
        }

        [Fact]
        public void SmartCardGasNfc_writes_and_reads_the_files_of_the_tag_with_the_serial_number()
        {
            Card("nfc/Tag reader", "UID=04A1B2C3D4E5F6\n" + NfcTag);
            Card("nfc/Empty", "");
            // The reader whose file is empty holds no tag and is not listed.
            Assert.Equal(new[] { "Tag reader" }, Get("SmartCardGasNfc/GetCardList")["cardList"].ToObject<string[]>());
            Assert.Equal("04A1B2C3D4E5F6", (string)Get("SmartCardGasNfc/GetSerialNumber")["serialNumber"]);
            Assert.Equal(0, (int)Host.Post("SmartCardGasNfc/WriteToCardWithSerialNumber", new { SerialNumber = "04A1B2C3D4E5F6", Files = new[] { "0A0B", "0C0D0E" } })["result"]);
            Assert.Equal(new[] { "0A0B", "0C0D0E" }, Get("SmartCardGasNfc/ReadFromCard")["files"].ToObject<string[]>());
        }

        [Fact]
        public void SmartCard_dispatches_on_card_type_and_reports_its_error_codes()
        {
            Card("star.xml", "<Card><Credit>10</Credit></Card>");
            Card("gas/A", "SERIAL=0A\nFILE=0102\n");
            // The Star port is set first; the listing below expects the Star card.
            Assert.Equal(0, (int)Host.Post("Star/SetCardReaderPort", new { Icomport = 3 })["result"]);
            // Flattens each entry to "cardType:name" so order and type are checked together.
            Func<string[]> list = () => Get("SmartCard/GetCardList?CardGroups=1&CardGroups=2")["resultData"].Select(c => (int)c["cardType"] + ":" + (string)c["name"]).ToArray();
            Assert.Equal(new[] { "1:Star", "3:A" }, list());
            Card("mwic.bin", "");
            // An empty mwic.bin is enough for JaldeZo to appear, as type 2, between Star and A.
            Assert.Equal(new[] { "1:Star", "2:JaldeZo", "3:A" }, list());
            Assert.Equal("0A", (string)Get("SmartCard/GetSerialNumber?CardType=3")["resultData"]);
            Assert.Equal("0102", (string)Get("SmartCard/ReadFromCard?CardType=3")["resultData"]);
            Assert.Equal(0, (int)Host.Post("SmartCard/WriteToCard", new { CardType = 1, Data = "<Card><Credit>25</Credit></Card>" })["result"]);
            Assert.Equal("<Card><Credit>25</Credit></Card>", (string)Get("SmartCard/ReadFromCard?CardType=1")["resultData"]);

            // The Star card (type 1) reports code "2" for a serial-number request.
            Assert.Equal("2", (string)Get("SmartCard/GetSerialNumber?CardType=1")["exceptionCode"]);
            // A type 3 write without Data reports code "5".
            Assert.Equal("5", (string)Host.Post("SmartCard/WriteToCard", new { CardType = 3 })["exceptionCode"]);
            JObject noReader = Get("SmartCard/GetSerialNumber?CardType=4");
            Assert.Equal("1", (string)noReader["exceptionCode"]);
            Assert.Equal("Reader not found", (string)noReader["exceptionMessage"]);
            // With the Star file gone, the read reports the text code E_NO_CARD rather than a
            // number.
            File.Delete(Path.Combine(dir, "star.xml"));
            Assert.Equal("E_NO_CARD", (string)Get("SmartCard/ReadFromCard?CardType=1")["exceptionCode"]);
            // Posts without a body take the parameters' defaults: port 0, no data.
            Assert.Equal("2", (string)Host.Post("Star/SetCardReaderPort", null)["exceptionCode"]);
            Assert.Equal("Cannot write star card data", (string)Host.Post("Star/WriteToCard", null)["exceptionMessage"]);
        }

        [Fact]
        public void JaldeZo_writes_the_card_from_offset_4_and_reads_it_back()
        {
            // A 1024-byte card whose bytes are all FF.
            File.WriteAllBytes(Path.Combine(dir, "mwic.bin"), Enumerable.Repeat((byte)0xFF, 1024).ToArray());
            // 1016 bytes, each i & 0xFF, as 2032 hex characters; written from offset 4 they end at
            // byte 1020, inside the 1024.
            string data = string.Concat(Enumerable.Range(0, 1016).Select(i => (i & 0xFF).ToString("X2")));
            Assert.Equal(0, (int)Host.Post("JaldeZo/WriteToCard", new { Data = data })["result"]);
            // The first 8 hex characters (bytes 0–3) stay FF, and the next 2032 must equal data;
            // the tail past byte 1020 is not compared.
            Assert.Equal("FFFFFFFF" + data, ((string)Get("JaldeZo/ReadFromCard")["resultData"]).Substring(0, 8 + 2032));
            // Shorter data changes only its own bytes.
            Assert.Equal(0, (int)Host.Post("JaldeZo/WriteToCard", new { Data = "A1B2" })["result"]);
            // "A1B2" overwrites bytes 4 and 5 only; data.Substring(4) drops the first two bytes'
            // hex and the rest must be unchanged.
            Assert.Equal("FFFFFFFFA1B2" + data.Substring(4), ((string)Get("JaldeZo/ReadFromCard")["resultData"]).Substring(0, 8 + 2032));
            // A card whose security code is not FFFF refuses the write; without a card nothing is read.
            File.WriteAllBytes(Path.Combine(dir, "mwic.bin"), new byte[1024]);
            // The refused write is reported as result -1, not as an exception code.
            Assert.Equal(-1, (int)Host.Post("JaldeZo/WriteToCard", new { Data = data })["result"]);
            File.Delete(Path.Combine(dir, "mwic.bin"));
            Assert.Equal("Cannot read card", (string)Get("JaldeZo/ReadFromCard")["exceptionMessage"]);
        }
    }
}
