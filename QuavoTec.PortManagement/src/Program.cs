/*
 * Starts the Windows Forms application on an STA thread and runs MainForm as the main window until
 * it closes.
 */
using System;
using System.Windows.Forms;

namespace QuavoTec.PortManagement
{
    static class Program
    {
        /// <summary>
        /// Əsas proqram girişi.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
