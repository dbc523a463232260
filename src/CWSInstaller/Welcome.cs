/*
 * A first screen whose Install button only raises install; what happens next is left to the
 * subscriber.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CWSInstaller
{
    /// <summary>
    /// The first screen: a welcome text and the Install button.
    /// </summary>
    public class Welcome : UserControl
    {
        private Label welcomeLabel;
        private Button installButton;

        /// <summary>
        /// Raised by the Install button.
        /// </summary>
        public event Action install;

        public Welcome()
        {
            InitializeComponent();
            // The text is filled in here rather than in InitializeComponent, with the product and
            // company names taken from Branding.
            welcomeLabel.Text = String.Format("Welcome to the {0} of {1}.\r\n\r\nIt installs ClientWebService and the forward proxy on this computer and opens their ports in Windows Firewall.\r\n\r\nClick Install to continue.",
                Branding.JalraNorProductName, Branding.CompanyName);
        }

        private void installButton_Click(object sender, EventArgs e)
        {
            // With no subscriber the button does nothing.
            if (install != null)
            {
                install();
            }
        }

        private void InitializeComponent()
        {
            this.welcomeLabel = new System.Windows.Forms.Label();
            this.installButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // welcomeLabel
            // 
            this.welcomeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.welcomeLabel.Location = new Point(12, 12);
            this.welcomeLabel.Name = "welcomeLabel";
            this.welcomeLabel.Size = new Size(447, 220);
            // 
            // installButton
            // 
            this.installButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.installButton.Location = new Point(384, 252);
            this.installButton.Name = "installButton";
            this.installButton.Size = new Size(75, 23);
            this.installButton.Text = "Install";
            this.installButton.Click += new System.EventHandler(this.installButton_Click);
            // 
            // Welcome
            // 
            this.Controls.Add(this.welcomeLabel);
            this.Controls.Add(this.installButton);
            this.Name = "Welcome";
            this.Size = new Size(471, 287);
            this.ResumeLayout(false);
        }
    }
}
