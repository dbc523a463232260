/*
 * A screen that collects the policy server's host and port. Its getters and setters run on the
 * thread that owns the controls through InvokeIfRequired, so the install thread can fill it in and
 * read the finished addresses. Continue raises addressReady only when the host holds more than
 * whitespace, and Cancel raises cancelAddress; the screen itself acts on neither.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CWSInstaller.Properties;

namespace CWSInstaller
{
    /// <summary>
    /// Asks for the policy server's host and port, which both products are installed with.
    /// </summary>
    public class PolicyServerAddress : UserControl
    {
        public delegate void cancelPSAddress();

        public delegate void continuePSAddress();

        /// <summary>
        /// Raised by the Cancel button.
        /// </summary>
        public event cancelPSAddress cancelAddress;

        /// <summary>
        /// Raised by the Continue button once a host is entered.
        /// </summary>
        public event continuePSAddress addressReady;

        private GroupBox addressGroupBox;
        private Label hostLabel;
        private TextBox hostTextBox;
        private Label portLabel;
        private NumericUpDown portNumericUpDown;
        private Button continueButton;
        private Button cancelButton;

        public PolicyServerAddress()
        {
            InitializeComponent();
            // InitializeComponent gives the group box no title, and ChangeGroupBoxText can replace
            // this one later.
            addressGroupBox.Text = Branding.ProductName;
            // The install thread may fill the screen before it is placed: with the handle made
            // here, that is marshalled too.
            CreateControl();
        }

        /// <summary>
        /// "http://host:port/", the address TMEEForward is installed with.
        /// </summary>
        public string ServerAddressTMEE
        {
            get { return ServerAddress(""); }
        }

        /// <summary>
        /// "http://host:port/MAWebService2/", the address ClientWebService is installed with.
        /// </summary>
        public string ServerAddressMAWebService2
        {
            get { return ServerAddress("MAWebService2/"); }
        }

        private string ServerAddress(string path)
        {
            string address = null;
            this.InvokeIfRequired(delegate { address = String.Format("http://{0}:{1}/{2}", hostTextBox.Text.Trim(), portNumericUpDown.Value, path); });
            return address;
        }

        public void ChangeGroupBoxText(string text)
        {
            this.InvokeIfRequired(delegate { addressGroupBox.Text = text; });
        }

        public void SetPolicyServerAddress(string host, int port)
        {
            this.InvokeIfRequired(delegate
            {
                hostTextBox.Text = host;
                // A port outside the box's range of 1 to 65535 makes the NumericUpDown throw
                // rather than clamp.
                portNumericUpDown.Value = port;
            });
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            // A host of only whitespace counts as empty, so the message box is shown and no event
            // is raised.
            if (hostTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, Resources.PleaseEnterYourVELNENORPolicyServerAddress, Resources.InstallerMessageBoxCaption);
                return;
            }
            // With no subscriber the click does nothing.
            if (addressReady != null)
            {
                addressReady();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (cancelAddress != null)
            {
                cancelAddress();
            }
        }

        private void InitializeComponent()
        {
            this.addressGroupBox = new System.Windows.Forms.GroupBox();
            this.hostLabel = new System.Windows.Forms.Label();
            this.hostTextBox = new System.Windows.Forms.TextBox();
            this.portLabel = new System.Windows.Forms.Label();
            this.portNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.continueButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.addressGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // addressGroupBox
            // 
            this.addressGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.addressGroupBox.Controls.Add(this.hostLabel);
            this.addressGroupBox.Controls.Add(this.hostTextBox);
            this.addressGroupBox.Controls.Add(this.portLabel);
            this.addressGroupBox.Controls.Add(this.portNumericUpDown);
            this.addressGroupBox.Location = new Point(3, 3);
            this.addressGroupBox.Name = "addressGroupBox";
            this.addressGroupBox.Size = new Size(465, 240);
            // 
            // hostLabel
            // 
            this.hostLabel.Location = new Point(16, 40);
            this.hostLabel.Name = "hostLabel";
            this.hostLabel.Size = new Size(60, 23);
            this.hostLabel.Text = "Host:";
            // 
            // hostTextBox
            // 
            this.hostTextBox.Location = new Point(80, 37);
            this.hostTextBox.Name = "hostTextBox";
            this.hostTextBox.Size = new Size(360, 20);
            // 
            // portLabel
            // 
            this.portLabel.Location = new Point(16, 76);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new Size(60, 23);
            this.portLabel.Text = "Port:";
            // 
            // portNumericUpDown
            // 
            this.portNumericUpDown.Location = new Point(80, 73);
            this.portNumericUpDown.Maximum = 65535;
            this.portNumericUpDown.Minimum = 1;
            this.portNumericUpDown.Name = "portNumericUpDown";
            this.portNumericUpDown.Size = new Size(80, 20);
            this.portNumericUpDown.Value = 80;
            // 
            // continueButton
            // 
            this.continueButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.continueButton.Location = new Point(303, 252);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new Size(75, 23);
            this.continueButton.Text = "Continue";
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Location = new Point(384, 252);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // PolicyServerAddress
            // 
            this.Controls.Add(this.addressGroupBox);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.cancelButton);
            this.Name = "PolicyServerAddress";
            this.Size = new Size(471, 287);
            this.addressGroupBox.ResumeLayout(false);
            this.addressGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
