using System;
using System.Text;
using System.Windows.Forms;
using CWSInstaller.Properties;

namespace CWSInstaller
{
    internal static class Program
    {
        /// <summary>
        /// Collects the unmet prerequisites, then shows MainForm: only its summary where one is unmet.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var prerequisites = new StringBuilder();
            if (new PolicyServer().FindProduct().InstalledFound)
            {
                prerequisites.AppendLine(Resources.ProxyCannotBeInstalledWithPolicyServer);
            }
            Application.Run(new MainForm(prerequisites));
        }
    }
}
