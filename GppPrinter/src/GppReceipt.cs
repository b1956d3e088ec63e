/*
 * Holds the content of one payment receipt. Payment data sits in plain string and int
 * auto-properties, and the captions printed beside that data sit in label properties. Each label
 * property is backed by a private field and falls back to built-in Azerbaijani text when that
 * field is null, so a caller overrides only the captions it needs. ToString turns the whole object
 * into JSON through Newtonsoft.Json, which reads every public property through its getter. No
 * member here parses, checks or formats any value; amounts, dates and codes are kept exactly as
 * the caller sets them.
 */
namespace GppPrinter
{
    using Newtonsoft.Json;

    /// <summary>
    /// A single receipt instance carries both the values and their captions, so one serialized
    /// object is enough to describe a printed receipt.
    /// </summary>
    public class GppReceipt
    {
        /// <summary>
        /// Backing fields for the label overrides; null means the getter returns its default text.
        /// An empty string is not null, so setting a label to "" yields an empty caption rather
        /// than the default.
        /// </summary>
        private string header1;
        private string header2;
        private string header3;
        private string header4;
        private string apusIDL;
        private string fullNameL;
        private string header5;
        private string lastNameL;
        private string addressL;
        private string userVoenL;
        private string header6;
        private string servicePointL;
        private string header7;
        private string tellerL;
        private string voenL;
        private string header8;
        private string payedAmountL;
        private string payedAmountWL;
        private string feeL;
        private string totalAmountL;
        private string smartAmountL;
        private string smartAmountL1;
        private string smartUnitsL1;
        private string invoiceCodeL;
        private string receiptNoL;
        private string dateL;
        private string cancelPendingDateL;
        private string cancelDateL;
        private string header9;
        private string serviceNameL;
        private string budgetCodeL;
        private string serviceCodeL;
        private string ipsReferenceIdL;
        private string levelCodeL;
        private string paymentReceiverL;
        private string paymentReceiver2L;
        private string paymentTypeL;
        private string tpnL;
        private string operatorL;
        private string abonentL;

        /// <summary>
        /// Newtonsoft.Json serializes public properties by default, not these private fields, so
        /// labels never set appear in the JSON with their default text. Data properties left null
        /// are written as JSON null under the default settings.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this);

        /// <summary>
        /// Both start at 0 on a new instance; nothing in this class reads or changes them.
        /// </summary>
        public int IsForPrint { get; set; }
        public int PrintCount { get; set; }

        /// <summary>
        /// Every string data property starts as null and stays null until a caller assigns it.
        /// </summary>
        public string ReceiptNo { get; set; }
        public string Kxm { get; set; }

        public string PaymentReceiverName { get; set; }
        public string PaymentReceiverTaxNumber { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// Date is a string, so its format is whatever the caller supplies; no parsing or culture
        /// handling happens here.
        /// </summary>
        public string Date { get; set; }

        public string ApusID { get; set; }

        public string AbonCodeTitle { get; set; }
        public string FullName { get; set; }

        /// <summary>
        /// PayedAmount and PayedAmountW are independent strings; nothing ties the two together or
        /// checks that they describe the same sum.
        /// </summary>
        public string PayedAmount { get; set; }

        public string PayedAmountW { get; set; }

        public string AbonCode { get; set; }

        public string LastName { get; set; }

        public string Address { get; set; }

        public string InvoiceCode { get; set; }

        public string PaymentType { get; set; }
        public string Tpn { get; set; }

        public string UserVoen { get; set; }

        public string ServicePoint { get; set; }

        public string Teller { get; set; }

        public string Voen { get; set; }

        public string Operator { get; set; }

        public string Abonent { get; set; }

        public string Fee { get; set; }

        public string TotalAmount { get; set; }

        public string BudgetCode { get; set; }

        public string ServiceCode { get; set; }

        public string IpsReferenceId { get; set; }

        public string LevelCode { get; set; }

        public string PaymentReceiver { get; set; }

        /// <summary>
        /// SmartAmount and SmartUnits are stored as text; their captions SmartAmountL,
        /// SmartAmountL1 and SmartUnitsL1 are separate label properties further down.
        /// </summary>
        public string SmartAmount { get; set; }
        public string SmartUnits { get; set; }

        /// <summary>
        /// SpecialCodeLabel is a plain auto-property with no default, unlike the field-backed
        /// labels below, so it returns null until set.
        /// </summary>
        public string SpecialCode { get; set; }
        public string SpecialCodeLabel { get; set; }
        public string CancelReceiptNo { get; set; }
        public string CancelPendingDate { get; set; }
        public string CancelDate { get; set; }

        /// <summary>
        /// Unlike Header2 through Header7 below, these auto-properties have no built-in text and
        /// return null until assigned.
        /// </summary>
        public string LHeader2 { get; set; }
        public string LHeader3 { get; set; }
        public string LHeader4 { get; set; }
        public string LHeader5 { get; set; }
        public string LHeader6 { get; set; }
        public string LHeader7 { get; set; }

        /// <summary>
        /// Every field-backed label follows this pattern. The getter returns the field if it is
        /// non-null, otherwise the default. Example: on a new instance Header1 returns the default;
        /// after Header1 = "X" it returns "X"; after Header1 = null it returns the default again.
        /// </summary>
        public string Header1
        {
            get
            {
                return this.header1 ?? "Azərbaycan Respublikası Mərkəzi Bankı - Hökumət Ödəniş Portalı";
            }
            set => header1 = value;
        }

        /// <summary>
        /// The default ends with a space after the number sign, and that space is part of the
        /// returned text.
        /// </summary>
        public string Header2
        {
            get
            {
                return this.header2 ?? "Mədaxil Qəbzi № ";
            }
            set => header2 = value;
        }

        /// <summary>
        /// Header3 keeps its own field, so overriding Header2 leaves this default unchanged.
        /// </summary>
        public string Header3
        {
            get
            {
                return this.header3 ?? "Ləğv Etmə Qəbzi № ";
            }
            set => header3 = value;
        }

        public string Header4
        {
            get
            {
                return this.header4 ?? "Ödəyici";
            }
            set => header4 = value;
        }

        public string ApusIDL
        {
            get
            {
                return this.apusIDL ?? "Qeydiyyat kodu:";
            }
            set => apusIDL = value;
        }

        public string FullNameL
        {
            get
            {
                return this.fullNameL ?? "Tam adı:";
            }
            set => fullNameL = value;
        }

        public string Header5
        {
            get
            {
                return this.header5 ?? "Xidmət istifadəçisi:";
            }
            set => header5 = value;
        }

        /// <summary>
        /// Its default is the same text as FullNameL's, but the two use separate fields, so
        /// overriding one does not change the other.
        /// </summary>
        public string LastNameL
        {
            get
            {
                return this.lastNameL ?? "Tam adı:";
            }
            set => lastNameL = value;
        }

        public string AddressL
        {
            get
            {
                return this.addressL ?? "Ünvanı:";
            }
            set => addressL = value;
        }

        /// <summary>
        /// UserVoenL and VoenL share the same default text but are stored independently.
        /// </summary>
        public string UserVoenL
        {
            get
            {
                return this.userVoenL ?? "VÖEN:";
            }
            set => userVoenL = value;
        }

        public string Header6
        {
            get
            {
                return this.header6 ?? "Xidmət məntəqəsi:";
            }
            set => header6 = value;
        }

        public string ServicePointL
        {
            get
            {
                return this.servicePointL ?? "Adı:";
            }
            set => servicePointL = value;
        }

        public string Header7
        {
            get
            {
                return this.header7 ?? "Ödəniş qəbul edən təşkilat:";
            }
            set => header7 = value;
        }

        public string TellerL
        {
            get
            {
                return this.tellerL ?? "Adı:";
            }
            set => tellerL = value;
        }

        /// <summary>
        /// Setting VoenL affects only this caption; UserVoenL keeps its own value or default.
        /// </summary>
        public string VoenL
        {
            get
            {
                return this.voenL ?? "VÖEN:";
            }
            set => voenL = value;
        }

        public string Header8
        {
            get
            {
                return this.header8 ?? "Ödənilən məbləğ:";
            }
            set => header8 = value;
        }

        public string PayedAmountL
        {
            get
            {
                return this.payedAmountL ?? "Rəqəmlə:";
            }
            set => payedAmountL = value;
        }

        public string PayedAmountWL
        {
            get
            {
                return this.payedAmountWL ?? "Yazı ilə:";
            }
            set => payedAmountWL = value;
        }

        public string FeeL
        {
            get
            {
                return this.feeL ?? "Xidmət haqqı:";
            }
            set => feeL = value;
        }

        public string TotalAmountL
        {
            get
            {
                return this.totalAmountL ?? "Cəmi məbləğ:";
            }
            set => totalAmountL = value;
        }

        public string SmartAmountL
        {
            get
            {
                return this.smartAmountL ?? "SMART karta yazıldı:";
            }
            set => smartAmountL = value;
        }
        /// <summary>
        /// This default and SmartUnitsL1's begin with a leading space, which the getter returns as
        /// part of the text.
        /// </summary>
        public string SmartAmountL1
        {
            get
            {
                return this.smartAmountL1 ?? " AZN";
            }
            set => smartAmountL1 = value;
        }

        public string SmartUnitsL1
        {
            get
            {
                return this.smartUnitsL1 ?? " m³";
            }
            set => smartUnitsL1 = value;
        }

        /// <summary>
        /// The trailing space after the number sign is kept in the returned default.
        /// </summary>
        public string InvoiceCodeL
        {
            get
            {
                return this.invoiceCodeL ?? "Sənəd № ";
            }
            set => invoiceCodeL = value;
        }

        public string ReceiptNoL
        {
            get
            {
                return this.receiptNoL ?? "Mədaxil Qəbzi №:";
            }
            set => receiptNoL = value;
        }

        /// <summary>
        /// DateL and CancelDateL defaults end with a trailing space, while CancelPendingDateL's
        /// does not; each getter returns its text exactly as written.
        /// </summary>
        public string DateL
        {
            get
            {
                return this.dateL ?? "Mədaxil tarixi: ";
            }
            set => dateL = value;
        }
        public string CancelPendingDateL
        {
            get
            {
                return this.cancelPendingDateL ?? "Ləğv sorğusunun tarixi:";
            }
            set => cancelPendingDateL = value;
        }
        public string CancelDateL
        {
            get
            {
                return this.cancelDateL ?? "Ləğv tarixi: ";
            }
            set => cancelDateL = value;
        }


        /// <summary>
        /// Header9 is a group caption with the same null-fallback behaviour as the other headers.
        /// </summary>
        public string Header9
        {
            get
            {
                return this.header9 ?? "Ödənişin təyinatı:";
            }
            set => header9 = value;
        }

        public string ServiceNameL
        {
            get
            {
                return this.serviceNameL ?? "Xidmətin adı:";
            }
            set => serviceNameL = value;
        }

        public string BudgetCodeL
        {
            get
            {
                return this.budgetCodeL ?? "Büdcə təsnifat kodu:";
            }
            set => budgetCodeL = value;
        }

        public string ServiceCodeL
        {
            get
            {
                return this.serviceCodeL ?? "Xidmət kodu:";
            }
            set => serviceCodeL = value;
        }

        public string IpsReferenceIdL
        {
            get
            {
                return this.ipsReferenceIdL ?? "AÖS əməliyyat kodu:";
            }
            set => ipsReferenceIdL = value;
        }

        public string LevelCodeL
        {
            get
            {
                return this.levelCodeL ?? "Büdcə səviyyəsi kodu:";
            }
            set => levelCodeL = value;
        }

        /// <summary>
        /// PaymentReceiverL and PaymentReceiver2L are separate captions with separate fields and
        /// defaults.
        /// </summary>
        public string PaymentReceiverL
        {
            get
            {
                return this.paymentReceiverL ?? "Xəzinə hesabı:";
            }
            set => paymentReceiverL = value;
        }

        public string PaymentReceiver2L
        {
            get
            {
                return this.paymentReceiver2L ?? "Bank hesabı:";
            }
            set => paymentReceiver2L = value;
        }

        public string PaymentTypeL
        {
            get
            {
                return this.paymentTypeL ?? "Hesablaşma forması:";
            }
            set => paymentTypeL = value;
        }

        public string TpnL
        {
            get
            {
                return this.tpnL ?? "Tranzaksiya nömrəsi:";
            }
            set => tpnL = value;
        }

        /// <summary>
        /// OperatorL's default ends with a trailing space, which the getter keeps.
        /// </summary>
        public string OperatorL
        {
            get
            {
                return this.operatorL ?? "Əməliyyatçı: ";
            }
            set => operatorL = value;
        }

        /// <summary>
        /// AbonentL's default differs from Header4's by its colon and trailing space; the two are
        /// separate fields, so changing one leaves the other as it was.
        /// </summary>
        public string AbonentL
        {
            get
            {
                return this.abonentL ?? "Ödəyici: ";
            }
            set => abonentL = value;
        }

    }
}
