using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using CWSInstaller.Properties;

namespace CWSInstaller
{
    /// <summary>
    /// ClientWebService, the IIS web service, bundled at version 5.0.0.0; it listens on port 80
    /// unless recorded otherwise. Its record also holds installdir.
    /// </summary>
    public class CWS : MsiProduct
    {
        public CWS() : base(new Version(5, 0, 0, 0), 80)
        {
        }

        public override string ProductName
        {
            get { return "ClientWebService"; }
        }

        /// <summary>
        /// The port the installed ClientWebService was recorded with; Results.Port where none is.
        /// </summary>
        public int InstalledCWSPort()
        {
            var port = ReadRecord("port");
            return port == null ? Results.Port : int.Parse(port);
        }

        /// <summary>
        /// Tells the web service the forwarder's port: appSettings "TMEEForwardPort" in the
        /// web.config of the install folder.
        /// </summary>
        public void UpdateWebConfigTmeePort(int port)
        {
            var map = new ExeConfigurationFileMap() { ExeConfigFilename = Path.Combine(ReadRecord("installdir"), "web.config") };
            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("TMEEForwardPort");
            config.AppSettings.Settings.Add("TMEEForwardPort", port.ToString());
            config.Save();
        }

        /// <summary>
        /// Restarts IIS, so that the web service reads its web.config again.
        /// </summary>
        public void RestartWebSite(StringBuilder result)
        {
            var p = Process.Start(new ProcessStartInfo("iisreset", "/restart"));
            p.WaitForExit();
            result.AppendLine(p.ExitCode == 0 ? Resources.Summary_RestartCWSSuccessfully : Resources.Summary_RestartCWSUnsuccessfully);
        }
    }
}
