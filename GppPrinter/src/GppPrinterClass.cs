/*
 * Renders one receipt from a GppReceipt onto a print page. It either sends the page straight to
 * the printer or opens a preview, depending on IsForPrint. The constructor hooks
 * printDoc_PrintPage to the PrintDocument, so print() and preview() both draw through that single
 * handler. The handler repeats the whole receipt PrintCount times down one page. It keeps two
 * vertical cursors: one for the left column and one for a right column that starts at the middle
 * of the margin area. Long values are broken into lines by inline word-wrap loops and by
 * printString, and the amounts pass through completeNumberFormat before they are drawn.
 */
using System;

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GppPrinter {
    /// <summary>
    /// Each instance owns one receipt and one PrintDocument, so every receipt to print needs its
    /// own GppPrinterClass.
    /// </summary>
    public class GppPrinterClass {
		GppReceipt gppReceipt;
		/// <summary>
		/// Shared by print() and preview(). Its PrintPage event is wired once in the constructor,
		/// so every print or preview run raises printDoc_PrintPage.
		/// </summary>
		private PrintDocument printDoc = new PrintDocument();
		private PageSettings pgSettings = new PageSettings();

        /// <summary>
        /// Stores the receipt that the PrintPage handler reads each time a page is drawn. The
        /// subscription made here is the only link between the document and the drawing code.
        /// </summary>
        public GppPrinterClass(GppReceipt gppReceipt) {
			this.gppReceipt = gppReceipt;
			printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
		}

		/// <summary>
		/// Any IsForPrint value other than 1, including 0, opens the preview instead of printing.
		/// The method always returns an empty string.
		/// </summary>
		public string Print() {
			if (gppReceipt.IsForPrint == 1) {
				print();
			} else {
				preview();
			}
			return "";
		}

		/// <summary>
		/// Prints to the printer already named in printDoc.PrinterSettings. The PrintDialog is
		/// handed the document but is not shown here, so the user chooses nothing.
		/// </summary>
		public void print() {
			PrintDialog printDialog = new PrintDialog();
			string printerName = printDoc.PrinterSettings.PrinterName;
			// Printer names that contain EPSON, in any letter case, get a custom paper 800 wide
			// and 500 per copy plus 100 tall, in the hundredths of an inch that PaperSize uses.
			// For PrintCount 2 this gives 800 by 1100.
			if (printerName.ToUpper().IndexOf("EPSON") != -1) {
				PaperSize paperSize = new PaperSize("Check", 800, 500 * gppReceipt.PrintCount + 100);
				printDoc.DefaultPageSettings.PaperSize = paperSize;
			}

			// Margins take left, right, top and bottom in that order. The page handler starts each
			// copy 70 above MarginBounds.Top, so the first copy begins at y 50.
			printDoc.DefaultPageSettings.Margins = new Margins(20, 60, 120, 10);
			
			printDoc.PrinterSettings.Copies = 1;
			printDialog.Document = printDoc;
			printDoc.Print();
		}

		/// <summary>
		/// Shows the printer name in a message box, and a second box when the name contains EPSON,
		/// before the modal preview opens. No paper size or margins are set here, so the preview
		/// uses whatever page settings printDoc already has.
		/// </summary>
		public void preview() {
			PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
			printPreviewDialog.Document = printDoc;
			string printerName = printDoc.PrinterSettings.PrinterName;
			MessageBox.Show(printerName);
			if(printerName.ToUpper().IndexOf("EPSON") != -1) {
				MessageBox.Show("printer-Epson");
			}
			printPreviewDialog.ShowDialog();
			printPreviewDialog.Dispose();
		}

		/// <summary>
		/// Draws every copy in a single call and never sets HasMorePages, so the whole output is
		/// one page.
		/// </summary>
		private void printDoc_PrintPage(object sender, PrintPageEventArgs e) {
			Font printFont = new Font("Times New Roman", 10);
			Font titleFont = new Font("Times New Roman", 10, FontStyle.Bold);
			// middle is the horizontal middle of the margin area. It is the
			// x where the right-hand payment column starts and where the vertical divider is
			// drawn. With margins of 20 and 60 on 800-wide paper it is (20+740)/2 = 380.
			int middle = (e.MarginBounds.Left + e.MarginBounds.Right) / 2;
			int topMargin = e.MarginBounds.Top - 70;
			int valueOffset = 100;
			int lineHeight = 15;
			int rightValueOffset = 140;
			int numberBoxLeft = 200;
			// line is the y cursor of the left column and line1 that of the right column. blockTop
			// remembers where a block began so the middle divider can be drawn from there.
			int line = 0;
			int line1 = 0;
			string s = "";
			int blockTop = 0;
			for (int i = 0; i < gppReceipt.PrintCount; i++) {
				line = topMargin;
				// The number and date box moves left by 7 units per date character plus 30. A
				// 19-character date with a right edge of 740 gives 740-133-30 = 577.
				numberBoxLeft = e.MarginBounds.Right - gppReceipt.Date.Length * 7 - 30;
				e.Graphics.DrawLine(new Pen(Brushes.Black), e.MarginBounds.Left, line, e.MarginBounds.Right, line);
				e.Graphics.DrawString(gppReceipt.Header1, titleFont, Brushes.Black,
				e.MarginBounds.Left, line);
				// A cancelled receipt moves the box 20 further left, shows Header3 with the cancel
				// number 8 units lower, and ends the separator at the box. A normal receipt shows
				// Header2 with ReceiptNo and draws a full-width separator.
				if (gppReceipt.CancelReceiptNo != null && !gppReceipt.CancelReceiptNo.Equals("")) {
					numberBoxLeft -= 20;
					s = gppReceipt.Header3 + gppReceipt.CancelReceiptNo;
					e.Graphics.DrawString(s, printFont, Brushes.Black,
					numberBoxLeft + 5, line + 8);
					line += lineHeight;
					e.Graphics.DrawLine(new Pen(Brushes.Black), e.MarginBounds.Left, line, numberBoxLeft, line);
				} else {
					s = gppReceipt.Header2 + gppReceipt.ReceiptNo;
					e.Graphics.DrawString(s, printFont, Brushes.Black,
					numberBoxLeft + 5, line);
					line += lineHeight;
					e.Graphics.DrawLine(new Pen(Brushes.Black), e.MarginBounds.Left, line, e.MarginBounds.Right, line);
				}
				// Kxm always starts the line. A null PaymentReceiverName is skipped, but an empty
				// one still adds the dash. The tax number is added in brackets only when it has
				// text.
				s = gppReceipt.Kxm;
				if (gppReceipt.PaymentReceiverName != null)
					s += "-" + gppReceipt.PaymentReceiverName;
				if (gppReceipt.PaymentReceiverTaxNumber != null && !gppReceipt.PaymentReceiverTaxNumber.Equals(""))
					s += " (" + gppReceipt.PaymentReceiverTaxNumber + ")";
				e.Graphics.DrawString(s, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				s = gppReceipt.Date;
				// The date appears in the top box only for normal receipts; a cancelled receipt
				// shows it later in the right column next to DateL.
				if (gppReceipt.CancelReceiptNo == null || gppReceipt.CancelReceiptNo.Equals(""))
					e.Graphics.DrawString(s, printFont, Brushes.Black,
					numberBoxLeft + 5, line);
				line += lineHeight;
				e.Graphics.DrawLine(new Pen(Brushes.Black), numberBoxLeft, topMargin, numberBoxLeft, line);
				e.Graphics.DrawLine(new Pen(Brushes.Black), e.MarginBounds.Left, line, e.MarginBounds.Right, line);

				// Both columns start at this y. blockTop keeps it so the divider can later run from
				// here to the bottom of the taller column.
				blockTop = line;
				line1 = line;
				
				//abonent melumatlari
				e.Graphics.DrawString(gppReceipt.Header4, titleFont, Brushes.Black,
				e.MarginBounds.Left, line);
				line += lineHeight;
				e.Graphics.DrawString(gppReceipt.ApusIDL, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				e.Graphics.DrawString(gppReceipt.ApusID, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;
				
				s = gppReceipt.FullName;
				// n is the maximum number of characters per line for the left-column wraps. Each
				// pass cuts at the last space within the first n characters, draws up to and
				// including that space, and moves down a line. Example with n=30: a 45-character
				// name whose last space before index 30 is at index 24 draws 25 characters, and
				// the remaining 20 fit and are drawn after the loop.
				int n = 30;
				e.Graphics.DrawString(gppReceipt.FullNameL, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				while(s != null) {
					if(n >= s.Length) {
						break;
					}
					int n1 = s.Substring(0, n).LastIndexOf(" ");
					// When there is no space in the first n characters, the value is cut at
					// exactly n characters.
					if (n1 == -1) n1 = n;
					if (n1 >= s.Length) {
						break;
					}
					e.Graphics.DrawString(s.Substring(0, n1+1), printFont, Brushes.Black, e.MarginBounds.Left + valueOffset, line);
					s = s.Substring(n1+1);
					line += lineHeight;
				}
				e.Graphics.DrawString(s, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;
				e.Graphics.DrawString(gppReceipt.Header5, titleFont, Brushes.Black,
				e.MarginBounds.Left, line);
				line += lineHeight;
				e.Graphics.DrawString(gppReceipt.AbonCodeTitle + ":", printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				e.Graphics.DrawString(gppReceipt.AbonCode, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;

				e.Graphics.DrawString(gppReceipt.LastNameL, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				// n is still 30 here. The same value is shared by every left-column wrap until it
				// is reset to 40 for the footer.
				s = gppReceipt.LastName;
				while (s != null) {
					if (n >= s.Length) {
						break;
					}
					int n1 = s.Substring(0, n).LastIndexOf(" ");
					if (n1 == -1) n1 = n;
					if (n1 >= s.Length) {
						break;
					}
					e.Graphics.DrawString(s.Substring(0, n1 + 1), printFont, Brushes.Black, e.MarginBounds.Left + valueOffset, line);
					s = s.Substring(n1+1);
					line += lineHeight;
				}
				e.Graphics.DrawString(s, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;

				e.Graphics.DrawString(gppReceipt.AddressL, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				s = gppReceipt.Address;
				while (s != null) {
					if (n >= s.Length) {
						break;
					}
					int n1 = s.Substring(0, n).LastIndexOf(" ");
					if (n1 == -1) n1 = n;
					if (n1 >= s.Length) {
						break;
					}
					e.Graphics.DrawString(s.Substring(0, n1+1), printFont, Brushes.Black, e.MarginBounds.Left + valueOffset, line);
					s = s.Substring(n1+1);
					line += lineHeight;
				}
				e.Graphics.DrawString(s, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;
				// The UserVoen row is drawn only when it has text, so an empty value takes no
				// vertical space.
				if (gppReceipt.UserVoen != null && !gppReceipt.UserVoen.Equals("")) {
					e.Graphics.DrawString(gppReceipt.UserVoenL, printFont, Brushes.Black,
					e.MarginBounds.Left, line);
					
					e.Graphics.DrawString(gppReceipt.UserVoen, printFont, Brushes.Black,
					e.MarginBounds.Left + valueOffset, line);
					line += lineHeight;
				}
				// When ServicePoint is empty, the whole block is left out, Header6 included.
				if (gppReceipt.ServicePoint != null && !gppReceipt.ServicePoint.Equals("")) {
					e.Graphics.DrawString(gppReceipt.Header6, titleFont, Brushes.Black,
					e.MarginBounds.Left, line);
					line += lineHeight;

					e.Graphics.DrawString(gppReceipt.ServicePointL, printFont, Brushes.Black,
					e.MarginBounds.Left, line);
					s = gppReceipt.ServicePoint;
					while (s != null) {
						if (n >= s.Length) {
							break;
						}
						int n1 = s.Substring(0, n).LastIndexOf(" ");
						if (n1 == -1) n1 = n;
						if (n1 >= s.Length) {
							break;
						}
						e.Graphics.DrawString(s.Substring(0, n1+1), printFont, Brushes.Black, e.MarginBounds.Left + valueOffset, line);
						s = s.Substring(n1+1);
						line += lineHeight;
					}
					e.Graphics.DrawString(s, printFont, Brushes.Black,
					e.MarginBounds.Left + valueOffset, line);
					line += lineHeight;
				}
				e.Graphics.DrawString(gppReceipt.Header7, titleFont, Brushes.Black,
				e.MarginBounds.Left, line);
				line += lineHeight;
				e.Graphics.DrawString(gppReceipt.TellerL, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				s = gppReceipt.Teller;
				while (s != null) {
					if (n >= s.Length) {
						break;
					}
					int n1 = s.Substring(0, n).LastIndexOf(" ");
					if (n1 == -1) n1 = n;
					if (n1 >= s.Length) {
						break;
					}
					e.Graphics.DrawString(s.Substring(0, n1+1), printFont, Brushes.Black, e.MarginBounds.Left + valueOffset, line);
					s = s.Substring(n1+1);
					line += lineHeight;
				}
				e.Graphics.DrawString(s, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;
				e.Graphics.DrawString(gppReceipt.VoenL, printFont, Brushes.Black,
				e.MarginBounds.Left, line);
				
				e.Graphics.DrawString(gppReceipt.Voen, printFont, Brushes.Black,
				e.MarginBounds.Left + valueOffset, line);
				line += lineHeight;
				//odenis melumat blogu
				e.Graphics.DrawString(gppReceipt.Header8, titleFont, Brushes.Black,
				middle, line1);
				line1 += lineHeight;
				e.Graphics.DrawString(gppReceipt.PayedAmountL, printFont, Brushes.Black,
				middle, line1);

				// completeNumberFormat returns its input unchanged, so the amount prints exactly
				// as stored, followed by the currency code.
				e.Graphics.DrawString(completeNumberFormat(gppReceipt.PayedAmount) + " AZN", printFont, Brushes.Black,
				middle + rightValueOffset, line1);
				line1 += lineHeight;
				
				e.Graphics.DrawString(gppReceipt.PayedAmountWL, printFont, Brushes.Black,
				middle, line1);
				if (gppReceipt.PayedAmountW.Contains("I")) gppReceipt.PayedAmountW = gppReceipt.PayedAmountW.Replace("I", "İ");
				// Text longer than 24 characters (length*10 > 240) is split at the first space at
				// or after index 18, and the trimmed remainder goes on a second line. If no space
				// follows index 18, the text stays on one line. The length test also guarantees at
				// least 25 characters, so the IndexOf start of 18 is always in range.
				if (gppReceipt.PayedAmountW.Length * 10 > 240 && gppReceipt.PayedAmountW.IndexOf(' ', 18) != -1) {
					e.Graphics.DrawString(gppReceipt.PayedAmountW.Substring(0, gppReceipt.PayedAmountW.IndexOf(' ', 18)), printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
					e.Graphics.DrawString(gppReceipt.PayedAmountW.Substring(gppReceipt.PayedAmountW.IndexOf(' ', 18)).Trim(), printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				} else {
					e.Graphics.DrawString(gppReceipt.PayedAmountW, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				}
				if (gppReceipt.Fee != null && !gppReceipt.Fee.Equals("")) {
					e.Graphics.DrawString(gppReceipt.FeeL, printFont, Brushes.Black,
					middle, line1);
					
					e.Graphics.DrawString(completeNumberFormat(gppReceipt.Fee) + " AZN", printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				}

				if (gppReceipt.TotalAmount != null && !gppReceipt.TotalAmount.Equals("")) {
					e.Graphics.DrawString(gppReceipt.TotalAmountL, printFont, Brushes.Black,
					middle, line1);
					
					e.Graphics.DrawString(completeNumberFormat(gppReceipt.TotalAmount) + " AZN", printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				}
				if (gppReceipt.SmartAmount != null && !gppReceipt.SmartAmount.Equals("")) {
					e.Graphics.DrawString(gppReceipt.SmartAmountL, printFont, Brushes.Black,
					middle, line1);
					
					e.Graphics.DrawString(completeNumberFormat(gppReceipt.SmartAmount) + gppReceipt.SmartAmountL1, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				}
				// The SmartUnits row reuses the SmartAmountL label and adds the SmartUnitsL1
				// suffix to the value.
				if (gppReceipt.SmartUnits != null && !gppReceipt.SmartUnits.Equals("")) {
					e.Graphics.DrawString(gppReceipt.SmartAmountL, printFont, Brushes.Black,
					middle, line1);
					
					e.Graphics.DrawString(completeNumberFormat(gppReceipt.SmartUnits) + gppReceipt.SmartUnitsL1, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				}
				// A cancelled receipt shows the invoice code, then a gap of two line heights, then
				// the receipt number, the date, the pending-cancel date and the cancel date, in
				// place of the service details.
				if (gppReceipt.CancelReceiptNo != null && !gppReceipt.CancelReceiptNo.Equals("")) {
					e.Graphics.DrawString(gppReceipt.InvoiceCodeL, printFont, Brushes.Black,
					middle, line1);
					
					e.Graphics.DrawString(gppReceipt.InvoiceCode, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight * 2;

					e.Graphics.DrawString(gppReceipt.ReceiptNoL, titleFont, Brushes.Black,
					middle, line1);
					e.Graphics.DrawString(gppReceipt.ReceiptNo, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
					e.Graphics.DrawString(gppReceipt.DateL, printFont, Brushes.Black,
					middle, line1);
					e.Graphics.DrawString(gppReceipt.Date, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
					e.Graphics.DrawString(gppReceipt.CancelPendingDateL, printFont, Brushes.Black,
					middle, line1);
					e.Graphics.DrawString(gppReceipt.CancelPendingDate, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
					e.Graphics.DrawString(gppReceipt.CancelDateL, printFont, Brushes.Black,
					middle, line1);
					e.Graphics.DrawString(gppReceipt.CancelDate, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
				} else {
					e.Graphics.DrawString(gppReceipt.Header9, titleFont, Brushes.Black,
					middle, line1);
					
					line1 += lineHeight;
					e.Graphics.DrawString(gppReceipt.InvoiceCodeL, printFont, Brushes.Black,
					middle, line1);
					e.Graphics.DrawString(gppReceipt.InvoiceCode, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
					// The SpecialCode row only needs both label and value to be non-null, so an
					// empty string still takes up a row.
					if (gppReceipt.SpecialCodeLabel != null && gppReceipt.SpecialCode != null) {
						e.Graphics.DrawString(gppReceipt.SpecialCodeLabel, printFont, Brushes.Black,
						middle, line1);
						e.Graphics.DrawString(gppReceipt.SpecialCode, printFont, Brushes.Black,
						middle + rightValueOffset, line1);
						
						line1 += lineHeight;
					}
					if (gppReceipt.ServiceName != null && !gppReceipt.ServiceName.Equals("")) {
						e.Graphics.DrawString(gppReceipt.ServiceNameL, printFont, Brushes.Black,
						middle, line1);
						// printString wraps ServiceName and returns the y below its last line, so
						// line1 continues beneath it.
						line1 = printString(e, gppReceipt.ServiceName, middle, rightValueOffset, printFont, line1, lineHeight);
					}
					if (gppReceipt.BudgetCode != null && !gppReceipt.BudgetCode.Equals("")) {
						e.Graphics.DrawString(gppReceipt.BudgetCodeL, printFont, Brushes.Black,
						middle, line1);
						e.Graphics.DrawString(gppReceipt.BudgetCode, printFont, Brushes.Black,
						middle + rightValueOffset, line1);
						
						line1 += lineHeight;
					}
					if (gppReceipt.ServiceCode != null && !gppReceipt.ServiceCode.Equals("")) {
						e.Graphics.DrawString(gppReceipt.ServiceCodeL, printFont, Brushes.Black,
						middle, line1);
						e.Graphics.DrawString(gppReceipt.ServiceCode, printFont, Brushes.Black,
						middle + rightValueOffset, line1);
						
						line1 += lineHeight;
					}
					if (gppReceipt.LevelCode != null && !gppReceipt.LevelCode.Equals("")) {
						e.Graphics.DrawString(gppReceipt.LevelCodeL, printFont, Brushes.Black,
						middle, line1);
						if (!gppReceipt.LevelCode.Equals("")) {
							e.Graphics.DrawString(gppReceipt.LevelCode, printFont, Brushes.Black,
							middle + rightValueOffset, line1);
							
						}
						line1 += lineHeight;
					}
					if (gppReceipt.PaymentReceiver != null && !gppReceipt.PaymentReceiver.Equals("")) {


						// The receiver label depends on the LevelCode row above: PaymentReceiverL
						// when a level code was printed, PaymentReceiver2L when it was not.
						if (gppReceipt.LevelCode != null && !gppReceipt.LevelCode.Equals("")) e.Graphics.DrawString(gppReceipt.PaymentReceiverL, printFont, Brushes.Black,
							middle, line1); else e.Graphics.DrawString(gppReceipt.PaymentReceiver2L, printFont, Brushes.Black,
							middle, line1);
						e.Graphics.DrawString(gppReceipt.PaymentReceiver, printFont, Brushes.Black,
						middle + rightValueOffset, line1);

						line1 += lineHeight;
					}
					e.Graphics.DrawString(gppReceipt.PaymentTypeL, printFont, Brushes.Black,
					middle, line1);
					e.Graphics.DrawString(gppReceipt.PaymentType, printFont, Brushes.Black,
					middle + rightValueOffset, line1);
					
					line1 += lineHeight;
					if (gppReceipt.IpsReferenceId != null && !gppReceipt.IpsReferenceId.Equals("")) {
						e.Graphics.DrawString(gppReceipt.IpsReferenceIdL, printFont, Brushes.Black,
						middle, line1);
						e.Graphics.DrawString(gppReceipt.IpsReferenceId, printFont, Brushes.Black,
						middle + rightValueOffset, line1);
						
						line1 += lineHeight;
					}
					if (gppReceipt.Tpn != null && !gppReceipt.Tpn.Equals("")) {
						e.Graphics.DrawString(gppReceipt.TpnL, printFont, Brushes.Black,
						middle, line1);
						e.Graphics.DrawString(gppReceipt.Tpn, printFont, Brushes.Black,
						middle + rightValueOffset, line1);
						
						line1 += lineHeight;
					}
				}
				// The closing lines go under whichever column ended lower, so the box fits the
				// taller column.
				if (line < line1) line = line1;
				e.Graphics.DrawLine(new Pen(Brushes.Black), middle, blockTop, middle, line);
				e.Graphics.DrawLine(new Pen(Brushes.Black), middle, line, e.MarginBounds.Right, line);
				blockTop = line;
				line1 = line;
				// The footer has two halves that start at the same y: the operator on the left,
				// wrapped at 40, and the abonent on the right, wrapped at 50.
				n = 40;
				//operator melumatlari
				s = gppReceipt.OperatorL;
				// Unlike the wraps above, this loop draws up to but not including the space, so
				// the next line begins with that space; a line whose only space is that first one
				// is cut at n.
				if (gppReceipt.Operator != null && !gppReceipt.Operator.Equals("")) s += gppReceipt.Operator + ":";
				while(true) {
					if (n >= s.Length) {
						break;
					}
					int n1 = s.Substring(0, n).LastIndexOf(" ");
					if (n1 <= 0) n1 = n;
					if (n1 >= s.Length) {
						break;
					}
					e.Graphics.DrawString(s.Substring(0, n1), printFont, Brushes.Black, e.MarginBounds.Left, line);
					s = s.Substring(n1);
					line += lineHeight;
				}
				e.Graphics.DrawString(s, printFont, Brushes.Black, e.MarginBounds.Left, line);
				line += lineHeight;
				//abonent melumatlari
				s = gppReceipt.AbonentL;
				if (gppReceipt.Abonent != null && !gppReceipt.Abonent.Equals("")) s += gppReceipt.Abonent + ":";
				n = 50;
				while(true){
					if (n >= s.Length) {
						break;
					}
					int n1 = s.Substring(0, n).LastIndexOf(" ");
					if (n1 <= 0) n1 = n;
					if (n1 >= s.Length) {
						break;
					}
					e.Graphics.DrawString(s.Substring(0, n1), printFont, Brushes.Black, middle, line1);
					s = s.Substring(n1);
					line1 += lineHeight;
				}
				e.Graphics.DrawString(s, printFont, Brushes.Black, middle, line1);
				line1 += lineHeight;
				// As in the upper block, the bottom line follows the taller of the two footer
				// halves.
				if (line1 > line) line = line1;
				e.Graphics.DrawLine(new Pen(Brushes.Black), middle, blockTop, middle, line);
				e.Graphics.DrawLine(new Pen(Brushes.Black), e.MarginBounds.Left, line, e.MarginBounds.Right, line);
				// The next copy starts 50 below this copy's bottom line.
				topMargin = line + 50;
			}
			printFont.Dispose();
			titleFont.Dispose();
		}

		/// <summary>
		/// Greedy word wrap at 24 characters, drawn at x + offset. Words are joined with
		/// single spaces until adding the next word would go past 24; the built line is then drawn
		/// and the word starts a new line. The test leaves out the joining space, so a line can
		/// reach 25. Example: "Water supply and sewerage service" gives "Water supply and sewerage"
		/// (25), then "service". A single word longer than 24 stays whole on its own line.
		/// </summary>
		private int printString(PrintPageEventArgs e, string text, int x, int offset, Font printFont, int line, int lineHeight) {
			string[] printData = text.Trim().Split(' ');
			string printValue = "";
			for (int iJ = 0; iJ < printData.Length; iJ++) {
				if ((printValue + printData[iJ]).Length > 24) {
					if (!string.IsNullOrEmpty(printValue)) {
						e.Graphics.DrawString(printValue, printFont, Brushes.Black,
						x + offset, line);
						line += lineHeight;
						printValue = "";
					}
					printValue += printData[iJ];
				} else {
					if (!string.IsNullOrEmpty(printValue)) {
						printValue += " ";
					}
					printValue += printData[iJ];
				}
			}
			e.Graphics.DrawString(printValue, printFont, Brushes.Black,
			x + offset, line);
			// Returns the y below the last drawn line, so the caller continues from there.
			line += lineHeight;
			return line;
		}

		public static string PrintFromFile(int paperCount, int isForPrint) {
			return "Print from file";
		}

		private string completeNumberFormat(string str) {
			return str;
		}
	}
}
