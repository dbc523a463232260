using System;
using System.Diagnostics;

namespace CWSInstaller
{
    /// <summary>
    /// Opens and closes ports in Windows Firewall through netsh.
    /// </summary>
    public class Firewall
    {
        public void AddPort2WindowsFirewall(int port, enm_Firewall_Protocol protocol, string name)
        {
            RunNetsh("add rule name=\"{0}\" dir=in action=allow protocol={1} localport={2}", port, protocol, name);
        }

        public void DeletePortFromWindowFirewall(int port, enm_Firewall_Protocol protocol, string name)
        {
            RunNetsh("delete rule name=\"{0}\" protocol={1} localport={2}", port, protocol, name);
        }

        /// <summary>
        /// Runs "netsh advfirewall firewall" with the rule and waits for it. ALL is netsh's "any".
        /// </summary>
        private static void RunNetsh(string rule, int port, enm_Firewall_Protocol protocol, string name)
        {
            var netshProtocol = protocol == enm_Firewall_Protocol.ALL ? "any" : protocol.ToString();
            var p = Process.Start(new ProcessStartInfo("netsh", "advfirewall firewall " + String.Format(rule, name, netshProtocol, port)));
            p.WaitForExit();
        }
    }
}
