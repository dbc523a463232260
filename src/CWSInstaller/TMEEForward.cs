using System;

namespace CWSInstaller
{
    /// <summary>
    /// The TMEEForward forward proxy, bundled at version 6.0.0.0; it listens on port 8080 unless
    /// recorded otherwise.
    /// </summary>
    public class TMEEForward : MsiProduct
    {
        public TMEEForward() : base(new Version(6, 0, 0, 0), 8080)
        {
        }

        public override string ProductName
        {
            get { return "TMEEForward"; }
        }
    }
}
