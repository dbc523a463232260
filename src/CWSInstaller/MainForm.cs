/*
 * A Windows Forms wizard that installs, upgrades, reinstalls or uninstalls the two products held
 * in _products, showing one step control at a time inside panelHolder. The constructor shows
 * either a prerequisites summary or the welcome screen. The welcome screen's install event starts
 * scanForInstalls on a worker thread, which detects both products. It then offers an uninstall,
 * stops, or shows the address screen. When the address is ready, InstallAllProducts runs on a new
 * thread and writes its progress into the summary control. The static closeButtonDisabled flag is
 * shared by PlaceControl, the system-menu helpers, WndProc, ProcessCmdKey and OnFormClosing, and
 * decides whether the window may close.
 */
#region Using directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceProcess;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using CWSInstaller.Properties;

#endregion

namespace CWSInstaller
{
    /// <summary>
    /// Hosts the installer wizard. Worker threads update the UI through Invoke, either directly or
    /// through the placed controls.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Prevent user closing the form
        /// </summary>
        private const Int32 SC_CLOSE = 0Xf060;

        /// <summary>
        /// Passed to EnableMenuItem to make the system-menu close item usable again.
        /// </summary>
        private const Int32 MF_ENABLED = 0X0000;

        /// <summary>
        /// Passed to EnableMenuItem to grey out the system-menu close item.
        /// </summary>
        private const Int32 MF_GREYED = 0X0001;

        /// <summary>
        /// Prevent user closing the form
        /// </summary>
        private static bool closeButtonDisabled = false;

        /// <summary>
        /// Write-only and static. The value it sets is read only in OnFormClosing, and only for a
        /// Windows shutdown while closing is disabled.
        /// </summary>
        public static bool SetCanBeClosed
        {
            set { canBeClosed = value; }
        }
        private static bool canBeClosed = true;

        /// <summary>
        /// Holds the latest worker thread. WelcomeControlOnInstall and PSAddressReady both
        /// overwrite it, and it is never joined or aborted here.
        /// </summary>
        private Thread _installThread;

        private System.ComponentModel.IContainer components;
        public PictureBox logoPictureBox;
        private Panel panelHolder;
        private Label label1;

        /// <summary>
        /// Copies an embedded manifest resource to disk in 32 KB chunks. Unless alreadyCombined is
        /// true, destinationPath is a folder and the resource name becomes the file name: resource
        /// "a.msi" with "C:\Temp" writes "C:\Temp\a.msi". On any failure it shows a message through
        /// Invoke, so the form's handle must exist, and it returns false.
        /// </summary>
        public Boolean WriteResourceFile(string resource, string destinationPath, bool alreadyCombined = false)
        {
            System.IO.Stream myStreamOrNull = null;
            try
            {
                var myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                var nameSpace = typeof (MainForm).Namespace;
                // Manifest names are namespace-qualified, so the lookup is "CWSInstaller."
                // followed by resource.
                myStreamOrNull = myAssembly.GetManifestResourceStream(nameSpace + "." + resource);



                // The resource name does not match any embedded resource.
                if (myStreamOrNull == null)
                {
                    var errorMessage = String.Format(Resources.FailedToGetResourceStream, resource);
                    Invoke((Func<DialogResult>) (() => MessageBox.Show(errorMessage)));
                    return false;
                }
                if (!alreadyCombined)
                    destinationPath = Path.Combine(destinationPath, resource);

                // FileMode.Create truncates a file that already exists at the path.
                using (var fileStreamOut = new FileStream(destinationPath,
                                                          FileMode.Create))
                {
                    var writer = new BinaryWriter(fileStreamOut);
                    var buff = new byte[32768];
                    int bytesRead;

                    // Read returns 0 only at the end of the stream, which ends the loop. A short
                    // read writes just bytesRead bytes.
                    while ((bytesRead = myStreamOrNull.Read(buff, 0, buff.Length)) > 0)
                    {
                        writer.Write(buff, 0, bytesRead);
                    }
                    writer.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                {
                    var errorMessage = String.Format(Resources.FailedToGetResourceStreamWithException, ex);
                    Invoke((Func<DialogResult>) (() => MessageBox.Show( errorMessage)));
                }
                // After an exception, a file at destinationPath may be partial or empty.
                return false;
            }
            finally
            {
                if (myStreamOrNull != null)
                    myStreamOrNull.Dispose();
                // Runs after every call, whether it succeeded or failed.
                GC.Collect();
            }
        }
        /// <summary>
        /// Values are used as indexes into _products, so their order must match that array: CWS at
        /// 0, TMEEForward at 1.
        /// </summary>
        enum ProductEnum
        {
            CWS,
            TMEEForward
        };

        
        /// <summary>
        /// Builds the closing text of a successful install. Any exception replaces the whole
        /// summary with the exception text.
        /// </summary>
        private string BuildSummary()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                string hostIPv4Address = "";
                // Takes the first IPv4 address of the host. If none is found, the address in the
                // text is left empty.
                foreach (var ipAddress in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        hostIPv4Address = ipAddress.ToString();
                        break;
                    }
                }

                sb.AppendLine(Resources.Summary_InstallationIsSuccessful);
                sb.AppendLine(Resources.Summary_YouCanInstallClientToConnectToThisComputer);
                sb.Append(String.Format(Resources.Summary_LegacyClientCanUse, hostIPv4Address));
                // The port is appended only when it is not 80. For example, 8080 gives
                // "address:8080", while 80 gives just "address".
                int CWSport = ((CWS)_products[(int)ProductEnum.CWS]).InstalledCWSPort();
                if (CWSport != 80)
                    sb.Append(":" + CWSport.ToString());
                sb.AppendLine("");

                string tmeeForwardPort = _products[(int)ProductEnum.TMEEForward].Results.Port.ToString();
                // The registry "port" value, read from the native key or else the Wow6432Node key,
                // overrides the detected port. If neither key exists, Results.Port stays. A
                // missing value reads as null and formats as empty.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\AlmeZo\\TMEEForward", false))
                {
                    if (rk != null)
                    {
                        tmeeForwardPort = (string)rk.GetValue("port");
                    }
                    else
                    {
                        using (RegistryKey rkWow = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\AlmeZo\\TMEEForward", false))
                        {
                            if (rkWow != null)
                                tmeeForwardPort = (string)rkWow.GetValue("port");
                        }
                    }
                }
                sb.AppendLine(String.Format(Resources.Summary_50ClientCanUse, hostIPv4Address,tmeeForwardPort));
                return sb.ToString();
            } catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Array order must match ProductEnum, because every lookup casts by index.
        /// </summary>
        private IProduct[] _products = { new CWS(), new TMEEForward() };


        /// <summary>
        /// Each screen is created once and reused. PlaceControl swaps them in and out of
        /// panelHolder.
        /// </summary>
        private Welcome welcomeControl = new Welcome();

        private ProgressControl progressControl = new ProgressControl();
        private Summary summaryControl = new Summary();
        private PolicyServerAddress psControl = new PolicyServerAddress();


        /// <summary>
        /// 
        /// </summary>
        /// <param name="prerequisites"></param>
        public MainForm( StringBuilder prerequisites)
        {
            // Products get a back reference to the form before any of them is used.
            foreach (var p in _products)
            {
                p.MainForm = this;
            }
            InitializeComponent();
            
            // With prerequisite messages, the wizard only shows them with a Close button. Passing
            // true to PlaceControl leaves the close button enabled, and install never starts.
            if (prerequisites != null && prerequisites.Length > 0)
            {
                summaryControl.ChangeContinueButtonText( Resources.Summary_Close);
                summaryControl.ChangeGroupBoxText(Resources.Summary_Prerequisite);
                summaryControl.SummaryText = prerequisites.ToString();
                summaryControl.EnableContinueButton();
                PlaceControl(summaryControl, true);
            }
            else
            {
                PlaceControl(welcomeControl);
            }

            // Event wiring happens after the first screen is placed. This is fine because no event
            // can fire before the constructor returns.
            welcomeControl.install += WelcomeControlOnInstall;
            progressControl.cancelInstall += ProgressControlOnCancelInstall;

            // Cancelling the address screen goes through the same confirmation as cancelling
            // progress.
            psControl.cancelAddress += new PolicyServerAddress.cancelPSAddress(cancelInstall);
            psControl.addressReady += new PolicyServerAddress.continuePSAddress(PSAddressReady);
        }

        /// <summary>
        /// Starts the install before showing the summary. The summary screen disables closing, and
        /// the worker thread fills in its text.
        /// </summary>
        private void PSAddressReady()
        {
            _installThread = new Thread(InstallAllProducts);
            _installThread.Start();
            PlaceControl(summaryControl);
        }
        /// <summary>
        /// Runs on a worker thread. It applies the chosen addresses, handles CWS and then
        /// TMEEForward, and stops at the first failure with only the continue button enabled. After
        /// that it patches and restarts CWS, opens firewall ports, appends the summary and may
        /// offer a restart.
        /// </summary>
        private void InstallAllProducts()
        {
            try
            {
                var sb = new StringBuilder();
                var cws = (CWS)_products[(int)ProductEnum.CWS];
                var tmeeForward = (TMEEForward)_products[(int)ProductEnum.TMEEForward];
                
                    string operationString = null;
                    bool cwsSucceed = false;
                // An address that does not parse as an absolute URI throws here and ends in the
                // catch below.
                cws.Results.PolicyServerAddress = new Uri(psControl.ServerAddressMAWebService2);

                    tmeeForward.Results.PolicyServerAddress = new Uri(psControl.ServerAddressTMEE);

                    // Any operation other than these three leaves operationString null, so CWS is
                    // skipped.
                    switch (cws.Results.AllowedOperation)
                    {
                        case AllowedOperation.Install:
                            operationString = Resources.Summary_InstallingCWS;
                            break;
                        case AllowedOperation.Upgrade:
                            operationString = Resources.Summary_UpgradingCWS;
                            break;
                        case AllowedOperation.Reinstall:
                            operationString = Resources.Summary_ReinstallingCWS;
                            break;
                    }

                    if (!string.IsNullOrEmpty(operationString))
                    {
                        sb.AppendLine(operationString);
                        
                        cws.Results.Port = tmeeForward.Results.PolicyServerAddress.Port;
                        summaryControl.SummaryText = sb.ToString();
                    
                        // InstallProduct appends its own lines to sb, so later SummaryText updates
                        // include them.
                        if (!cws.InstallProduct(sb))
                        {
                            sb.AppendLine( Resources.Summary_InstallingCWS50Failed);
                            summaryControl.SummaryText = sb.ToString();
                            summaryControl.EnableContinueButton();
                            // The return skips TMEEForward, the firewall rules and the summary.
                            return;
                        }
                        sb.AppendLine(Resources.Summary_InstallingCWS50Succeed);
                        cwsSucceed = true;

                    }
                    // Reset so that the CWS text cannot satisfy the TMEEForward check below.
                    operationString = null;

                    switch (tmeeForward.Results.AllowedOperation)
                    {
                        case AllowedOperation.Install:
                            operationString = Resources.Summary_InstallingVELNENORForward;
                            break;
                        case AllowedOperation.Upgrade:
                            operationString = Resources.Summary_UpgradingVELNENORForward;
                            break;
                        case AllowedOperation.Reinstall:
                            operationString = Resources.Summary_ReinstallingVELNENORForward;
                            break;
                    }
                    if (!String.IsNullOrEmpty(operationString))
                    {
                        sb.AppendLine(operationString);
                        summaryControl.SummaryText = sb.ToString();
                        if (!tmeeForward.InstallProduct(sb))
                        {
                            sb.AppendLine(Resources.Summary_InstallingVELNENORForwardFailed);
                            summaryControl.SummaryText = sb.ToString();
                            summaryControl.EnableContinueButton();
                            return;
                        }
                        sb.AppendLine(Resources.Summary_InstallingTMEEforwardSucceed);
                    }
                    // Only when CWS was handled in this run. It receives TMEEForward's final port,
                    // which was set during its install.
                    if (cwsSucceed)
                    {
                        cws.UpdateWebConfigTmeePort(tmeeForward.Results.Port);
                        cws.RestartWebSite(sb);
                    }

                // If both ports are equal, the port is opened once, under TMEEForward's name.
                Dictionary<int, string> firewallRule = new Dictionary<int, string>();
                firewallRule[cws.InstalledCWSPort()] = cws.ProductName;
                firewallRule[tmeeForward.Results.Port] = tmeeForward.ProductName;
                // The dictionary always has one or two entries here, so the result is ignored.
                AddRuleToWindowsFirewall(firewallRule);


                    // Reads ports from the registry, so it must run after both installs.
                    sb.AppendLine(BuildSummary());

                // The question is shown on the UI thread through Invoke. Yes starts a hidden
                // forced restart with a 30-second delay, and this method then goes on to finish
                // the summary.
                if (cws.SystemRestartRequired)
                {
                    var msgRestart1 = Resources.Summary_RestartToCompleteTheInstallion;
                    var msgRestart2 = Resources.RestartToCompleteTheInstallationWithYesNo;
                    sb.AppendLine(msgRestart1);
                    var result = (DialogResult) Invoke(
                        (Func<DialogResult>)
                            (() =>
                                MessageBox.Show(msgRestart2, Resources.InstallerMessageBoxCaption,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning)));
                    if (result == DialogResult.Yes)
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = "cmd",
                            WindowStyle = ProcessWindowStyle.Hidden,
                            Arguments = "/C shutdown -f -r -t 30"
                        });

                    }
                }

                summaryControl.SummaryText = sb.ToString();
                summaryControl.EnableContinueButton();
            }
            catch (Exception ex)
            {
                // After an exception the continue button is not enabled by this method.
                this.Invoke((Func<DialogResult>) (() => MessageBox.Show(ex.ToString())));
            }
        }
        /// <summary>
        /// Removes only the products detection found, CWS first, and stops at the first failure
        /// with the continue button enabled. It runs on the scan worker thread.
        /// </summary>
        private void UninstallAllProducts()
        {
            try
            {
                var sb = new StringBuilder();
                var cws = (CWS)_products[(int)ProductEnum.CWS];
                var tmeeForward = (TMEEForward)_products[(int)ProductEnum.TMEEForward];
                
                if (cws.Results.InstalledFound)
                {

                    sb.AppendLine(Resources.Summary_UninstallingClientWebService);
                    summaryControl.SummaryText = sb.ToString();
                    int ret = 0;
                    if (!cws.UninstallProduct(out ret))
                    {
                        sb.AppendLine(String.Format(Resources.Summary_UninstallingClientWebServiceFailed, cws.Results.VersionInstalled));
                        summaryControl.SummaryText = sb.ToString();
                        summaryControl.EnableContinueButton();
                        return;
                    }
                    sb.AppendLine(String.Format(Resources.Summary_UninstallingClientWebServiceSucceed, cws.Results.VersionInstalled));
                }

                if (tmeeForward.Results.InstalledFound)
                {
                    sb.AppendLine(Resources.Summary_UninstallingVELNENORForwardService);
                    summaryControl.SummaryText = sb.ToString();
                    int ret = 0;
                    if (!tmeeForward.UninstallProduct(out ret))
                    {
                        sb.AppendLine(String.Format(Resources.Summary_UninstallingVELNENORForwardServiceFailed, tmeeForward.Results.VersionInstalled));
                        // This MSI exit code gets an extra explanatory line in the summary.
                        if (ret == 1605)
                        {
                            sb.AppendLine(Resources.Summary_MsiUninstallFailed_errCode1605);
                        }
                        summaryControl.SummaryText = sb.ToString();
                        summaryControl.EnableContinueButton();
                        return;
                    }
                    sb.AppendLine(String.Format(Resources.Summary_UninstallingVELNENORForwardServiceSucceed, tmeeForward.Results.VersionInstalled));
                    
                }


                summaryControl.SummaryText = sb.ToString();
               
                summaryControl.EnableContinueButton();
            }
            catch (Exception ex)
            {
                this.Invoke((Func<DialogResult>)(() => MessageBox.Show(ex.ToString())));
            }
        }
        /// <summary>
        /// Asks for confirmation. No does nothing, so the current screen stays.
        /// </summary>
        private void cancelInstall()
        {
            if (MessageBox.Show(Resources.AreYouSureYouWishToCancel, Resources.InstallerMessageBoxCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The progress screen disables closing, so it is enabled again before the close.
                cmdEnableX_Click();
                Close();
            }
        }

        /// <summary>
        /// Handler for the progress screen's cancel event.
        /// </summary>
        private void ProgressControlOnCancelInstall()
        {

            cancelInstall();
        }

        /// <summary>
        /// Shows progress first, which disables closing, and then scans on a separate thread so the
        /// UI stays responsive.
        /// </summary>
        private void WelcomeControlOnInstall()
        {
            PlaceControl(progressControl);
            _installThread = new Thread(scanForInstalls);
            _installThread.Start();
        }

        /// <summary>
        /// Returns false only for an empty dictionary. The result of each firewall call is not
        /// checked, and every port is added as TCP under the product name.
        /// </summary>
        private bool AddRuleToWindowsFirewall(Dictionary<int, string> firewallRule)
        {
            if (firewallRule.Count == 0)
            {
                return false;
            }

            var fwObj = new Firewall();
            foreach (var rule in firewallRule)
            {
                fwObj.AddPort2WindowsFirewall(rule.Key, enm_Firewall_Protocol.TCP, rule.Value);
            }
            return true;


        }
        /// <summary>
        /// Mirrors AddRuleToWindowsFirewall for deletion, using the same port and name pairs.
        /// </summary>
        private bool RemoveRuleFromWindowsFirewall(Dictionary<int, string> firewallRule)
        {
            if (firewallRule.Count == 0)
            {
                return false;
            }

            var fwObj = new Firewall();
            foreach (var rule in firewallRule)
            {
                fwObj.DeletePortFromWindowFirewall(rule.Key, enm_Firewall_Protocol.TCP, rule.Value);
            }
            return true;
        }

        /// <summary>
        /// Runs on a worker thread. It detects both products, then chooses: a newer installed
        /// version stops the wizard, an existing install brings an
        /// Uninstall/Reinstall-or-Upgrade/Cancel prompt, and no install goes straight to the
        /// address screen.
        /// </summary>
        private void scanForInstalls()
        {
            progressControl.ProgressText = Resources.Progress_AnalyzingSystem;
            foreach( var p in _products)
            {
                p.FindProduct();
            }

            TMEEForward tmForward = (TMEEForward)_products[(int)ProductEnum.TMEEForward];
            var tmeeForwardInstalled = tmForward.Results;

            CWS cws = (CWS)_products[(int)ProductEnum.CWS];
            var cwsInstalled = cws.Results;
            
            if (tmeeForwardInstalled.InstalledFound || cwsInstalled.InstalledFound)
            {
                // If either product reports a newer installed version, nothing is changed. Passing
                // true keeps the close state the progress screen set.
                if (cwsInstalled.AllowedOperation == AllowedOperation.FailNewerVersion || tmeeForwardInstalled.AllowedOperation == AllowedOperation.FailNewerVersion)
                {
                    summaryControl.SummaryText = Resources.Summary_ExistingProxyVersionIsNewer;
                    PlaceControl(summaryControl, true);
                    summaryControl.EnableContinueButton();
                    return;
                }

                bool doesNeedAdditionalWarning = false;

                // The upgrade wording is used if either installed product allows Upgrade.
                // Proxy_313 is inserted only when CWS is the one upgrading; for example, an
                // upgrade of TMEEForward alone uses the upgrade template with Proxy_50.
                var uninstallPromptFormatString = Resources.DoYouWantToUninstallYesToUninstallNoToReinstall;
                if ((tmeeForwardInstalled.InstalledFound && tmeeForwardInstalled.AllowedOperation == AllowedOperation.Upgrade) || 
                    (cwsInstalled.InstalledFound && cwsInstalled.AllowedOperation == AllowedOperation.Upgrade))
                {
                    uninstallPromptFormatString = Resources.DoYouWantToUninstallYesToUninstallNoToUpgrade;

                    if (cwsInstalled.InstalledFound && cwsInstalled.AllowedOperation == AllowedOperation.Upgrade)
                    {
                        doesNeedAdditionalWarning = true;
                    }
                }

                var uninstallPrompt = string.Format(uninstallPromptFormatString, doesNeedAdditionalWarning ? Resources.Proxy_313 : Resources.Proxy_50);
                // The resource text holds literal backslash-n pairs, which are turned into real
                // line breaks here.
                uninstallPrompt = uninstallPrompt.Replace("\\n", "\n");

                
                // Yes uninstalls, No continues to reinstall or upgrade, and Cancel ends the
                // wizard.
                var result = MessageBox.Show(this, uninstallPrompt, Resources.InstallerMessageBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {

                    summaryControl.ChangeGroupBoxText(Resources.Summary_Uninstall);
                    summaryControl.SummaryText = Resources.Summary_UninstallProxy;
                    PlaceControl(summaryControl);

                    // Rules are removed before the uninstall, while the installed ports can still
                    // be read. Equal ports collapse into one entry under TMEEForward's name.
                    Dictionary<int, string> firewallRule = new Dictionary<int, string>();
                    firewallRule[cws.InstalledCWSPort()] = cws.ProductName;
                    firewallRule[tmForward.Results.Port] = tmForward.ProductName;
                    RemoveRuleFromWindowsFirewall(firewallRule);

                    // Runs synchronously on this same worker thread.
                    UninstallAllProducts();
                }
                else
                {
                    if ((cwsInstalled.InstalledFound && cwsInstalled.AllowedOperation == AllowedOperation.Upgrade) || 
                        (tmeeForwardInstalled.InstalledFound && tmeeForwardInstalled.AllowedOperation == AllowedOperation.Upgrade))
                    {
                        // The group box titles use the same upgrade test as the prompt wording.
                        psControl.ChangeGroupBoxText(Resources.Summary_Upgrade);
                        summaryControl.ChangeGroupBoxText(Resources.Summary_Upgrade);
                    }
                    else
                    {
                        psControl.ChangeGroupBoxText(Resources.Summary_Reinstall);
                        summaryControl.ChangeGroupBoxText(Resources.Summary_Reinstall);
                    }

                    if (result == DialogResult.No)
                    {
                        BothCWSAndTMEEForward(cwsInstalled, tmeeForwardInstalled);
                    }
                    else
                    { //cancel
                        summaryControl.SummaryText = Resources.Summary_OperationIsCanceled;
                        PlaceControl(summaryControl, true);
                        summaryControl.EnableContinueButton();
                    }
                }
            }
            else
            {
                // Neither product was found, so the wizard goes straight to the fresh-install
                // plan.
                BothCWSAndTMEEForward(cwsInstalled, tmeeForwardInstalled);
            }
        }

        [Obsolete]
        private void NeitherInstalled(DetecedResult cws, DetecedResult tmeeForward)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Resources.Summary_FailedToDetectVELNENORForwardOrCWS);

            summaryControl.SummaryText = sb.ToString();
            PlaceControl(psControl);
        }
        /// <summary>
        /// Writes the planned actions into the summary text, which is not shown yet. It prefills
        /// the address screen from the installed CWS address, then shows that screen, which enables
        /// closing.
        /// </summary>
        private void BothCWSAndTMEEForward(DetecedResult cws, DetecedResult tmeeForward)
        {
            StringBuilder sb = new StringBuilder();
            // Both parts of the test must hold; a found product without a version is reported as a
            // fresh install.
            if (tmeeForward.InstalledFound && tmeeForward.VersionInstalled != null)
            {
                sb.AppendLine(String.Format(Resources.Summary_UninstallAndReinstallVELNENORForward, tmeeForward.VersionInstalled));
            }
            else
            {
                sb.AppendLine(Resources.Summary_WillInatallVELNENORForward);
            }

            if (cws.InstalledFound && cws.VersionInstalled != null)
            {
                sb.AppendLine(String.Format(Resources.Summary_UninstallAndReinstallCWS, cws.VersionInstalled));
                // Prefills host and port from the address detection found for the installed CWS.
                psControl.SetPolicyServerAddress(cws.PolicyServerAddress.Host, cws.PolicyServerAddress.Port);
            }
            else
            {
                sb.AppendLine(Resources.Summary_WillInatallCWS);
            }
                

            summaryControl.SummaryText = sb.ToString();
            PlaceControl(psControl);
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="control"></param>
        public void PlaceControl(Control control, bool displaySummaryOnly = false)
        {
            // These locals hide the fields of the same name and refer only to the control passed
            // in.
            Summary summaryControl = control as Summary;
            ProgressControl progressControl = control as ProgressControl;
            if (!displaySummaryOnly)
            {
                // The summary and progress screens disable closing and every other screen enables
                // it. With displaySummaryOnly set, the close state is left unchanged.
                if (summaryControl != null || progressControl != null )
                {
                    cmdDisableX_Click();
                }
                else
                {
                    cmdEnableX_Click();
                }
            }

            // Worker threads call this method, so the panel change is marshalled to the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate {
                    // Running on the UI thread
                    panelHolder.Controls.Clear();
                    panelHolder.Controls.Add(control);

                    control.Location = new Point(0, 0);
                    // The control fills the panel minus a 5-pixel margin on each axis.
                    control.Size = new Size(panelHolder.Size.Width - 5, panelHolder.Size.Height - 5);


                });
            }
            else
            {
                panelHolder.Controls.Clear();
                panelHolder.Controls.Add(control);

                control.Location = new Point(0, 0);
                control.Size = new Size(panelHolder.Size.Width - 5, panelHolder.Size.Height - 5);
            }


        }

        /// <summary>
        /// Changes the process-wide current directory to the temp folder and removes quotes so the
        /// code stays one argument. It runs a quiet, no-restart msiexec uninstall, blocks until it
        /// exits, and returns its exit code.
        /// </summary>
        public static int UninstallOldMSI(string msiCode)
        {
            Directory.SetCurrentDirectory(Path.GetTempPath());
            var safeMsiCode = (msiCode ?? string.Empty).Replace("\"", string.Empty);
            var p = new Process
            {
                StartInfo = new ProcessStartInfo("msiexec", " /norestart /qn " + "/x \"" + safeMsiCode + "\"")
            };
            p.Start();
            p.WaitForExit();
            return p.ExitCode;
        }

        /// <summary>
        /// Same pattern as UninstallOldMSI with /i. The extra arguments are appended unquoted after
        /// the file name.
        /// </summary>
        public static int InstallNewMSI(string msiFileName, string arguments)
        {
            Directory.SetCurrentDirectory(Path.GetTempPath());
            var safeMsiFileName = (msiFileName ?? string.Empty).Replace("\"", string.Empty);
            var p = new Process
            {
                StartInfo = new ProcessStartInfo("msiexec", " /norestart /qn " + "/i \"" + safeMsiFileName + "\"" + " " + arguments)
            };
            p.Start();
            p.WaitForExit();
            return p.ExitCode;
        }


        /// <summary>
        /// Returns the window's system menu; revert false means the current menu is changed, not a
        /// reset copy.
        /// </summary>
        [DllImport("user32")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);

        [DllImport("user32")]
        private static extern Int32 EnableMenuItem(IntPtr hWndMenu, Int32 itemID, Int32 enable);


        /// <summary>
        /// Greys the close item and sets the flag. The flag is what OnFormClosing and ProcessCmdKey
        /// check to block closing.
        /// </summary>
        internal void cmdDisableX_Click()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate {
                    // Running on the UI thread
                    EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_GREYED);
                    closeButtonDisabled = true;


                });
            }
            else
            {
                EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_GREYED);
                closeButtonDisabled = true;
            }
        }

        /// <summary>
        /// Re-enables the close item and clears the flag, marshalling to the UI thread when needed.
        /// </summary>
        internal void cmdEnableX_Click()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate {
                    // Running on the UI thread
                    EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_ENABLED);
                    closeButtonDisabled = false;


                });
            }
            else
            {
                EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_ENABLED);
                closeButtonDisabled = false;
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // After the base handler runs, this message and WParam pair makes the close item match
            // the flag again.
            if (m.Msg == 0x112 && (int)m.WParam == 0xF120)
            {
                if (closeButtonDisabled)
                {
                    EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_GREYED);
                }
                else
                {
                    EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_ENABLED);
                }

            }
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape is swallowed only while closing is disabled.
            if (keyData == Keys.Escape && closeButtonDisabled)
            {
                return true;    // indicate that you handled this keystroke
            }

            // Call the base class
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// While closing is disabled, user closes and Application.Exit closes are cancelled, and a
        /// Windows shutdown is cancelled only when canBeClosed is false. While closing is enabled,
        /// nothing is cancelled.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (closeButtonDisabled)
            {
                switch (e.CloseReason)
                {
                    case CloseReason.UserClosing:
                        e.Cancel = true;
                        break;
                    case CloseReason.ApplicationExitCall:
                        e.Cancel = true;
                        break;
                    case CloseReason.WindowsShutDown:
                        if (!canBeClosed)
                            e.Cancel = true;
                        break;
                    default:
                        break;
                }
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Sizes, positions and images come from the form's resource file through
        /// ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.panelHolder = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // logoPictureBox
            // 
            resources.ApplyResources(this.logoPictureBox, "logoPictureBox");
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.TabStop = false;
            // 
            // panelHolder
            // 
            resources.ApplyResources(this.panelHolder, "panelHolder");
            this.panelHolder.Name = "panelHolder";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelHolder);
            this.Controls.Add(this.logoPictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MainForm";
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
