/*
 * The main window's grid: the users that have a port (ShowList) or the users without one that the
 * search dialog found (Search), sorted by a click on the Name, Domain or Port header, removed from
 * the registry (RemovePort) and printed on the default printer (Print).
 */
using QuavoTec.PortManagement.TableModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace QuavoTec.PortManagement
{
    public partial class UCUsersPorts : UserControl
    {
        private List<SystemUser> userList = new List<SystemUser>();
        private string sortDirection = "0";
        private int printedRows = 0;

        public UCUsersPorts()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            UI.Helpers.SetGridDesign(this.grid);
            ShowList();
        }

        public void ShowList()
        {
            ShowUsers(BLL.UsersPorts.GetUsersWithPort());
        }

        public void Search()
        {
            UI.SearchForNewUser searchForm = new UI.SearchForNewUser();
            if (searchForm.ShowDialog() == DialogResult.OK)
            {
                ShowUsers(searchForm.searchResult);
            }
        }

        public void RemovePort()
        {
            if (this.grid.CurrentRow == null)
                return;

            SystemUser user = (SystemUser)this.grid.CurrentRow.DataBoundItem;
            if (user.Port == null)
                return;

            BLL.UsersPorts.RemovePort(user.Name, user.Port.Value);
            ShowList();
        }

        public void Print()
        {
            this.printedRows = 0;
            this.printDocument.Print();
        }

        private void ShowUsers(List<SystemUser> users)
        {
            this.userList = users;
            this.grid.DataSource = this.userList;
        }

        // The columns are made again whenever the grid binds, so they are set up after each binding.
        private void grid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            this.grid.Columns["Checked"].Visible = false;
            UI.Helpers.ResizeGridColumns(this.grid);
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.sortDirection = this.sortDirection == "1" ? "0" : "1";
            ShowUsers(UI.Helpers.SortSystemUserList(this.userList, this.grid.Columns[e.ColumnIndex].DataPropertyName, this.sortDirection));
        }

        // Laid out in points (the margins come in hundredths of an inch): Mono's printer surface takes
        // text coordinates as points whatever the page unit, so the rows land alike on both.
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.PageUnit = GraphicsUnit.Point;
            float lineHeight = this.Font.GetHeight(e.Graphics);
            float x = e.MarginBounds.Left * 0.72f;
            float y = e.MarginBounds.Top * 0.72f;

            PrintRow(e.Graphics, x, y, "İstifadəçi", "Domain", "Port");
            y += lineHeight * 2;

            while (this.printedRows < this.userList.Count && y + lineHeight < e.MarginBounds.Bottom * 0.72f)
            {
                SystemUser user = this.userList[this.printedRows++];
                PrintRow(e.Graphics, x, y, user.Name, user.Domain, user.Port.ToString());
                y += lineHeight;
            }

            e.HasMorePages = this.printedRows < this.userList.Count;
        }

        private void PrintRow(Graphics g, float x, float y, string name, string domain, string port)
        {
            g.DrawString(name, this.Font, Brushes.Black, x, y);
            g.DrawString(domain, this.Font, Brushes.Black, x + 144, y);
            g.DrawString(port, this.Font, Brushes.Black, x + 288, y);
        }
    }
}
