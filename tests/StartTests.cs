/*
 * Starts the built executable under mono as a separate process and checks the port it listens on,
 * the desktop shortcut it writes and the error it reports when its ports are taken. The registry
 * settings key is removed before and after each test, so a test sees only the values it writes
 * itself. Run owns the process and kills it and waits for its exit even when the test fails.
 * FindPort polls Service/Test on the given ports until one of them answers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    // M1/M2: QuavoTec.Microservice started as a user starts it (its own process), with the user's
    // registry settings under HKLM\Software\QuavoTec.Microservice\Settings\<user>.
    [Collection("Host")]
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Relative to HKLM; the user name is appended for one user's values.
        /// </summary>
        const string Settings = @"Software\QuavoTec.Microservice\Settings\";
        readonly string desktop = Path.Combine(Path.GetTempPath(), "desktop-" + Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            Directory.CreateDirectory(desktop);
            // The false argument makes the delete a no-op when the key is absent.
            Registry.LocalMachine.DeleteSubKeyTree(Settings, false);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Settings, false);
            Directory.Delete(desktop, true);
        }

        // Starts the program as a user starts it, runs the test on it, and ends it.
        void Run(Action<Process> test)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuavoTec.Microservice.exe");
            // Shell execute must be off for output redirection and for the environment variables
            // set below.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The shortcut is written into the temporary desktop folder, where the tests look for
            // it.
            info.EnvironmentVariables["XDG_DESKTOP_DIR"] = desktop;
            using (var program = Process.Start(info))
            {
                try
                {
                    test(program);
                }
                finally
                {
                    // Waiting for the exit frees the ports before the next test starts the program
                    // again.
                    program.Kill();
                    program.WaitForExit();
                }
            }
        }

        // Waits until the started program answers on one of the ports, and returns that port.
        static int FindPort(params int[] ports)
        {
            // Up to 60 rounds with a 500 ms sleep after each, about 30 seconds in all.
            for (int i = 0; i < 60; i++, System.Threading.Thread.Sleep(500))
                foreach (int port in ports)
                    try
                    {
                        // A port that does not answer throws AggregateException, which is ignored
                        // so the next port is tried.
                        if (Host.Get("Service/Test", port).Contains("Servis")) return port;
                    }
                    catch (AggregateException) { }
            return -1;
        }

        int StartAndFindPort(params int[] ports)
        {
            int found = -1;
            // The lambda sets the captured local; the program is killed once the search returns.
            Run(program => found = FindPort(ports));
            return found;
        }

        [Fact]
        public void Registry_port_and_shortcut_flags_of_the_user_are_used()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Settings + Environment.UserName))
            {
                key.SetValue("Port", "11237");
                key.SetValue("BankPaymentNew", "1");
                key.SetValue("AdmReportNew", "0");
            }
            // 11237 answers although 11234 is listed first, so the registry port replaces the
            // defaults.
            Assert.Equal(11237, StartAndFindPort(11234, 11235, 11237));
            string shortcut = Directory.GetFiles(desktop).Single();
            // Only the flag set to "1" gives a shortcut; the one set to "0" gives none, hence the
            // single file.
            Assert.Contains("(BankPayment).url", shortcut);
            Assert.Contains("URL=https://bankpayment.portal.example/BankPayment/Microservice?port=11237", File.ReadAllText(shortcut));
            // The flag is stored on the Settings key itself, not under the user's subkey.
            Assert.Equal("1", Registry.LocalMachine.OpenSubKey(Settings).GetValue("ShortcutGenerated"));
        }

        [Fact]
        public void Without_a_registry_port_the_first_free_default_port_is_used()
        {
            // Holding 11234 makes the program fall back to the next default port, 11235.
            var busy = new TcpListener(System.Net.IPAddress.Any, 11234);
            busy.Start();
            try
            {
                Assert.Equal(11235, StartAndFindPort(11235, 11236));
                // With no registry flags, no shortcut is written.
                Assert.Empty(Directory.GetFiles(desktop));
            }
            finally
            {
                busy.Stop();
            }
        }

        [Fact]
        public void With_all_three_default_ports_taken_the_error_box_names_them()
        {
            var busy = new[] { 11234, 11235, 11236 }.Select(p => new TcpListener(System.Net.IPAddress.Any, p)).ToList();
            busy.ForEach(l => l.Start());
            try
            {
                Run(program =>
                {
                    // The message is written to the error output as its box opens; the box keeps the program open.
                    var error = System.Threading.Tasks.Task.Run(() => program.StandardError.ReadLine());
                    // Up to 30 seconds for the first line of error output.
                    Assert.True(error.Wait(30000));
                    Assert.Contains("11234, 11235, 11236", error.Result);
                    // The program has to be still running, held open by its error box.
                    Assert.False(program.HasExited);
                });
            }
            finally
            {
                busy.ForEach(l => l.Stop());
            }
        }

        // Printing from the host needs the program's own process: inside the test runner it hangs.
        [Fact]
        public void Printer_and_Pki_PrintReceipt_print_on_the_default_printer()
        {
            Run(program =>
            {
                // With no registry port the program is on 11234, the first default port.
                Assert.Equal(11234, FindPort(11234));
                foreach (string route in new[] { "Printer", "Pki" })
                {
                    var receipt = GppPrinterTests.Receipt(1);
                    receipt.FullName = "Payer " + route;
                    // Gives each route its own amount, "7.25" for Printer and "3.25" for Pki, so
                    // one route's receipt cannot pass for the other's.
                    receipt.PayedAmount = route.Length + ".25";
                    string text = GppPrinterTests.PrintToPdf(() => Assert.Equal(0, (int)Host.Post(route + "/PrintReceipt", receipt, 11234)["result"]));
                    Assert.Contains("Payer " + route, text);
                    Assert.Contains(route.Length + ".25 AZN", text);
                }
            });
        }
    }
}
