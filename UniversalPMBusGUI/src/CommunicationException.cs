/*
 * Builds adapter error messages from a byte code and, when capture is on, logs each new exception
 * to the shared Communication list. The two constructors differ only in whether the command name
 * and hex code appear in the message and the log row.
 */
namespace UniversalPMBusGUI
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Raised when an adapter transfer fails. While Communication.EnableErrorCapture is on, each
    /// new one is added to Communication.ErrorLogListItem.
    /// </summary>
    public class CommunicationException : Exception
    {
        public static int ErrorCount;

        private static byte lastError;

        /// <summary>
        /// For error 1, code 0x8B and name "READ_VOUT", the message is "No device answers at the
        /// address. Command: READ_VOUT (0x8B).".
        /// </summary>
        public CommunicationException(byte error, byte code, string name)
            : base(IdentifyError(error) + " Command: " + name + " (0x" + code.ToString("X2") + ").")
        {
            Capture(name, "0x" + code.ToString("X2"));
        }

        public CommunicationException(byte error)
            : base(IdentifyError(error))
        {
            Capture("", "");
        }

        private void Capture(string name, string code)
        {
            // Each row holds the local time, the command name, the hex code and the message; the
            // one-argument constructor leaves name and code empty.
            if (Communication.EnableErrorCapture)
                Communication.ErrorLogListItem.Add(new ListViewItem(new string[] { DateTime.Now.ToString(), name, code, Message }));
        }

        /// <summary>
        /// Codes 0 to 2 have fixed texts; any other byte, such as 7, gives "Unknown adapter error
        /// 7.".
        /// </summary>
        public static string IdentifyError(byte error)
        {
            switch (error)
            {
                case 0:
                    return "No error.";
                case 1:
                    return "No device answers at the address.";
                case 2:
                    return "The device has no such register.";
                default:
                    return "Unknown adapter error " + error + ".";
            }
        }

        /// <summary>
        /// Records the error of the last transfer.
        /// </summary>
        public static void SetError(byte error)
        {
            lastError = error;
        }
    }
}
