/*
 * Starts the Windows Forms application and provides static message-box helpers for reporting
 * general, device and communication errors. Main refuses to start a second copy, then runs
 * MainForm, and any exception that escapes startup or the message loop is shown through
 * ShowException. ShowCommunicationException shares a static counter on CommunicationException with
 * its callers, so the user is only prompted after repeated failures, and its return value tells
 * the caller whether to carry on.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
namespace UniversalPMBusGUI
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>

        [STAThread]
        static void Main()
        {
            try
            {
                Process currProcess = System.Diagnostics.Process.GetCurrentProcess();
                // The match is by process name, so the returned array includes the current process
                // itself, which is why more than one entry means another copy is running.
                Process[] list = Process.GetProcessesByName(currProcess.ProcessName);
                if (list.Length > 1)
                {
                    MessageBox.Show("Another instance of the UniversalPMBusGUI is already running.\nYou must close that instance first in order to run a new one.\nClick OK to continue", "iPower Communicator Event Handling", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Both settings must be applied before any form is created, so they come ahead of
                // constructing MainForm.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                MainForm form = new MainForm();
                Application.Run(form);
            }
            catch (Exception ex)
            {
                //Handle any exception and display the error message.
                ShowException(ex);
            }
        }

        public static void ShowException(Exception ex)
        {
            MessageBox.Show("Message: " + ex.Message + "\n\tClick OK to continue.\n\nDetails:\n\nSource:" + ex.StackTrace, "Universal PMBus GUI Event Handling",
                        MessageBoxButtons.OK);
        }
        public static void ShowException(String msg, Exception ex)
        {
            // Only msg is shown, and the exception's own message and stack trace are left out of
            // the dialog.
            MessageBox.Show("Message: " + msg, "Universal PMBus GUI Event Handling",
                        MessageBoxButtons.OK);
        }

        public static void ShowDeviceException(Exception ex)
        {
            MessageBox.Show(ex.Message + "\nPlease check device address and cable connection.",
                        "Universal PMBus GUI Event Handling", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static bool ShowCommunicationException(CommunicationException ce)
        {
            // The counter is incremented before the comparison, so the first ten failures pass
            // silently with true, and the eleventh (10 becomes 11) raises the dialog.
            if (++CommunicationException.ErrorCount > 10)
            {
                DialogResult result = MessageBox.Show("Communication Error: " + ce.ToString() + "\n\nClick 'OK', then enter or choose the correct address or\n" +
                    "ensure that the connection is live or correct.\n\nOtherwise, click 'Cancel' to exit.", "Universal PMBus GUI Event Handling", System.Windows.Forms.MessageBoxButtons.OKCancel);
                // Cancel returns false with the counter left above ten, so every later failure
                // prompts again; OK resets it to zero, giving another ten silent failures.
                if (result.Equals(DialogResult.Cancel))
                    return false;
                else CommunicationException.ErrorCount = 0;
            }
            Console.WriteLine("Error Count: " + CommunicationException.ErrorCount);
            return true;
        }
    }

    class OfflineModeException : Exception
    {
        /// <summary>
        /// The text is fixed and does not depend on how the exception was constructed.
        /// </summary>
        public override string Message
        {
            get
            {
                return "The application is in Simulation Mode.";
            }
        }
    }
}
