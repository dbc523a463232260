/*
 * End-to-end tests that drive the running installer through its screens and prompts. Each test
 * then checks what the installer left behind: the summary text, the msiexec log of install and
 * uninstall command lines, the firewall rule file and the product records. Record sets up
 * reinstall, upgrade, newer-version and cancel cases before the installer starts.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CWSInstaller.Tests
{
    public class ProductTests : RunningInstaller
    {
        /// <summary>
        /// Types the host into the first TextBox on the address screen, leaves the port as shown,
        /// presses Continue and blocks until the work is done.
        /// </summary>
        private void InstallWithHost(string host)
        {
            WaitForScreen<PolicyServerAddress>();
            On(() => Find<TextBox>(Screen).Text = host);
            Click("Continue");
            WaitForTheEnd();
        }

        /// <summary>
        /// Waits until the summary's button is enabled: the work is done.
        /// </summary>
        private void WaitForTheEnd()
        {
            WaitFor(() => Screen is Summary && Find<Button>(Screen).Enabled);
        }

        private static string Rules()
        {
            return File.ReadAllText(Path.Combine(State, "firewall.rules"));
        }

        [Fact]
        public void Install_NothingRecorded_InstallsBothOpensTheirPortsAndSummarizes()
        {
            Start();
            Click("Install");
            InstallWithHost("ps.test");

            var summary = SummaryText();
            Assert.Contains("The installation completed successfully.", summary);
            Assert.Contains("Normandy was successfully installed.", summary);
            Assert.Contains("Forward Proxy was successfully installed.", summary);
            Assert.Contains("The Web service was restarted successfully.", summary);
            Assert.Matches(@"legacy Forward Proxy\. [0-9.]+\r?\n", summary);
            Assert.Matches(@"6\.0 Forward Proxy\. [0-9.]+:8080", summary);
            // Ports 80 and 8080 are the defaults of CWS and TMEEForward, because nothing was
            // recorded.
            Assert.Contains("/i /tmp/ClientWebService.msi PORT=80 POLICYSERVER=http://ps.test/MAWebService2/", Log());
            Assert.Contains("/i /tmp/TMEEForward.msi PORT=8080 POLICYSERVER=http://ps.test/", Log());
            // The forwarder's port has to reach ClientWebService's web.config as the
            // TMEEForwardPort setting.
            Assert.Contains("<add key=\"TMEEForwardPort\" value=\"8080\" />",
                File.ReadAllText(Path.Combine(State, "Program Files", "AlmeZo", "ClientWebService", "web.config")));
            Assert.Equal("ClientWebService TCP 80\nTMEEForward TCP 8080\n", Rules());
            Click("Finish");
            // Finish re-enables closing and closes the form, so the test waits for the form to be
            // disposed.
            WaitFor(() => Form.IsDisposed);
        }

        [Fact]
        public void Uninstall_Yes_RemovesBothAndClosesTheirPorts()
        {
            Start();
            Click("Install");
            // The policy server on the forwarder's port puts both products on one port.
            WaitForScreen<PolicyServerAddress>();
            // This is set before InstallWithHost, which leaves the port box as it is.
            On(() => Find<NumericUpDown>(Screen).Value = 8080);
            InstallWithHost("ps.test");
            Assert.Equal("TMEEForward TCP 8080\n", Rules());
            Dispose();
            Start();
            Click("Install");

            // Answering Yes to the already-installed prompt takes the uninstall path.
            Assert.Contains("installed?", Answer(DialogResult.Yes));

            WaitForTheEnd();
            Assert.Contains("Forward Proxy is uninstalled successfully 6.0.0.0", SummaryText());
            // Splitting on " /x " gives one more piece than there are uninstall commands, so 2
            // means one uninstall per product.
            Assert.Equal(2, Log().Split(new[] { " /x " }, StringSplitOptions.None).Length - 1);
            Assert.False(new CWS().FindProduct().InstalledFound || new TMEEForward().FindProduct().InstalledFound);
            Assert.Equal("", Rules());
        }

        [Fact]
        public void Reinstall_No_ShowsTheRecordedAddress_ThenUninstallsAndInstalls()
        {
            Record("ClientWebService", "5.0.0.0", "PORT=80 POLICYSERVER=http://old.test:81/MAWebService2/");
            Record("TMEEForward", "6.0.0.0", "PORT=8080 POLICYSERVER=http://old.test:81/");
            Start();
            Click("Install");

            Answer(DialogResult.No);

            WaitForScreen<PolicyServerAddress>();
            Assert.Equal("Reinstall", Find<GroupBox>(Screen).Text);
            // The port box shows 81, the port of the recorded policy server address.
            Assert.Equal(81, Find<NumericUpDown>(Screen).Value);
            InstallWithHost("old.test");
            Assert.Contains("Re-installing ClientWebService.", SummaryText());
            // The log must show an uninstall with a braced product code before ClientWebService is
            // installed, and another uninstall after that.
            Assert.Matches(@"/x \{[-0-9a-f]+\}\n.*/i /tmp/ClientWebService.msi PORT=81 POLICYSERVER=http://old.test:81/MAWebService2/\n.*/x", Log());
        }

        [Fact]
        public void OlderVersionRecorded_PromptAndScreensSayUpgrade()
        {
            Record("ClientWebService", "4.0.0.0", "PORT=80 POLICYSERVER=http://old.test/MAWebService2/");
            Start();
            Click("Install");

            Assert.StartsWith("An older version of TauradiParadoxIII", Answer(DialogResult.No));

            WaitForScreen<PolicyServerAddress>();
            Assert.Equal("Upgrade", Find<GroupBox>(Screen).Text);
        }

        [Fact]
        public void NewerVersionRecorded_OffersNothing()
        {
            Record("TMEEForward", "6.0.0.1", "PORT=8080 POLICYSERVER=http://old.test/");
            Start();
            Click("Install");

            WaitForTheEnd();
            Assert.StartsWith("A newer version", SummaryText());
        }

        [Fact]
        public void Cancel_EndsInTheCancelledSummary()
        {
            Record("TMEEForward", "6.0.0.0", "PORT=8080 POLICYSERVER=http://old.test/");
            Start();
            Click("Install");

            Answer(DialogResult.Cancel);

            WaitForTheEnd();
            Assert.Equal("The operation is cancelled.", SummaryText());
        }

        [Fact]
        public void FailingInstall_EndsInTheFailure_WithTheButtonEnabled()
        {
            // Exit code 3 is neither 0 nor 3010, so InstallProduct adds the install failure line
            // and returns false; the base constructor clears this variable before the next test.
            Environment.SetEnvironmentVariable("MSIEXEC_STUB_EXIT", "3");
            Start();
            Click("Install");
            InstallWithHost("ps.test");

            Assert.EndsWith("Failed to install MSI." + Environment.NewLine + "Failed Installing Normandy." + Environment.NewLine, SummaryText());
            Assert.False(new CWS().FindProduct().InstalledFound);
        }
    }
}
