/*
 * On Ok, loads every account without a port, narrows it by the user name and domain boxes, and
 * leaves the matches in searchResult for the caller to read after ShowDialog returns OK.
 */
using QuavoTec.PortManagement.TableModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuavoTec.PortManagement.UI
{
    public partial class SearchForNewUser : Form
    {
        /// <summary>
        /// Stays null until Ok is pressed; Cancel never sets it.
        /// </summary>
        public List<SystemUser> searchResult;
        public SearchForNewUser()
        {
            InitializeComponent();
            if (tbUserName.CanFocus)
                tbUserName.Focus();
            DoClear();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            searchResult = BLL.UsersPorts.GetUsersWithoutPort();
            // An empty box applies no filter; a filled one keeps only exact, case-insensitive
            // matches, so "adm" does not match "Admin".
            if (tbUserName.Text != "")
            {
                searchResult = searchResult.Where(x => x.Name.ToUpper() == tbUserName.Text.ToUpper()).ToList();
            }
            if (tbDomain.Text != "")
            {
                searchResult = searchResult.Where(x => x.Domain.ToUpper() == tbDomain.Text.ToUpper()).ToList();
            }

            this.DialogResult = DialogResult.OK;
        }

        private void DoClear()
        {
            tbUserName.Clear();
            tbDomain.Clear();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            DoClear();
        }
    }
}
