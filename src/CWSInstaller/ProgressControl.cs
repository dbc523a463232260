/*
 * A screen with a running marquee bar, a line of text that can be changed, and a Cancel button
 * that only raises cancelInstall for its subscriber to act on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CWSInstaller
{
    /// <summary>
    /// Shown while the system is analyzed: what is being done, a marquee progress bar and Cancel.
    /// </summary>
    public class ProgressControl : UserControl
    {
        private Label progressLabel;
        private ProgressBar progressBar;
        private Button cancelButton;

        /// <summary>
        /// Raised by the Cancel button.
        /// </summary>
        public event Action cancelInstall;

        public ProgressControl()
        {
            InitializeComponent();
        }

        public string ProgressText
        {
            // Write-only; the label is changed on its owning thread, so the install thread may set
            // it.
            set { this.InvokeIfRequired(delegate { progressLabel.Text = value; }); }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (cancelInstall != null)
            {
                cancelInstall();
            }
        }

        private void InitializeComponent()
        {
            this.progressLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressLabel
            // 
            this.progressLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressLabel.Location = new Point(12, 90);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new Size(447, 23);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(12, 120);
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(447, 23);
            this.progressBar.Style = ProgressBarStyle.Marquee;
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
            // ProgressControl
            // 
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.cancelButton);
            this.Name = "ProgressControl";
            this.Size = new Size(471, 287);
            this.ResumeLayout(false);
        }
    }
}
