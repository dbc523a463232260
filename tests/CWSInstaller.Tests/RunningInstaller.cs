using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CWSInstaller.Tests
{
    /// <summary>
    /// Runs MainForm as Program does, on a UI thread with a message loop, so that the install
    /// thread's Invoke calls are served; a test drives it through its buttons and message boxes.
    /// Each test starts with nothing recorded and the stand-ins' logs and rules empty.
    /// </summary>
    public abstract class RunningInstaller : IDisposable
    {
        protected static readonly string State = Environment.GetEnvironmentVariable("CWS_STUBS_STATE");

        private static readonly Control Ui = StartUiThread();

        protected MainForm Form;

        protected RunningInstaller()
        {
            Environment.SetEnvironmentVariable("MSIEXEC_STUB_EXIT", null);
            var records = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software", "almezo");
            if (Directory.Exists(records))
            {
                Directory.Delete(records, true);
            }
            foreach (var file in new[] { "msiexec.log", "firewall.rules" })
            {
                File.Delete(Path.Combine(State, file));
            }
        }

        private static Control StartUiThread()
        {
            Control control = null;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return control;
        }

        protected static T On<T>(Func<T> function)
        {
            return (T)Ui.Invoke(function);
        }

        protected void Start(string prerequisites = "")
        {
            Form = On(() =>
            {
                var form = new MainForm(new StringBuilder(prerequisites));
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// Records a product as an earlier install of another version would have.
        /// </summary>
        protected static void Record(string product, string version, string properties)
        {
            var package = Path.Combine(State, product + ".msi");
            File.WriteAllText(package, "ProductCode={" + Guid.NewGuid() + "}\nProductVersion=" + version + "\n");
            Assert.Equal(0, MainForm.InstallNewMSI(package, properties));
        }

        /// <summary>
        /// The screen MainForm has placed in its panel.
        /// </summary>
        protected Control Screen
        {
            get { return On(() => Form.Controls.OfType<Panel>().Single().Controls[0]); }
        }

        protected static T Find<T>(Control screen, Func<T, bool> match = null) where T : Control
        {
            return On(() => All(screen).OfType<T>().First(c => match == null || match(c)));
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        protected static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 300 && !On(condition); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(On(condition), "timed out");
        }

        /// <summary>
        /// Clicks the button without waiting for its handler, which may show a message box.
        /// </summary>
        protected void Click(string buttonText)
        {
            var button = Find<Button>(Screen, b => b.Text == buttonText);
            Ui.BeginInvoke((MethodInvoker)button.PerformClick);
        }

        /// <summary>
        /// Waits for a message box, answers it and returns its text.
        /// </summary>
        protected static string Answer(DialogResult answer)
        {
            Form box = null;
            WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null);
            var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Invoke((MethodInvoker)(() => box.DialogResult = answer));
            return text;
        }

        protected void WaitForScreen<T>()
        {
            WaitFor(() => Screen is T);
        }

        protected string SummaryText()
        {
            return Find<TextBox>(Screen).Text;
        }

        protected static string Log()
        {
            return File.ReadAllText(Path.Combine(State, "msiexec.log"));
        }

        public void Dispose()
        {
            On(() =>
            {
                Form.Dispose();
                return 0;
            });
        }
    }
}
