/*
 * Drives the port management window as a user would and checks both the grid it shows and the
 * per-user registry keys under Settings. Before each test the settings key is rebuilt holding
 * alice (HOST-B, 11240) and bob (HOST-A, 11238), and the form is opened. Dispose removes the key
 * again, so no test sees another's ports. Toolbar buttons and menu items are clicked by name, and
 * header clicks go through the grid's protected handler. Dialogs are answered through
 * Dialogs.Answer, whose result is compared with the expected form names. /etc/passwd gives the
 * expected account lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using QuavoTec.PortManagement;
using QuavoTec.PortManagement.TableModel;
using Xunit;
using Ports = QuavoTec.PortManagement.BLL.UsersPorts;

namespace Tests
{
    // 002: the main window, shown in this process under Xvfb and driven as a user drives it, on the
    // users' registry settings (HKLM\Software\QuavoTec.Microservice\Settings, which the installer
    // makes on Windows) and this machine's accounts (/etc/passwd, through the WMI stand-in).
    public class PortManagementTests : IDisposable
    {
        /// <summary>
        /// The trailing backslash lets a user name be appended to form that user's subkey path.
        /// </summary>
        const string Settings = @"Software\QuavoTec.Microservice\Settings\";
        readonly MainForm main;

        public PortManagementTests()
        {
            // false makes the delete a no-op when the key is absent.
            Registry.LocalMachine.DeleteSubKeyTree(Settings, false);
            Registry.LocalMachine.CreateSubKey(Settings).Close();
            // Written before MainForm is built, so the list the window shows at once already holds
            // both users.
            SetPort("alice", "HOST-B", "11240");
            SetPort("bob", "HOST-A", "11238");
            main = new MainForm();
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
            Registry.LocalMachine.DeleteSubKeyTree(Settings, false);
        }

        static void SetPort(string user, string domain, string port)
        {
            // CreateSubKey also opens an existing subkey, so calling SetPort again overwrites Port
            // and Domain; both are stored as strings.
            using (var key = Registry.LocalMachine.CreateSubKey(Settings + user))
            {
                key.SetValue("Port", port);
                key.SetValue("Domain", domain);
            }
        }

        static string[] Accounts
        {
            // Takes the first colon-separated field of each line, giving every account name in
            // file order.
            get { return File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')[0]).ToArray(); }
        }

        static Control Find(Form form, string name)
        {
            // Searches child controls at every depth and throws if no control has that name.
            return form.Controls.Find(name, true)[0];
        }

        DataGridView Grid
        {
            get { return (DataGridView)Find(main, "grid"); }
        }

        List<string> Shown
        {
            // Reads names from the bound SystemUser objects in display order, so the result
            // reflects sorting.
            get { return Grid.Rows.Cast<DataGridViewRow>().Select(r => ((SystemUser)r.DataBoundItem).Name).ToList(); }
        }

        void Click(string item)
        {
            ((ToolStrip)Find(main, "toolstrip")).Items[item].PerformClick();
        }

        void Menu(string item)
        {
            // Looks in each top-level menu's drop-down, where a missing name gives null. Single
            // requires exactly one menu to hold the item.
            main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Select(m => m.DropDownItems[item]).Single(i => i != null).PerformClick();
        }

        void ClickHeader(string column)
        {
            // Row index -1 marks the column header, as a real header click reports it.
            var args = new DataGridViewCellMouseEventArgs(Grid.Columns[column].Index, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // OnColumnHeaderMouseClick is protected, so it is reached by reflection. It raises
            // ColumnHeaderMouseClick as a real click does.
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Grid, new object[] { args });
        }

        [Fact]
        public void Show_list_gives_the_users_with_a_port_sorted_by_a_header_click()
        {
            // The starting order is not checked, only which users are shown.
            Assert.Equal(new[] { "alice", "bob" }, Shown.OrderBy(n => n));
            // The first click sorts ascending by port (bob 11238 before alice 11240) and a second
            // click reverses the order. A click on Domain sorts ascending again, putting HOST-A
            // before HOST-B.
            ClickHeader("Port");
            Assert.Equal(new[] { "bob", "alice" }, Shown);
            ClickHeader("Port");
            Assert.Equal(new[] { "alice", "bob" }, Shown);
            ClickHeader("Domain");
            Assert.Equal(new[] { "bob", "alice" }, Shown);
            // After the list is reloaded, bob's port comes back as the int 11238.
            Click("sbShowList");
            Assert.Equal(11238, ((SystemUser)Grid.Rows[Shown.IndexOf("bob")].DataBoundItem).Port);
        }

        [Fact]
        public void Search_filters_the_users_without_a_port_by_name_and_domain()
        {
            var shown = Dialogs.Answer(() => Click("sbSearch"), f =>
            {
                // An upper-case name and a lower-case domain still find daemon, so both filters
                // ignore case.
                Find(f, "tbUserName").Text = "DAEMON";
                Find(f, "tbDomain").Text = Environment.MachineName.ToLower();
                ((Button)Find(f, "btnOk")).PerformClick();
            }, main);
            Assert.Equal(new[] { "SearchForNewUser" }, shown);
            Assert.Equal(new[] { "daemon" }, Shown);

            // Cancel leaves the earlier search result in the grid.
            Dialogs.Answer(() => Menu("miSearch"), f =>
            {
                Find(f, "tbUserName").Text = "root";
                ((Button)Find(f, "btnCancel")).PerformClick();
            }, main);
            Assert.Equal(new[] { "daemon" }, Shown);

            // Clear empties the name typed just before, so OK lists every account without a port,
            // in /etc/passwd order.
            Dialogs.Answer(() => Click("sbSearch"), f =>
            {
                Find(f, "tbUserName").Text = "nobody-here";
                ((Button)Find(f, "btnClear")).PerformClick();
                ((Button)Find(f, "btnOk")).PerformClick();
            }, main);
            Assert.Equal(Accounts, Shown);
        }

        [Fact]
        public void Assign_ports_gives_each_checked_user_the_next_free_port_and_its_ticked_flags()
        {
            // Holding 11241, the port after the highest recorded one (11240), makes it not free
            // for the dialog.
            var busy = new TcpListener(IPAddress.Any, 11241);
            busy.Start();
            try
            {
                var shown = Dialogs.Answer(() => Click("sbAddPorts"), f =>
                {
                    var grid = (DataGridView)Find(f, "grid");
                    // The add dialog offers every account, in /etc/passwd order.
                    Assert.Equal(Accounts, grid.Rows.Cast<DataGridViewRow>().Select(r => ((SystemUser)r.DataBoundItem).Name));
                    // Ticks a box as a click does: the cell becomes current and is edited through the grid.
                    Action<DataGridViewRow, string> tick = (row, column) =>
                    {
                        // The cell is made current first because BeginEdit edits only the current
                        // cell; EndEdit then commits the ticked value.
                        grid.CurrentCell = row.Cells[column];
                        Assert.True(grid.BeginEdit(false));
                        ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = true;
                        Assert.True(grid.EndEdit());
                    };
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        string name = ((SystemUser)row.DataBoundItem).Name;
                        // Only daemon and bin are checked. daemon also gets the new bank payment
                        // flag and bin the old secure flag.
                        if (name == "daemon" || name == "bin")
                        {
                            tick(row, "Checked");
                            tick(row, name == "daemon" ? "IsNewBankPaymentUser" : "IsOldSecureUser");
                        }
                    }
                    ((Button)Find(f, "btnOk")).PerformClick();
                }, main);
                Assert.Equal(new[] { "AddPortForAllUsers" }, shown);
            }
            finally
            {
                // Stopped in finally so the port is freed even if an assertion fails.
                busy.Stop();
            }

            Assert.Equal(new[] { "alice", "bin", "bob", "daemon" }, Shown.OrderBy(n => n));
            // Debian's /etc/passwd lists daemon before bin.
            using (var daemon = Registry.LocalMachine.OpenSubKey(Settings + "daemon"))
            using (var bin = Registry.LocalMachine.OpenSubKey(Settings + "bin"))
            {
                // 11241 was busy, so daemon, listed first, gets 11242 and bin gets 11243. The
                // domain is this machine's name, and each flag is stored as 1 when ticked and 0
                // otherwise.
                Assert.Equal("11242", daemon.GetValue("Port"));
                Assert.Equal("11243", bin.GetValue("Port"));
                Assert.Equal(Environment.MachineName, daemon.GetValue("Domain"));
                Assert.Equal("1", daemon.GetValue("BankPaymentNew"));
                Assert.Equal("0", daemon.GetValue("SecureOld"));
                Assert.Equal("1", bin.GetValue("SecureOld"));
                Assert.Equal("0", bin.GetValue("BankPaymentNew"));
            }
        }

        [Fact]
        public void Remove_port_drops_the_selected_users_port()
        {
            // Making a cell of alice's row current selects the row that Remove port acts on.
            Grid.CurrentCell = Grid.Rows[Shown.IndexOf("alice")].Cells["Name"];
            Menu("miRemovePort");
            Assert.Null(Registry.LocalMachine.OpenSubKey(Settings + "alice"));
            Assert.Equal(new[] { "bob" }, Shown);
        }

        [Fact]
        public void Print_list_prints_the_shown_users_on_the_default_printer()
        {
            // The text printed during the click must hold each user's name, domain and port.
            string text = GppPrinterTests.PrintToPdf(() => Click("sbPrintList"));
            foreach (string s in new[] { "alice", "HOST-B", "11240", "bob", "HOST-A", "11238" })
                Assert.Contains(s, text);
        }

        [Fact]
        public void About_opens_from_the_menu_and_the_tool_bar()
        {
            Action<Form> ok = f => ((Button)Find(f, "btnOk")).PerformClick();
            // Both routes open the About dialog, and each is closed with its OK button.
            Assert.Equal(new[] { "About" }, Dialogs.Answer(() => Menu("miAbout"), ok, main));
            Assert.Equal(new[] { "About" }, Dialogs.Answer(() => Click("sbAbout"), ok, main));
        }

        [Fact]
        public void Exit_from_the_menu_and_the_tool_bar_closes_the_window()
        {
            // Exit from the menu disposes the window; a second window checks the toolbar's Exit in
            // the same way.
            Menu("miExit");
            Assert.True(main.IsDisposed);
            using (var other = new MainForm())
            {
                other.Show();
                ((ToolStrip)Find(other, "toolstrip")).Items["sbExit"].PerformClick();
                Assert.True(other.IsDisposed);
            }
        }

        [Fact]
        public void Users_are_matched_by_name_alone_and_ports_follow_the_highest_recorded_one()
        {
            // daemon gets a port under another domain yet no longer counts as portless, so users
            // are matched by name only; bin stays portless.
            SetPort("daemon", "ELSEWHERE", "11239");
            Assert.DoesNotContain("daemon", Ports.GetUsersWithoutPort().Select(u => u.Name));
            Assert.Contains("bin", Ports.GetUsersWithoutPort().Select(u => u.Name));
            // 11240 is the highest of 11238, 11239 and 11240.
            Assert.Equal(11240, Ports.GetLastPortNumber());

            Registry.LocalMachine.DeleteSubKeyTree(Settings, false);
            Registry.LocalMachine.CreateSubKey(Settings).Close();
            // With no user keys left, the last port falls back to 11234.
            Assert.Equal(11234, Ports.GetLastPortNumber());

            // The first port saved makes the settings key when there is none yet.
            Registry.LocalMachine.DeleteSubKeyTree(Settings, false);
            Ports.OpenPortForUser(new SystemUser { Name = "carol", Domain = "HOST-C", Port = 11250 });
            // The new key's port is the only one, so it is also the last.
            Assert.Equal(11250, Ports.GetLastPortNumber());
        }
    }
}
