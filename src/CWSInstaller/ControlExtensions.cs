using System.Windows.Forms;

namespace CWSInstaller
{
    internal static class ControlExtensions
    {
        /// <summary>
        /// Runs action on the thread that owns control, as MainForm.PlaceControl does, so that
        /// the install thread can change the screens.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
