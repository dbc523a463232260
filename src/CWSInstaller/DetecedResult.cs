using System;

namespace CWSInstaller
{
    /// <summary>
    /// What IProduct.FindProduct learned about a product on this computer.
    /// </summary>
    public class DetecedResult
    {
        public bool InstalledFound { get; set; }

        public AllowedOperation AllowedOperation { get; set; }

        /// <summary>
        /// Where the product is installed.
        /// </summary>
        public string Location { get; set; }

        public Uri PolicyServerAddress { get; set; }

        public Version VersionInstalled { get; set; }

        public int Port { get; set; }
    }
}
