/*
 * A closing screen whose text, title and button label are all set through InvokeIfRequired, so the
 * install thread can fill it. The Finish button starts disabled, and EnableContinueButton is the
 * only member that makes it usable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CWSInstaller
{
    /// <summary>
    /// The last screen: what was done, and a button, disabled until the work ends, that closes
    /// the installer.
    /// </summary>
    public class Summary : UserControl
    {
        private GroupBox summaryGroupBox;
        private TextBox summaryTextBox;
        private Button continueButton;

        public Summary()
        {
            InitializeComponent();
            // The install thread may set the text before the summary is placed: with the handle
            // made here, that is marshalled too.
            CreateControl();
        }

        public string SummaryText
        {
            set { this.InvokeIfRequired(delegate { summaryTextBox.Text = value; }); }
        }

        public void ChangeGroupBoxText(string text)
        {
            this.InvokeIfRequired(delegate { summaryGroupBox.Text = text; });
        }

        public void ChangeContinueButtonText(string text)
        {
            this.InvokeIfRequired(delegate { continueButton.Text = text; });
        }

        public void EnableContinueButton()
        {
            // Nothing else in this class enables the button, so a run that never calls this leaves
            // the summary without a way to close it.
            this.InvokeIfRequired(delegate { continueButton.Enabled = true; });
        }

        /// <summary>
        /// Closing is disabled while the summary shows, so it is enabled again before the close.
        /// </summary>
        private void continueButton_Click(object sender, EventArgs e)
        {
            // Precondition: the summary sits in a MainForm, because FindForm's result is cast to
            // that type.
            var mainForm = (MainForm)FindForm();
            mainForm.cmdEnableX_Click();
            mainForm.Close();
        }

        private void InitializeComponent()
        {
            this.summaryGroupBox = new System.Windows.Forms.GroupBox();
            this.summaryTextBox = new System.Windows.Forms.TextBox();
            this.continueButton = new System.Windows.Forms.Button();
            this.summaryGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // summaryGroupBox
            // 
            this.summaryGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.summaryGroupBox.Controls.Add(this.summaryTextBox);
            this.summaryGroupBox.Location = new Point(3, 3);
            this.summaryGroupBox.Name = "summaryGroupBox";
            this.summaryGroupBox.Size = new Size(465, 240);
            this.summaryGroupBox.Text = "Summary";
            // 
            // summaryTextBox
            // 
            this.summaryTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.summaryTextBox.Location = new Point(6, 19);
            this.summaryTextBox.Multiline = true;
            this.summaryTextBox.Name = "summaryTextBox";
            this.summaryTextBox.ReadOnly = true;
            this.summaryTextBox.ScrollBars = ScrollBars.Vertical;
            this.summaryTextBox.Size = new Size(453, 215);
            // 
            // continueButton
            // 
            this.continueButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.continueButton.Enabled = false;
            this.continueButton.Location = new Point(384, 252);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new Size(75, 23);
            this.continueButton.Text = "Finish";
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // Summary
            // 
            this.Controls.Add(this.summaryGroupBox);
            this.Controls.Add(this.continueButton);
            this.Name = "Summary";
            this.Size = new Size(471, 287);
            this.summaryGroupBox.ResumeLayout(false);
            this.summaryGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
