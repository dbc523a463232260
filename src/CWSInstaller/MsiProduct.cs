using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using CWSInstaller.Properties;

namespace CWSInstaller
{
    /// <summary>
    /// A product installed from a Windows Installer package that this installer bundles as
    /// "CWSInstaller.&lt;ProductName&gt;.msi". The package records the product in HKLM
    /// SOFTWARE\AlmeZo\&lt;ProductName&gt; with the string values productcode, version, port and
    /// policyserver.
    /// </summary>
    public abstract class MsiProduct : IProduct
    {
        private readonly Version _bundledVersion;

        private readonly int _defaultPort;

        protected MsiProduct(Version bundledVersion, int defaultPort)
        {
            _bundledVersion = bundledVersion;
            _defaultPort = defaultPort;
        }

        public abstract string ProductName { get; }

        public MainForm MainForm { get; set; }

        public DetecedResult Results { get; set; }

        /// <summary>
        /// Set when Windows Installer asked for a restart (exit code 3010) to complete the install.
        /// </summary>
        public bool SystemRestartRequired { get; private set; }

        /// <summary>
        /// The product's record, the 64-bit view first, then Wow6432Node; null when none.
        /// </summary>
        private RegistryKey OpenRecord()
        {
            return Registry.LocalMachine.OpenSubKey("SOFTWARE\\AlmeZo\\" + ProductName, false)
                ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\AlmeZo\\" + ProductName, false);
        }

        /// <summary>
        /// One string value of the product's record; null when it is not recorded.
        /// </summary>
        protected string ReadRecord(string valueName)
        {
            using (RegistryKey rk = OpenRecord())
            {
                return rk == null ? null : (string)rk.GetValue(valueName);
            }
        }

        public DetecedResult FindProduct()
        {
            using (RegistryKey rk = OpenRecord())
            {
                if (rk == null)
                {
                    Results = new DetecedResult() { InstalledFound = false, AllowedOperation = AllowedOperation.Install, Port = _defaultPort };
                    return Results;
                }

                var version = new Version((string)rk.GetValue("version"));
                var comparison = version.CompareTo(_bundledVersion);
                Results = new DetecedResult()
                {
                    InstalledFound = true,
                    AllowedOperation = comparison < 0 ? AllowedOperation.Upgrade : comparison == 0 ? AllowedOperation.Reinstall : AllowedOperation.FailNewerVersion,
                    Location = (string)rk.GetValue("installdir"),
                    PolicyServerAddress = new Uri((string)rk.GetValue("policyserver")),
                    VersionInstalled = version,
                    Port = int.Parse((string)rk.GetValue("port"))
                };
                return Results;
            }
        }

        public bool UninstallProduct(out int errCode)
        {
            errCode = MainForm.UninstallOldMSI(ReadRecord("productcode"));
            return errCode == 0;
        }

        /// <summary>
        /// An installed product is uninstalled first. The bundled package is then installed with
        /// the port and policy server address of Results.
        /// </summary>
        public bool InstallProduct(StringBuilder result)
        {
            int errCode;
            if (Results.InstalledFound && !UninstallProduct(out errCode))
            {
                return false;
            }

            var package = ProductName + ".msi";
            if (!MainForm.WriteResourceFile(package, Path.GetTempPath()))
            {
                return false;
            }
            var exitCode = MainForm.InstallNewMSI(Path.Combine(Path.GetTempPath(), package),
                "PORT=" + Results.Port + " POLICYSERVER=\"" + Results.PolicyServerAddress + "\"");
            if (exitCode == 3010)
            {
                SystemRestartRequired = true;
            }
            else if (exitCode != 0)
            {
                result.AppendLine(Resources.FailedToInstallMSI);
                return false;
            }
            return true;
        }
    }
}
