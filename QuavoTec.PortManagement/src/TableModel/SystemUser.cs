/*
 * Holds one account: WMI fills only Name and Domain, while the registry reader also sets Port,
 * InsertDate and the nine flags.
 */
using System;

namespace QuavoTec.PortManagement.TableModel
{
    public class SystemUser
    {
        public bool Checked { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        /// <summary>
        /// Null until a port is assigned; OpenPortForUser reads Port.Value and throws if it is
        /// still null.
        /// </summary>
        public int? Port { get; set; }

        public bool IsNewBankPaymentUser { get; set; }
        public bool IsNewSecuredUser { get; set; }
        public bool IsNewSecureUser { get; set; }
        public bool IsOldBankPaymentUser { get; set; }
        public bool IsOldSecuredUser { get; set; }
        public bool IsOldSecureUser { get; set; }
        public bool IsNewAdmReportUser { get; set; }
        public bool IsNewAdmReportSecuredUser { get; set; }
        public bool IsNewAdmReportSecureUser { get; set; }

        public DateTime InsertDate { get; set; }

        public SystemUser()
        {
            this.Checked = false;
        }
    }
}
