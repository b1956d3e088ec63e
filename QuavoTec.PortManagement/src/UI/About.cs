/*
 * Shows the program's product name and version in a fixed dialog centred on its parent; Ok or
 * Enter closes it.
 */
using System;
using System.Windows.Forms;

namespace QuavoTec.PortManagement.UI
{
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            this.lbProduct.Text = Application.ProductName + " " + Application.ProductVersion;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
