/*
 * Tests the NFC card calls against readers simulated as text files. Each test gets its own empty
 * temporary folder, named through PCSC_READERS_DIR, and writes reader files whose UID, AID, CC and
 * NDEF lines describe the tag. A reader with no tag, a tag with no UID, a changed application ID
 * and a shrunken NDEF file each drive a failure path. The Host collection keeps these tests from
 * running alongside the others in it, since the variable is process-wide.
 */
using System;
using System.IO;
using SmartCardGasNfcIxrolio;
using Xunit;

namespace Tests
{
    // 006 over the PC/SC stand-in: readers are files in the folder PCSC_READERS_DIR names.
    [Collection("Host")]
    public class SmartCardGasNfcTests : IDisposable
    {
        /// <summary>
        /// These are the tag lines the tests share, without a UID. Tests change the application ID
        /// or the NDEF size by string replacement.
        /// </summary>
        const string Tag = "AID=D2760000850101\nCC=000F20003B00340406E10408000000\nNDEF=0000\n";
        /// <summary>
        /// A fresh GUID for each instance keeps every test's readers apart.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "pcsc-" + Guid.NewGuid().ToString("N"));

        public SmartCardGasNfcTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("PCSC_READERS_DIR", dir);
        }

        public void Dispose()
        {
            // The recursive delete removes the reader files as well.
            Directory.Delete(dir, true);
        }

        void Reader(string name, string content)
        {
            File.WriteAllText(Path.Combine(dir, name), content);
        }

        [Fact]
        public void GetCardList_lists_only_readers_whose_tag_answers_the_uid()
        {
            Reader("Reader A", "UID=04A1B2C3D4E5F6\n" + Tag);
            // An empty file stands for a reader with no tag, and Reader C's tag lacks a UID, so
            // neither is listed.
            Reader("Reader B", "");
            Reader("Reader C", Tag);
            Assert.Equal(new[] { "Reader A" }, SmartCardGasNfc.GetCardList());
        }

        [Fact]
        public void GetSerialNumber_gives_the_uid_as_hex_and_nothing_without_a_tag()
        {
            // The lower-case UID comes back upper case. An empty reader gives an empty string, and
            // a reader with no file throws.
            Reader("Reader A", "UID=04a1b2c3d4e5f6\n" + Tag);
            Reader("Empty", "");
            Assert.Equal("04A1B2C3D4E5F6", SmartCardGasNfc.GetSerialNumber("Reader A"));
            Assert.Equal("", SmartCardGasNfc.GetSerialNumber("Empty"));
            Assert.ThrowsAny<Exception>(() => SmartCardGasNfc.GetSerialNumber("Missing"));
        }

        [Fact]
        public void WriteFiles_then_ReadFiles_gives_the_same_files_back()
        {
            Reader("Reader A", "UID=04A1B2C3D4E5F6\n" + Tag);
            // Files of 5, 9 and 300 bytes must come back equal and in the same order.
            var files = new[] { "0102030405", "A0B1C2D3E4F5060708", new string('7', 600) };
            SmartCardGasNfc.WriteFiles("Reader A", files);
            Assert.Equal(files, SmartCardGasNfc.ReadFiles("Reader A"));
        }

        [Fact]
        public void A_tag_that_refuses_the_select_fails_read_and_write()
        {
            // Only the AID contains 0101, so this changes just the last byte of the application
            // ID, which the select then refuses.
            Reader("Reader A", "UID=04A1B2C3D4E5F6\n" + Tag.Replace("0101", "0100"));
            var ex = Assert.Throws<Exception>(() => SmartCardGasNfc.ReadFiles("Reader A"));
            Assert.Equal("Error during 'select tag application'", ex.Message);
            ex = Assert.Throws<Exception>(() => SmartCardGasNfc.WriteFiles("Reader A", new[] { "01" }));
            Assert.Equal("Error during 'select tag application'", ex.Message);
        }

        [Fact]
        public void Files_larger_than_the_ndef_file_are_refused()
        {
            // Lowers the value after file ID E104 from 0800 to 0010, so a 20-byte file no longer
            // fits.
            Reader("Reader A", "UID=04A1B2C3D4E5F6\n" + Tag.Replace("E1040800", "E1040010"));
            var ex = Assert.Throws<Exception>(() => SmartCardGasNfc.WriteFiles("Reader A", new[] { new string('1', 40) }));
            Assert.Equal("Error while writing to card", ex.Message);
        }
    }
}
