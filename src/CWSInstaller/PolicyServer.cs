/*
 * Reports whether the PolicyServer service executable exists at a fixed path under Program Files
 * and reads its assembly version. FindProduct stores its outcome in Results as well as returning
 * it. Install and uninstall are not supported.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Management;

namespace CWSInstaller
{
    public class PolicyServer : IProduct
    {
        #region IProduct 成员

        public string ProductName
        {
            get { return "PolicyServer"; }
        }

        public MainForm MainForm { get; set; }

        public DetecedResult Results { get; set; }
  

        /// <summary>
        /// Any exception while locating or loading the file is written to the console and treated
        /// as not installed.
        /// </summary>
        public DetecedResult FindProduct()
        {
            try
            {

                string servicePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"AlmeZo\PolicyServer\PolicyServerWindowService.exe");
                if (File.Exists(servicePath))
                {
                    // The executable is loaded into the current process only to read its assembly
                    // version.
                    Assembly asm = Assembly.LoadFile(servicePath);
                    Version ver = asm.GetName().Version;
                    Results = new DetecedResult() { InstalledFound = true, AllowedOperation = AllowedOperation.None, Location = servicePath, PolicyServerAddress = new Uri(@"http://localhost"), VersionInstalled = ver };
                    return Results;
                }

            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
            }

            // Reached when the file is missing or loading threw.
            Results = new DetecedResult() { InstalledFound = false, AllowedOperation = AllowedOperation.None };
            return Results;
        }

        /// <summary>
        /// Always throws, so callers get no msiErrCode.
        /// </summary>
        public bool UninstallProduct(out int msiErrCode)
        {
            throw new NotSupportedException();
        }

        public bool InstallProduct(StringBuilder result)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
