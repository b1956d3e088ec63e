/*
 * Exercises the NORLABEX prepayment library end to end. Each token call's result XML is parsed by
 * Tokens into an error code and its 20-digit tokens, and the return-token calls are compared with
 * one another. A card image is made either by encryptSmartCardReturnData or by CardImage, then
 * deciphered by hand with TripleDES or read back through decryptSmartCardReturnData. Util,
 * TripleDES and Mwic_32 helpers are also checked on their own. The class is in the Host
 * collection, which xUnit never runs in parallel with SmartCardGasNfcTests; both classes set
 * process-wide environment variables.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using NORLABEX;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class NorlabexTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own
        /// KFPrepayment.
        /// </summary>
        readonly KFPrepayment kf = new KFPrepayment();
        /// <summary>
        /// Meter is the meter number every call uses unless a test swaps in 660011009999 to show
        /// that a result depends on it.
        /// </summary>
        const string Meter = "660011001234", Sgc = "999910";

        /// <summary>
        /// Parses from the first &lt;result&gt; tag onward, so any text before it in the answer is
        /// ignored. The explicit int cast reads errorCode, and the tokens are returned in document
        /// order.
        /// </summary>
        static string[] Tokens(string xml, out int errorCode)
        {
            XElement result = XElement.Parse(xml.Substring(xml.IndexOf("<result>")));
            errorCode = (int)result.Element("errorCode");
            return result.Element("tokens").Elements("token").Select(t => t.Value).ToArray();
        }

        [Fact]
        public void Every_token_call_returns_the_result_xml_with_tokens_from_its_inputs()
        {
            // Each entry takes the meter number so the loop can call it twice, with all other
            // inputs equal. calls[1] is the key change and calls[13] the logoff return token, and
            // both are used again after the loop.
            var calls = new Func<string, string>[]
            {
                m => kf.getCreditToken(m, Sgc, 1, 2, 255, 7, 1, 5000),
                m => kf.getKeyChangeToken(m, Sgc, 1, 2, 255, 7, "999911", 2, 3, 255, 8),
                m => kf.getClearBalanceToken(m, Sgc, 1, 2, 255, 7, 2),
                m => kf.getClearEventToken(m, Sgc, 1, 2, 255, 7, 3),
                m => kf.getMaxPowerLimitToken(m, Sgc, 1, 2, 255, 7, 4, 0, "261218", new[] { 5000, 3000 }, new[] { 6, 18 }),
                m => kf.getSingleTariffToken(m, Sgc, 1, 2, 255, 7, 5, "261218", 0, 30, 120),
                m => kf.getStepTariffToken(m, Sgc, 1, 2, 255, 7, 6, "261218", 0, 30, new[] { 100, 150 }, new[] { 200 }, new[] { 1 }),
                m => kf.getTOUTariffToken(m, Sgc, 1, 2, 255, 7, 7, "261218", 0, 30, new[] { 80, 120 }, new[] { 700, 2300 }),
                m => kf.getFriendModeToken(m, Sgc, 1, 2, 255, 7, 8, 1, new[] { 8, 20 }, new[] { 6, 7 }, 3),
                m => kf.getChangeMeterModeToken(m, Sgc, 1, 2, 255, 7, 9, 1),
                m => kf.getSetCreditAmountLimitOrOverdrawAmountLimitToken(m, Sgc, 1, 2, 255, 7, 10, 0, 900),
                m => kf.getFriendHolidayToken(m, Sgc, 1, 2, 255, 7, 11, 1, new[] { "1225" }),
                m => kf.getResetToken(m, Sgc, 1, 2, 255, 7, 12),
                m => kf.generateLogoffReturnToken(m, Sgc, 1, 2, 255, 7, 13),
            };
            foreach (var call in calls)
            {
                int code;
                string[] tokens = Tokens(call(Meter), out code);
                Assert.Equal(0, code);
                Assert.NotEmpty(tokens);
                Assert.All(tokens, t => Assert.Matches("^[0-9]{20}$", t));
                // Swapping only the meter number must change the token list, so every call's
                // tokens depend on it.
                Assert.NotEqual(tokens, Tokens(call("660011009999"), out code));
            }
            int c;
            // The reset token gets the same arguments as calls[13], yet it must differ from the
            // logoff return token.
            Assert.NotEqual(Tokens(kf.getResetToken(Meter, Sgc, 1, 2, 255, 7, 13), out c), Tokens(calls[13](Meter), out c));
            // The key change call answers with two tokens, unlike the single token of the test
            // call below.
            Assert.Equal(2, Tokens(calls[1](Meter), out c).Length);
            Assert.Single(Tokens(kf.getTestToken(1, 0), out c));
        }

        [Fact]
        public void A_failing_token_call_gives_its_error_code_and_no_tokens()
        {
            int code;
            // An empty meter number gives errorCode 1 with an empty tokens list, and so does a
            // test token with -1 as its first argument.
            Assert.Empty(Tokens(kf.getCreditToken("", Sgc, 1, 2, 255, 7, 1, 5000), out code));
            Assert.Equal(1, code);
            Assert.Empty(Tokens(kf.getTestToken(-1, 0), out code));
            Assert.Equal(1, code);
        }

        [Fact]
        public void Return_token_calls_return_the_token_library_answer()
        {
            // The three return-token calls take identical inputs and must give the same 20-digit
            // answer. Changing only the last digit of the input token must change that answer.
            string answer = kf.getReturnToken(Meter, Sgc, 1, 2, 255, 7, "12345678901234567890");
            Assert.Matches("^[0-9]{20}$", answer);
            Assert.Equal(answer, kf.resolveReturnToken(Meter, Sgc, 1, 2, 255, 7, "12345678901234567890"));
            Assert.Equal(answer, kf.decryptReturnToken(Meter, Sgc, 1, 2, 255, 7, "12345678901234567890"));
            Assert.NotEqual(answer, kf.getReturnToken(Meter, Sgc, 1, 2, 255, 7, "12345678901234567891"));
        }

        [Fact]
        public void encryptSmartCardReturnData_gives_the_hex_card_image_of_its_inputs()
        {
            // Every argument is fixed except the customer number, so the test can show that the
            // image depends on it. The thirteenth argument, 112233445566, is also what the card
            // key below is derived from.
            Func<string, string> image = customer => kf.encryptSmartCardReturnData(0, 0xF0AC, 0x66, Meter, customer, "0001", 5000, 1,
                100, "261218", "7", "0102", "112233445566", 2, new[] { "11111111111111111111", "22222222222222222222" });
            string a = image("1122334455");
            // 912 upper-case hex digits are 456 bytes, which is 57 whole 8-byte cipher blocks.
            Assert.Matches("^[0-9A-F]{912}$", a);
            Assert.NotEqual(a, image("5544332211"));
            // Deciphered with the card key, each field is bytes where ParseDataToXML reads it (card offset 4 on).
            byte[] key = Mwic_32.hexStrToCharArray(Util.getPSCPwd("112233445566")), card = Mwic_32.hexStrToCharArray(a);
            // Deciphers block by block: card.Length / 8 blocks of 8 bytes each go through
            // TripleDES.decryptMode with the same key. The bytes become chars so the Util string
            // helpers can work on them.
            string plain = string.Concat(Enumerable.Range(0, card.Length / 8).SelectMany(i => TripleDES.decryptMode(key, card.Skip(i * 8).Take(8).ToArray())).Select(b => (char)b));
            string hex = Util.strToHexStr(plain);
            // Hex offsets are twice byte offsets. The image starts with 0xF0AC and 0x66 as passed,
            // and hex 62 (byte 31) holds 01 00, then 0x64 from the argument 100, then the date
            // 261218.
            Assert.Equal("F0AC66", hex.Substring(0, 6));
            Assert.Equal("01000064261218", hex.Substring(62, 14));
            // Byte 96 on holds 0102 as passed, an FF byte, then 02.
            Assert.Equal("0102FF02", hex.Substring(192, 8));
            // Bytes 364 to 409 (46 bytes) are covered by the two-byte CS_2Byte sum stored right
            // after them, at bytes 410 and 411.
            Assert.Equal(Util.CS_2Byte(plain.Substring(364, 46)), plain.Substring(410, 2));
            // Bytes 412 to 421 hold the six bytes of 112233445566, then their two-byte checksum,
            // then FF FF.
            Assert.Equal("112233445566" + Util.strToHexStr(Util.CS_2Byte(Util.hexStrToStr("112233445566"))) + "FFFF", hex.Substring(824, 20));
        }

        // A card image (hex) as ParseDataToXML reads it, with the meter's block enciphered under the meter key.
        static string CardImage(string meterNo, string header, string monthChecksumFix = null)
        {
            // 2048 hex digits make a 1024-byte image. Every byte not written below stays FF, which
            // is how unset fields and the second month's blank billing date come about.
            char[] hex = Enumerable.Repeat('F', 2048).ToArray();
            Action<int, string> put = (offset, value) => value.CopyTo(0, hex, offset, value.Length);
            // Hex 0 to 13 hold a fixed 92231091 followed by the six-digit header; the passing
            // tests use F0AC66.
            put(0, "92231091" + header);
            // Twenty-digit IDs are stored with their bytes reversed, so 00000000660011001234 is
            // written as 34 12 00 11 00 66 00 00 00 00. The meter ID written here is fixed,
            // whatever meterNo is.
            put(14, Util.strToHexStr(Util.reverseStr(Util.hexStrToStr("00000000660011001234"))));
            put(34, Util.strToHexStr(Util.reverseStr(Util.hexStrToStr("00000000001122334455"))));
            // The 0064 at hex 74 is read back as lastRechargeAmount 100.
            put(54, "0100"); put(58, "000000001388"); put(70, "0100"); put(74, "0064"); put(78, "261218");
            put(84, Util.strToHexStr(Util.reverseStr(Util.hexStrToStr("00000000000000000007"))));
            put(200, "0102F002");
            put(224, "1111111111111111111122222222222222222222");
            // Hex 928 starts the meter's block. The billing date 261130235959 is stored reversed
            // and read back as 20261130235959.
            put(928, Util.strToHexStr(Util.reverseStr(Util.hexStrToStr("261130235959"))));
            // The month values asserted in the decrypt test, such as 123.45, 100, 3 and 0.95, come
            // from these fields.
            put(940, "00012345" + "00002710" + "000003E8" + "000150" + "000020" + "00001000" + "00002000" + "00000300" + "00000400"
                + "00000064" + "000000C8" + "0003" + "0001" + "0950");
            // Takes the 988 hex digits from 928 on, which are 494 bytes, as a char string and
            // appends a two-byte checksum, making 496 bytes. A test may pass monthChecksumFix to
            // store a wrong checksum instead.
            string block = Util.hexStrToStr(new string(hex, 928, 988));
            block += monthChecksumFix ?? Util.CS_2Byte(block);
            var key = new StringBuilder();
            // The block key is derived from meterNo together with the same Sgc and numbers the
            // decrypt calls pass, so a different meter here yields a different key.
            Util.getCurTokenKey(101, meterNo, Sgc, 1, 2, 255, 7, 1, key);
            // The enciphered block overwrites the plain one in place, starting at hex 928.
            put(928, Util.strToHexStr(Util.getICCardKey(block, key.ToString())));
            return new string(hex);
        }

        [Fact]
        public void decryptSmartCardReturnData_gives_back_the_fields_of_the_card()
        {
            // Substring(38) skips the first 38 characters of the answer so that XElement.Parse
            // starts at the root element.
            XElement card = XElement.Parse(kf.decryptSmartCardReturnData(Meter, Sgc, 1, 2, 255, 7, CardImage(Meter, "F0AC66")).Substring(38));
            Assert.Equal("00000000660011001234", card.Element("block1").Element("meterID").Value);
            Assert.Equal("00000000001122334455", card.Element("block1").Element("customerID").Value);
            Assert.Equal("100", card.Element("block1").Element("lastRechargeAmount").Value);
            // block3 joins the two stored tokens with a comma.
            Assert.Equal("11111111111111111111,22222222222222222222", card.Element("block3").Element("token").Value);
            XElement month = card.Element("block7").Element("LastMonth1");
            Assert.Equal("20261130235959", month.Element("billingDate").Value);
            Assert.Equal("123.45", month.Element("activeEnergyImport").Value);
            Assert.Equal("100", month.Element("takaRecharged").Value);
            Assert.Equal("3", month.Element("numberOfPowerFailures").Value);
            Assert.Equal("0.95", month.Element("monthAveragePowerFactor").Value);
            // LastMonth2 still holds the FF fill, which is not a valid date, so its billingDate
            // comes back empty.
            Assert.Equal("", card.Element("block7").Element("LastMonth2").Element("billingDate").Value);
        }

        [Fact]
        public void The_meter_block_is_only_read_with_the_right_key_and_checksum_and_only_from_a_valid_header()
        {
            Func<string, string, string> billingDate = (meter, image) => XElement.Parse(kf.decryptSmartCardReturnData(meter, Sgc, 1, 2, 255, 7, image)
                .Substring(38)).Element("block7").Element("LastMonth1").Element("billingDate").Value;
            // The block is enciphered for Meter but read for another meter, so its month is not
            // read and the billing date is empty.
            Assert.Equal("", billingDate("660011009999", CardImage(Meter, "F0AC66")));
            // A checksum of two zero bytes in place of the real one also leaves the block unread.
            Assert.Equal("", billingDate(Meter, CardImage(Meter, "F0AC66", "\0\0")));
            // With F0AD66 or F0AC67 as the header, the two answers are equal and meterID is left
            // as the raw FF fill.
            string blank = kf.decryptSmartCardReturnData(Meter, Sgc, 1, 2, 255, 7, CardImage(Meter, "F0AD66"));
            Assert.Contains("<meterID>FFFFFFFFFFFFFFFFFFFF</meterID>", blank);
            Assert.Equal(blank, kf.decryptSmartCardReturnData(Meter, Sgc, 1, 2, 255, 7, CardImage(Meter, "F0AC67")));
        }

        [Fact]
        public void Util_rules_for_checksum_dates_and_padding()
        {
            // CS_2Byte sums the char codes into two big-endian bytes: 0xFF + 0x03 = 0x0102. In the
            // second case 512 × 0x80 = 0x10000, which wraps to zero.
            Assert.Equal("\u0001\u0002", Util.CS_2Byte("\u00FF\u0003"));
            Assert.Equal("\0\0", Util.CS_2Byte(new string('\u0080', 512)));
            // The twelve digits end with day, month and year. 31 December is valid, day 32 is not,
            // and the FF fill is rejected.
            Assert.True(Util.isValidDate("595923311226"));
            Assert.False(Util.isValidDate("595923321126"));
            Assert.False(Util.isValidDate("FFFFFFFFFFFF"));
            // fullWithStr pads on the left with as many characters of the pad string as needed,
            // here five F's to reach length 7. fullWith pads with a single char in the same way.
            Assert.Equal("FFFFFab", Util.fullWithStr("ab", "FF", 7, true));
            Assert.Equal("0012", Util.fullWith("12", '0', 4, true));
        }

        [Fact]
        public void TripleDES_encryptMode_and_decryptMode_round_trip()
        {
            // 48 hex digits make a 24-byte key, which is three 8-byte DES keys.
            byte[] key = Util.hexStrToStr("0123456789ABCDEF23456789ABCDEF01456789ABCDEF0123").Select(c => (byte)c).ToArray();
            byte[] plain = { 1, 2, 3, 4, 5, 6, 7, 8 };
            // The input is one 8-byte block, the DES block size.
            byte[] cipher = TripleDES.encryptMode(key, plain);
            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, TripleDES.decryptMode(key, cipher));
        }

        [Fact]
        public void Mwic_32_writes_the_card_from_offset_4_and_reads_it_back()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Mwic_32 reads its card from the file this variable names. Being in the Host
                // collection keeps other Host tests from running while it is changed.
                Environment.SetEnvironmentVariable("MWIC_CARD_FILE", file);
                // 1016 bytes written as hex, with values (i × 7) & 0xFF, so neighbouring byte
                // positions differ.
                string data = string.Concat(Enumerable.Range(0, 1016).Select(i => ((i * 7) & 0xFF).ToString("X2")));
                Assert.True(Mwic_32.WriteCard("FFFF", data));
                // ReadCard returns the whole card while the data sits from offset 4, so the first
                // four bytes are skipped before comparing.
                Assert.Equal(Mwic_32.hexStrToCharArray(data), Mwic_32.ReadCard().Skip(4).Take(1016).ToArray());
                File.Delete(file);
                // With the card file gone, the write reports failure instead of throwing.
                Assert.False(Mwic_32.WriteCard("FFFF", data));
            }
            finally
            {
                // Runs even when an assertion fails; File.Delete does nothing when the file was
                // already removed above.
                File.Delete(file);
            }
        }
    }
}
