/*
 * Routes the main window's menu items and toolbar buttons to a few actions, most of which delegate
 * to the embedded user-ports control for listing, searching, removing and printing. Adding and
 * removing ports first check that the process holds the Windows Administrator role, and stop with
 * a warning otherwise. Adding opens a modal dialog sized to fit inside this window, and refreshes
 * the list only when that dialog closes with OK.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;


namespace QuavoTec.PortManagement
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates ucUsersPorts1; calling it earlier
            // would dereference a null field.
            this.ucUsersPorts1.Initialize();
        }

        private void AddPortForAllUsers()
        {
            if (IsAdministrator() == false)
            {
                MessageBox.Show("Port təyin etmək üçün proqramı administrator hüququ ilə başlatmaq lazımdır.", "Xəbərdarlıq", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            UI.AddPortForAllUsers addForm = new UI.AddPortForAllUsers();

            // SetDialogFormSize starts from this window's size minus 30, so these minus-10 caps
            // are never smaller and never apply. For a 1000x700 window the dialog becomes 970x670.
            this.SetDialogFormSize(addForm, this.Width - 10, this.Height - 10);

            addForm.ShowDialog();
            // Only an OK result reloads the list; any other close leaves the shown data unchanged.
            if (addForm.DialogResult == DialogResult.OK)
            {
                ShowList();
            }
            // ShowDialog does not dispose a modal form when it closes, so the dialog is released
            // here.
            addForm.Dispose();
        }

        private void RemovePort()
        {
            if (IsAdministrator() == false)
            {
                MessageBox.Show("Portu ləğv etmək üçün proqramı administrator hüququ ilə başlatmaq lazımdır.", "Xəbərdarlıq", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            this.ucUsersPorts1.RemovePort();
        }

        private void PrintList()
        {
            this.ucUsersPorts1.Print();
        }

        /// <summary>
        /// Shrinks f to this window's size minus 30 pixels, then to maxWidth or maxHeight where a
        /// cap is smaller; -1 means no cap. For example, a 1000x700 window with caps 800 and -1
        /// gives 800x670.
        /// </summary>
        private void SetDialogFormSize(Form f, int maxWidth, int maxHeight)
        {
            int width = this.Width - 30;
            int height = this.Height - 30;
            if (maxWidth != -1)
            {
                if (maxWidth < width)
                {
                    width = maxWidth;
                }
            }
            if (maxHeight != -1)
            {
                if (maxHeight < height)
                {
                    height = maxHeight;
                }
            }
            f.Height = height;
            f.Width = width;
        }

        private void Exit()
        {
            this.Close();
        }

        private void ShowAboutForm()
        {
            UI.About about = new UI.About();
            about.ShowDialog();
        }

        private void ShowList()
        {
            this.ucUsersPorts1.ShowList();
        }


        private void Search()
        {
            this.ucUsersPorts1.Search();
        }




        /// <summary>
        /// Asks whether the current Windows identity is in the built-in Administrator role.
        /// AddPortForAllUsers and RemovePort both refuse to run when this returns false.
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ShowList();
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            AddPortForAllUsers();
        }

        private void sbNewDocument_Click(object sender, EventArgs e)
        {

        }

        private void sbSearch_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void sbDeletePort_Click(object sender, EventArgs e)
        {
            RemovePort();
        }

        private void sbAddPorts_Click(object sender, EventArgs e)
        {
            AddPortForAllUsers();
        }

        private void sbPrintList_Click(object sender, EventArgs e)
        {
            PrintList();
        }

        private void sbAbout_Click(object sender, EventArgs e)
        {
            ShowAboutForm();
        }

        private void sbExit_Click(object sender, EventArgs e)
        {
            Exit();
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Exit();
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            ShowAboutForm();
        }

        private void siyahıToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowList();
        }

        private void miSearch_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void topluYeniToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPortForAllUsers();
        }

        private void miRemovePort_Click(object sender, EventArgs e)
        {
            RemovePort();
        }

        private void miPrintList_Click(object sender, EventArgs e)
        {
            PrintList();
        }

        private void sbShowList_Click(object sender, EventArgs e)
        {
            ShowList();
        }
    }
}
