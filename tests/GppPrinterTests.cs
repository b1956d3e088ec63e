/*
 * Tests GppPrinterClass.Print in two ways. With IsForPrint 1 it sends a receipt built by Receipt
 * to the printer, then reads back the text of the PDF the job produced. With IsForPrint 0 it
 * records which windows open. PrintToPdf notes the files already in the PDF folder before
 * printing, then polls for a new one, so each test's print must add its own PDF. The preview test
 * hands every window that opens to Dialogs.Answer, which closes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GppPrinter;
using Xunit;

namespace Tests
{
    // 004 on the default CUPS printer (cups-pdf, which writes ~/PDF) and, for previews, under Xvfb.
    public class GppPrinterTests
    {
        /// <summary>
        /// Fills the fields the tests look for, with Operator and Abonent left empty; tests take a
        /// fresh copy and change single fields.
        /// </summary>
        internal static GppReceipt Receipt(int isForPrint)
        {
            return new GppReceipt
            {
                IsForPrint = isForPrint, PrintCount = 1, ReceiptNo = "R4711", Date = "18.12.26", Kxm = "KXM-9",
                ApusID = "AP-77", FullName = "Aliyev Rashad", AbonCode = "AB-5", LastName = "Mammadova", Address = "Baku",
                Teller = "Kassa 3", Voen = "1234567", InvoiceCode = "INV-555", PaymentType = "Nagd",
                PayedAmount = "12.34", PayedAmountW = "on iki", Fee = "0.50", TotalAmount = "12.84", Operator = "", Abonent = ""
            };
        }

        // Prints and returns the text of the PDF that cups-pdf made of the job.
        internal static string PrintToPdf(Action print)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Remembering the earlier files means only a PDF that appears after print() counts, so
            // an older test's PDF is never read as this job's.
            var before = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
            print();
            // The folder is polled up to 120 times, 500 ms apart, which is about a minute before
            // giving up.
            for (int i = 0; i < 120; i++)
            {
                Thread.Sleep(500);
                var pdf = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.pdf").Except(before).FirstOrDefault() : null;
                if (pdf == null) continue;
                // The extra half second gives cups-pdf time to finish the file. A PDF that still
                // yields no text is found and read again on the next round.
                Thread.Sleep(500);
                // With "-" as the output file, pdftotext writes the text to standard output, which
                // is read here.
                var p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (text.Trim().Length > 0) return text;
            }
            throw new Exception("no PDF appeared in " + dir);
        }

        [Fact]
        public void Print_with_IsForPrint_1_prints_the_receipt_on_the_default_printer()
        {
            // Print must return an empty string. The amounts, given without a currency in Receipt,
            // must appear followed by AZN.
            string text = PrintToPdf(() => Assert.Equal("", new GppPrinterClass(Receipt(1)).Print()));
            foreach (string s in new[] { "12.34 AZN", "0.50 AZN", "12.84 AZN", "Aliyev Rashad", "INV-555", "KXM-9", "Ödənişin təyinatı:" })
                Assert.Contains(s, text);
        }

        [Fact]
        public void Operator_and_abonent_texts_without_a_later_space_are_cut_at_the_wrap_width()
        {
            var receipt = Receipt(1);
            receipt.Operator = "Kassa " + new string('O', 50);
            receipt.Abonent = "Abonent " + new string('A', 60);
            // Print runs on a pool thread and must end within 60 seconds, so a wrap loop that
            // never ends fails the test rather than hanging it. The run of 50 O's has no later
            // space, and only a run of 20 is required in the output.
            string text = PrintToPdf(() => Assert.True(System.Threading.Tasks.Task.Run(() => new GppPrinterClass(receipt).Print()).Wait(60000), "print hangs"));
            Assert.Contains(new string('O', 20), text);
        }

        [Fact]
        public void A_cancelled_receipt_prints_the_receipt_number_and_cancel_rows_instead_of_the_purpose()
        {
            var receipt = Receipt(1);
            receipt.CancelReceiptNo = "C1";
            receipt.CancelDate = "19.12.26";
            // With CancelReceiptNo and CancelDate set, the receipt number, the cancel date and its
            // label must appear, and the purpose label must not.
            string text = PrintToPdf(() => Assert.Equal("", new GppPrinterClass(receipt).Print()));
            foreach (string s in new[] { "R4711", "19.12.26", "Ləğv tarixi:", "12.34 AZN" })
                Assert.Contains(s, text);
            Assert.DoesNotContain("Ödənişin təyinatı:", text);
        }

        [Fact]
        public void Print_with_another_IsForPrint_shows_the_printer_name_then_the_preview()
        {
            // Each window is closed as soon as the timer sees it. There must be exactly two, a
            // MessageBoxForm and then a PrintPreviewDialog, in that order.
            var shown = Dialogs.Answer(() => new GppPrinterClass(Receipt(0)).Print(), f => f.Close());
            Assert.Equal(new[] { "MessageBoxForm", "PrintPreviewDialog" }, shown);
        }
    }
}
