/*
 * Drives the installer's screens through the inherited RunningInstaller helpers. Each test starts
 * the installer, clicks buttons by their text, waits for a screen or for the form to close, and
 * answers the message box it expects while checking that box's text. The tests cover moving from
 * the welcome screen through system analysis to the address screen, cancelling from the address
 * and progress screens, and an unmet prerequisite that opens the summary directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CWSInstaller.Tests
{
    public class ScreenTests : RunningInstaller
    {
        [Fact]
        public void Install_AnalyzesTheSystem_ThenAsksForTheAddress()
        {
            Start();
            Assert.IsType<Welcome>(Screen);
            var placed = new List<Control>();
            On(() =>
            {
                // The handler is attached before Install is clicked, so the progress control is
                // recorded even though the address screen has replaced it by the time the test
                // checks.
                Form.Controls.OfType<Panel>().Single().ControlAdded += (sender, e) => placed.Add(e.Control);
                return 0;
            });

            Click("Install");

            WaitForScreen<PolicyServerAddress>();
            // Single fails the test unless exactly one progress control was added during the
            // analysis.
            var progress = On(() => placed.OfType<ProgressControl>().Single());
            Assert.Equal("Analyzing System", Find<Label>(progress).Text);
        }

        [Fact]
        public void AddressScreen_EmptyHost_WarnsAndStays()
        {
            Start();
            Click("Install");
            WaitForScreen<PolicyServerAddress>();

            Click("Continue");

            Assert.Equal("Please enter your Deep Security Manager Address.", Answer(DialogResult.OK));
            Assert.IsType<PolicyServerAddress>(Screen);
            // With no msiexec log in the state folder, the empty address stopped the flow before
            // any install was run.
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(State, "msiexec.log")));
        }

        [Fact]
        public void AddressScreen_CancelConfirmed_Closes()
        {
            Start();
            Click("Install");
            WaitForScreen<PolicyServerAddress>();

            Click("Cancel");

            Assert.Equal("Are you sure you wish to cancel?", Answer(DialogResult.Yes));
            WaitFor(() => Form.IsDisposed);
        }

        [Fact]
        public void ProgressCancelConfirmed_Closes()
        {
            // A newer version ends the analysis in the summary, which leaves closing disabled.
            Record("TMEEForward", "6.0.0.1", "PORT=8080 POLICYSERVER=http://old.test/");
            Start();
            var install = Find<Button>(Screen, b => b.Text == "Install");

            // Cancel is clicked on the progress screen before the analysis can change the screen.
            Form.BeginInvoke((MethodInvoker)(() =>
            {
                install.PerformClick();
                Find<Button>(Screen, b => b.Text == "Cancel").PerformClick();
            }));

            Assert.Equal("Are you sure you wish to cancel?", Answer(DialogResult.Yes));
            WaitFor(() => Form.IsDisposed);
        }

        [Fact]
        public void UnmetPrerequisite_ShowsOnlyTheSummary_AndCloseCloses()
        {
            // The failure message given to Start makes the installer open on the summary instead
            // of the welcome screen.
            Start("Proxy cannot be installed together with Policy Server.");

            Assert.IsType<Summary>(Screen);
            Assert.Equal("Windows prerequisite is not met.", Find<GroupBox>(Screen).Text);
            Assert.Contains("Policy Server", SummaryText());
            Click("Close");
            WaitFor(() => Form.IsDisposed);
        }
    }
}
