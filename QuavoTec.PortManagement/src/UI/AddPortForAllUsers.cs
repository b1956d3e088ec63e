/*
 * Lists every account without a port; on Ok each checked one gets the first free port after the
 * highest recorded one and the flags ticked in its row, saved through BLL.UsersPorts.OpenPortForUser,
 * and the dialog closes with OK so that the main window shows the list again.
 */
using QuavoTec.PortManagement.TableModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuavoTec.PortManagement.UI
{
    public partial class AddPortForAllUsers : Form
    {
        private List<SystemUser> users;

        public AddPortForAllUsers()
        {
            InitializeComponent();
            Helpers.SetGridDesign(this.grid);
            this.users = BLL.UsersPorts.GetUsersWithoutPort();
            // Mono's grid makes every column of a plain list read-only; a BindingList over it can be edited.
            this.grid.DataSource = new BindingList<SystemUser>(this.users);
        }

        // The columns are made again whenever the grid binds, so they are set up after each binding.
        private void grid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            this.grid.Columns["Name"].ReadOnly = true;
            this.grid.Columns["Domain"].ReadOnly = true;
            this.grid.Columns["Port"].Visible = false;
            this.grid.Columns["InsertDate"].Visible = false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.grid.EndEdit();
            foreach (SystemUser user in this.users)
            {
                if (user.Checked)
                {
                    user.Port = BLL.UsersPorts.GetFirstAvailablePort(BLL.UsersPorts.GetLastPortNumber() + 1);
                    BLL.UsersPorts.OpenPortForUser(user);
                }
            }

            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
