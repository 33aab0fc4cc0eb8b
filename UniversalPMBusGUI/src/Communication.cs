/*
 * Routes PMBus-style I2C transactions to one of two native USB-to-I2C adapter libraries and wraps
 * each transfer in a retry loop with shared error state. Each transfer method builds a byte buffer
 * and calls an MPU* dispatcher, which picks the HS import when SelectedAdapter is 1 and the HID
 * import otherwise. The loop repeats the call until it returns 0 or MaxCommandRetry attempts are
 * used. The last native status stays in the static Error, which ErrorMsg translates; a failed
 * transfer throws CommunicationException only when CanThrowCommunicationException is set, while a
 * PEC mismatch or a failed reset always throws. Retry count and delay default to zero, which gives
 * a single attempt with no pause.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using UniversalPMBusGUI.Tools;

namespace UniversalPMBusGUI
{
    /// <summary>
    /// Every member is static, so the adapter choice, retry settings, CommandNameStorage and Error
    /// are process-wide and shared by all callers and threads; Error should be read right after the
    /// transfer it belongs to.
    /// </summary>
    public static class Communication
    {
        #region Imports HID Adapter

        /// <summary>
        /// Bindings into the HID adapter library. Each has an entry point of the same name in the
        /// HS library below, and the dispatchers call either set with identical arguments, so the
        /// two sets need matching signatures.
        /// </summary>
        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUReset", CharSet = CharSet.Auto)]
        private static extern byte HID_MPUReset();

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUSBGetDLLVersion", CharSet = CharSet.Auto)]
        private static extern ulong HID_GetDLLVersion();

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUSBGetDeviceVersion", CharSet = CharSet.Auto)]
        public static extern ushort HID_USBGetDeviceVersion();

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUGetI2CFrequency", CharSet = CharSet.Auto)]
        private static extern ushort HID_GetI2CFrequency();

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUSetI2CFrequency", CharSet = CharSet.Auto)]
        private static extern ushort HID_SetI2CFrequency(uint frequency);

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUSBFlashLED", CharSet = CharSet.Auto)]
        private static extern ushort HID_USBFlashLED();

        /// <summary>
        /// send_stop is passed as 1 everywhere in this class except the write half of I2CBlock_RW,
        /// which passes 0 before its separate read.
        /// </summary>
        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUI2CWrite", CharSet = CharSet.Auto)]
        private static extern byte HID_I2CWrite(byte address, ushort byte_count, byte[] bytes, ushort send_stop);

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUI2CRead", CharSet = CharSet.Auto)]
        private static extern byte HID_I2CRead(byte address, ushort byte_count, byte[] bytes, ushort send_stop);

        /// <summary>
        /// The Array variants take the command code as sub_address, apart from the payload, so
        /// bytes holds only data and byte_count is its length.
        /// </summary>
        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUI2CWriteArray", CharSet = CharSet.Auto)]
        private static extern byte HID_I2CWriteArray(byte address, byte sub_address, ushort byte_count, byte[] bytes);

        [DllImport("ail_HID_std_vc9.dll", EntryPoint = "MPUI2CReadArray", CharSet = CharSet.Auto)]
        private static extern byte HID_I2CReadArray(byte address, byte sub_address, ushort byte_count, byte[] bytes);

        #endregion

        #region Imports HS Adapter

        /// <summary>
        /// Bindings into the HS adapter library, mirroring the HID set one for one.
        /// </summary>
        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUReset", CharSet = CharSet.Auto)]
        private static extern byte HS_MPUReset();

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUSBGetDLLVersion", CharSet = CharSet.Auto)]
        private static extern ulong HS_GetDLLVersion();

        /// <summary>
        /// Public, like its HID counterpart, so the HS device version can be read without changing
        /// SelectedAdapter.
        /// </summary>
        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUSBGetDeviceVersion", CharSet = CharSet.Auto)]
        public static extern ushort HS_USBGetDeviceVersion();

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUGetI2CFrequency", CharSet = CharSet.Auto)]
        private static extern ushort HS_GetI2CFrequency();

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUSetI2CFrequency", CharSet = CharSet.Auto)]
        private static extern ushort HS_SetI2CFrequency(uint frequency);

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUSBFlashLED", CharSet = CharSet.Auto)]
        private static extern ushort HS_USBFlashLED();

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUI2CWrite", CharSet = CharSet.Auto)]
        private static extern byte HS_I2CWrite(byte address, ushort byte_count, byte[] bytes, ushort send_stop);

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUI2CRead", CharSet = CharSet.Auto)]
        private static extern byte HS_I2CRead(byte address, ushort byte_count, byte[] bytes, ushort send_stop);

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUI2CWriteArray", CharSet = CharSet.Auto)]
        private static extern byte HS_I2CWriteArray(byte address, byte sub_address, ushort byte_count, byte[] bytes);

        [DllImport("ail_USBtoI2C_std.dll", EntryPoint = "MPUI2CReadArray", CharSet = CharSet.Auto)]
        private static extern byte HS_I2CReadArray(byte address, byte sub_address, ushort byte_count, byte[] bytes);
        #endregion

        #region Adapters

        /// <summary>
        /// Only HISPEED_Adapter is compared against; HID_Adapter documents the default value 0.
        /// </summary>
        private const int HID_Adapter = 0;
        private const int HISPEED_Adapter = 1;

        /// <summary>
        /// Starts at 0, so the HID library is used until SelectedAdapter is set to 1.
        /// </summary>
        private static int adapter;

        /// <summary>
        /// The setter accepts any int; every value other than 1 falls through to the HID imports.
        /// </summary>
        public static int SelectedAdapter
        {
            get { return adapter; }
            set { adapter = value; }
        }

        /// <summary>
        /// Each dispatcher reads SelectedAdapter on every call, so a change of adapter applies from
        /// the next transfer onward.
        /// </summary>
        public static byte MPUReset()
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_MPUReset();
            else
                return HID_MPUReset();
        }
        /// <summary>
        /// Returns the DLL version of whichever library is currently selected.
        /// </summary>
        public static ulong MPUSBGetDLLVersion()
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_GetDLLVersion();
            else
                return HID_GetDLLVersion();
        }
        public static ushort MPUSBGetDeviceVersion()
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_USBGetDeviceVersion();
            else
                return HID_USBGetDeviceVersion();
        }
        public static ushort MPUGetI2CFrequency()
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_GetI2CFrequency();
            else
                return HID_GetI2CFrequency();
        }
        /// <summary>
        /// The frequency value is handed unchanged to the selected library, and its ushort result
        /// is returned as is.
        /// </summary>
        public static ushort MPUSetI2CFrequency(uint frequency)
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_SetI2CFrequency(frequency);
            else
                return HID_SetI2CFrequency(frequency);
        }
        public static ushort MPUSBFlashLED()
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_USBFlashLED();
            else
                return HID_USBFlashLED();
        }
        /// <summary>
        /// Raw write or read with no command byte of its own: the caller puts any command code into
        /// bytes.
        /// </summary>
        public static byte MPUI2CWrite(byte address, ushort byte_count, byte[] bytes, ushort send_stop)
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_I2CWrite(address, byte_count, bytes, send_stop);
            else
                return HID_I2CWrite(address, byte_count, bytes, send_stop);
        }
        public static byte MPUI2CRead(byte address, ushort byte_count, byte[] bytes, ushort send_stop)
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_I2CRead(address, byte_count, bytes, send_stop);
            else
                return HID_I2CRead(address, byte_count, bytes, send_stop);
        }
        /// <summary>
        /// Used by the block and register helpers below, with the PMBus command code passed as
        /// sub_address.
        /// </summary>
        public static byte MPUI2CWriteArray(byte address, byte sub_address, ushort byte_count, byte[] bytes)
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_I2CWriteArray(address, sub_address, byte_count, bytes);
            else
                return HID_I2CWriteArray(address, sub_address, byte_count, bytes);
        }
        public static byte MPUI2CReadArray(byte address, byte sub_address, ushort byte_count, byte[] bytes)
        {
            if (SelectedAdapter == HISPEED_Adapter)
                return HS_I2CReadArray(address, sub_address, byte_count, bytes);
            else
                return HID_I2CReadArray(address, sub_address, byte_count, bytes);
        }

        #endregion
 
        #region Proprieties

        //ERROR LOG LIST
        public static List<ListViewItem> ErrorLogListItem = new List<ListViewItem>();
        
        /// <summary>
        /// Total number of attempts, not extra ones. The do-while always runs once, so 0, 1 and
        /// negative values all give a single attempt; 3 gives up to three.
        /// </summary>
        public static int MaxCommandRetry { get; set; }
        
        /// <summary>
        /// Milliseconds passed to Thread.Sleep. The pause follows the second and later attempts, so
        /// the first failure is retried at once and the pause also runs after a second attempt that
        /// succeeds.
        /// </summary>
        public static int PollingDelayUponRetry { get; set; }

        /// <summary>
        /// Passed into every CommunicationException raised by the transfer methods; set it before a
        /// transfer so the exception names the command.
        /// </summary>
        public static string CommandNameStorage { get; set; }

        /// <summary>
        /// Backing store for Error; every transfer overwrites it with the last native status.
        /// </summary>
        private static byte error;
        /// <summary>
        /// Recomputed on each read from the current Error, so it describes only the most recent
        /// transfer.
        /// </summary>
        public static string ErrorMsg
        {
            get
            {
                return CommunicationException.IdentifyError(Error);
            }
        }
        /// <summary>
        /// The setter is private, so only transfers in this class change it; 0 means success.
        /// </summary>
        public static byte Error
        {
            get { return error; }
            private set { error = value; }
        }

        private static bool enableErrorCapture;

        public static bool EnableErrorCapture
        {
            get { return Communication.enableErrorCapture; }
            set { Communication.enableErrorCapture = value; }
        }

        private static bool canExceptionThrow;

        /// <summary>
        /// When false, a failed transfer returns quietly and callers must check Error themselves;
        /// PecException and Reset failures are thrown either way.
        /// </summary>
        public static bool CanThrowCommunicationException
        {
            get { return Communication.canExceptionThrow; }
            set { Communication.canExceptionThrow = value; }
        }

        #endregion

        #region Write and Read

        /// <summary>
        /// Reads length bytes from the register subaddress. The buffer is returned even after a
        /// failure when throwing is off, holding whatever the native call left in it.
        /// </summary>
        public static byte[] Read(byte address, byte subaddress, int length)
        {
            byte[] bytes = new byte[length];
            int retry = 0;

            // With MaxCommandRetry 3 and every call failing: attempt 1 runs with no pause (retry
            // becomes 1), attempts 2 and 3 each pause, retry reaches 3 and the loop stops with
            // Error nonzero.
            do
            {
                // The length is cast to ushort, so a buffer longer than 65535 bytes would report a
                // truncated count to the native call.
                Error = MPUI2CReadArray(address, subaddress, (ushort)bytes.Length, bytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);


            // The exception carries the register subaddress as its command code.
            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, subaddress, CommandNameStorage);
                }
            }
            else
            {
                // On success the shared error record in CommunicationException is reset to 0; on a
                // failure that does not throw it is left unchanged.
                CommunicationException.SetError(Error);
            }

            return bytes;
        }

        /// <summary>
        /// Same retry and error handling as Read; bytes must not be null because its length is
        /// taken before the call.
        /// </summary>
        public static void Write(byte address, byte subaddress, byte[] bytes)
        {
            int retry = 0;

            do
            {
                Error = MPUI2CWriteArray(address, subaddress, (ushort)bytes.Length, bytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);


            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, subaddress, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }
        }

        /// <summary>
        /// Sends the single command byte with a stop condition, a PMBus send-byte with no data.
        /// </summary>
        public static void I2CSend_Byte(byte address, byte commandCode)
        {
            ushort nBytes = 1;
            ushort sendStop = 1;

            byte[] bytes = new byte[1] { commandCode };

            int retry = 0;

            do
            {
                Error = MPUI2CWrite(address, nBytes, bytes, sendStop);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);


            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }
        }

        /// <summary>
        /// Reads one byte with no command code sent first.
        /// </summary>
        public static byte I2CRecieve_Byte(byte address)
        {
            ushort nBytes = 1;
            ushort sendStop = 1;

            byte[] bytes = new byte[nBytes];

            int retry = 0;

            do
            {
                Error = MPUI2CRead(address, nBytes, bytes, sendStop);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);


            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    // No command code is involved here, so 0xff is used as the command in the
                    // exception.
                    throw new CommunicationException(Error, 0xff, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            // After a failure with throwing off this is whatever the native call left in the
            // freshly zeroed buffer.
            return bytes[0];
        }

        /// <summary>
        /// Buffer is {commandCode, data}, sent in one write ending with a stop.
        /// </summary>
        public static void I2CWrite_Byte(byte address, byte commandCode, byte data)
        {
            ushort nBytes = 2;
            ushort sendStop = 1;

            byte[] bytes = new byte[2] { commandCode, data };

            int retry = 0;

            do
            {
                Error = MPUI2CWrite(address, nBytes, bytes, sendStop);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }
        }

        /// <summary>
        /// Asks for two bytes under commandCode but returns only the first; the second is
        /// discarded.
        /// </summary>
        public static byte I2CRead_Byte(byte address, byte commandCode)
        {
            ushort nBytes = 2;

            byte[] bytes = new byte[2];

            int retry = 0;

            do
            {
                Error = MPUI2CReadArray(address, commandCode, nBytes, bytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            return bytes[0];
        }
        
        /// <summary>
        /// Data goes low byte first: commandCode 0x21 with LSB 0x34 and MSB 0x12 sends {0x21, 0x34,
        /// 0x12}.
        /// </summary>
        public static void I2CWrite_Word(byte address, byte commandCode, byte dataLSB, byte dataMSB)
        {
            ushort nBytes = 3;
            ushort sendStop = 1;

            byte[] bytes = new byte[3] { commandCode, dataLSB, dataMSB };

            int retry = 0;

            do
            {
                Error = MPUI2CWrite(address, nBytes, bytes, sendStop);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);
            
            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }
        }

        /// <summary>
        /// Returns both bytes in the order received, so bytes[0] is the first byte on the wire.
        /// </summary>
        public static byte[] I2CRead_Word(byte address, byte commandCode)
        {
            ushort nBytes = 2;

            byte[] bytes = new byte[2];

            int retry = 0;

            do
            {
                Error = MPUI2CReadArray(address, commandCode, nBytes, bytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);


            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            return bytes;
        }
        
        /// <summary>
        /// nBytes is passed separately from data, so data must hold at least nBytes bytes; no count
        /// byte is added.
        /// </summary>
        public static void I2CBlock_Write(byte address, byte commandCode, ushort nBytes, byte[] data)
        {
            int retry = 0;

            do
            {
                Error = MPUI2CWriteArray(address, commandCode, nBytes, data);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }
        }

        /// <summary>
        /// Reads nBytes raw bytes under commandCode with no count-byte handling or PEC check.
        /// </summary>
        public static byte[] I2CBlock_Read(byte address, byte commandCode, ushort nBytes)
        {
            byte[] bytes = new byte[nBytes];

            int retry = 0;

            do
            {
                Error = MPUI2CReadArray(address, commandCode, nBytes, bytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }


            return bytes;
        }
        
        /// <summary>
        /// Write-then-read in two native calls: the write sends command, count and data without a
        /// stop, then a raw read collects nBytesForRead bytes.
        /// </summary>
        public static byte[] I2CBlock_RW(byte address, byte commandCode, byte[] wdata, ushort nBytesForRead)
        {
            byte[] readBytes = new byte[nBytesForRead];

            // Two extra bytes for the command code and the count. For commandCode 0x30 and wdata
            // {0x0A, 0x0B} the buffer is {0x30, 0x02, 0x0A, 0x0B}, length 4.
            ushort nBytesForWrite = (ushort)(wdata.Length + 2);

            ushort index = 2;

            // 0 holds off the stop after the write so the read below follows it directly.
            ushort sendStop = 0;

            byte[] combinedBytesForWrite = new byte[nBytesForWrite];

            combinedBytesForWrite[0] = commandCode;
            // The count is cast to byte, so it only fits payloads up to 255 bytes.
            combinedBytesForWrite[1] = (byte)wdata.Length;
            if ((wdata.Length != 0) | (wdata != null))
            {
                foreach (byte bd in wdata)
                    combinedBytesForWrite[index++] = bd;
            }

            int retry = 0;

            do
            {
                Error = MPUI2CWrite(address, nBytesForWrite, combinedBytesForWrite, sendStop);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            // The read runs once, without retries, and only if the write loop ended with Error 0.
            sendStop = 1;
            if (Error == 0)
                Error = MPUI2CRead(address, nBytesForRead, readBytes, sendStop);

            // At this point Error comes from the read when the write succeeded, otherwise from the
            // last failed write.
            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, commandCode, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            return readBytes;
        }

        /// <summary>
        /// Writes command plus optional data; with PEC a CRC byte is appended and the frame grows
        /// by one.
        /// </summary>
        public static void Send(byte address, byte command, byte[] data, bool isPecSupported)
        {
            byte[] sendBytes = null;

            if (isPecSupported)
            {
                if (data != null)
                {
                    // For command 0x20 and data {0x01, 0x02} the frame is {0x20, 0x01, 0x02, PEC},
                    // four bytes.
                    sendBytes = new byte[data.Length + 2];

                    sendBytes[0] = command;

                    int index = 0;

                    // index += 1 yields the incremented value, so the first data byte lands at 1,
                    // just after the command.
                    foreach (byte value in data)
                        sendBytes[index += 1] = value;

                    // The PEC is computed from the address, command and data, not from sendBytes,
                    // and fills the last slot.
                    sendBytes[sendBytes.Length - 1] = CRC8.GetCRCForWriteData(address, command, data);
                }
                else
                {
                    sendBytes = new byte[2];

                    sendBytes[0] = command;

                    // Without data the CRC of the address is fed into the CRC of the command,
                    // giving a two-byte frame {command, PEC}.
                    sendBytes[sendBytes.Length - 1] = CRC8.GetCRC(command, CRC8.GetCRC(address));
                }

                int retry = 0;

                do
                {
                    // Every write in Send ends with a stop condition.
                    Error = MPUI2CWrite(address, (ushort)sendBytes.Length, sendBytes, 1);

                    if (retry > 0)
                        Thread.Sleep(PollingDelayUponRetry);

                    retry++;

                } while (Error != 0 && retry < MaxCommandRetry);

                if (Error != 0)
                {
                    if (CanThrowCommunicationException)
                    {
                        throw new CommunicationException(Error, command, CommandNameStorage);
                    }
                }
                else
                {
                    CommunicationException.SetError(Error);
                }


            }
            else
            {
                if (data != null)
                {
                    // Without PEC the frame is the command followed by the data, one byte longer
                    // than data.
                    sendBytes = new byte[data.Length + 1];
                    sendBytes[0] = command;

                    int index = 0;

                    foreach (byte value in data)
                        sendBytes[++index] = value;
                }
                else
                {
                    // A null data array sends the bare command byte.
                    sendBytes = new byte[1] { command };
                }

                int retry = 0;

                do
                {
                    Error = MPUI2CWrite(address, (ushort)sendBytes.Length, sendBytes, 1);

                    if (retry > 0)
                        Thread.Sleep(PollingDelayUponRetry);

                    retry++;

                } while (Error != 0 && retry < MaxCommandRetry);

                if (Error != 0)
                {
                    if (CanThrowCommunicationException)
                    {
                        throw new CommunicationException(Error, command, CommandNameStorage);
                    }
                }
                else
                {
                    CommunicationException.SetError(Error);
                }
            }
        }

        /// <summary>
        /// No retries, and it throws on any nonzero status whatever CanThrowCommunicationException
        /// says; success does not reset the CommunicationException error record.
        /// </summary>
        public static void Reset()
        {
            Error = MPUReset();
            if (Error != 0)
            {
                throw new CommunicationException(Error);
            }
        }

        /// <summary>
        /// Reads byte_count bytes under command; with PEC one more byte is read and checked.
        /// </summary>
        public static byte[] Receive(byte address, byte command, ushort byte_count, bool isPecSupported)
        {
            if (isPecSupported)
            {
                // ushort arithmetic wraps, so a byte_count of 65535 with PEC becomes 0 and an
                // empty buffer.
                byte_count++;
            }

            byte[] recieveBytes = new byte[byte_count];

            int retry = 0;

            do
            {
                // The command is sent as the sub address so the adapter writes it before reading.
                Error = MPUI2CReadArray(address, command, byte_count, recieveBytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, command, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            //Check if PEC is supported AND pec is in expected range, on a transfer that succeeded.
            if (isPecSupported && Error == 0)
            {
                // Only runs after a successful read, so a failed transfer with throwing off is
                // never CRC-checked.
                byte crc = CRC8.GetCRCForReadData(address, command, recieveBytes);

                byte recievedCRC = recieveBytes[recieveBytes.Length - 1];

                if (crc != recievedCRC)
                {
                    // Thrown whenever the check fails, even if CanThrowCommunicationException is
                    // false.
                    throw new PecException(recievedCRC, crc); // Bad crc
                }

            }


            // With PEC the returned array still ends with the PEC byte: asking for 2 bytes returns
            // 3.
            return recieveBytes;
        }

        /// <summary>
        /// data must not be null; its length is read in both branches.
        /// </summary>
        public static void BlockWrite(byte address, byte command, byte[] data, bool isPecSupported)
        {
            byte[] sendBytes;

            // Use PEC
            if (isPecSupported)
            {
                sendBytes = new byte[data.Length + 2];

                // The first byte of the write array is the command code
                sendBytes[0] = command;

                //The second byte is the number of bytes to be written to the device
                sendBytes[1] = (byte)data.Length;

                // Pack the data bytes into the send array.  It starts at one due to the command
                // code in the zero index.
                int index = 1;
                foreach (byte value in data)
                    sendBytes[index++] = value;

                // The last byte is the PMbus compliant PEC byte
                sendBytes[sendBytes.Length - 1] = CRC8.GetCRCForWriteData(address, command, data);

                // Retry and error handling here match Send; every attempt ends with a stop
                // condition.
                int retry = 0;

                do
                {
                    Error = MPUI2CWrite(address, (ushort)sendBytes.Length, sendBytes, 1);

                    if (retry > 0)
                        Thread.Sleep(PollingDelayUponRetry);

                    retry++;

                } while (Error != 0 && retry < MaxCommandRetry);


                if (Error != 0)
                {
                    if (CanThrowCommunicationException)
                    {
                        throw new CommunicationException(Error, command, CommandNameStorage);
                    }
                }
                else
                {
                    CommunicationException.SetError(Error);
                }
            }

            // Don't use PEC
            else
            {
                // For command 0x10 and data {0x01, 0x02} the frame is {0x10, 0x01, 0x02}, with no
                // count byte in this branch.
                sendBytes = new byte[data.Length + 1];

                // The first byte of the write array is the command code
                sendBytes[0] = command;

                // Pack the data in to the send array starting with the second byte.
                int index = 0;
                foreach (byte value in data)
                    sendBytes[++index] = value;

                int retry = 0;

                do
                {
                    Error = MPUI2CWrite(address, (ushort)sendBytes.Length, sendBytes, 1);

                    if (retry > 0)
                        Thread.Sleep(PollingDelayUponRetry);

                    retry++;

                } while (Error != 0 && retry < MaxCommandRetry);


                if (Error != 0)
                {
                    if (CanThrowCommunicationException)
                    {
                        throw new CommunicationException(Error, command, CommandNameStorage);
                    }
                }
                else
                {
                    CommunicationException.SetError(Error);
                }
            }
        }

        /// <summary>
        /// Two reads under the same command: first one byte to learn the block length, then the
        /// whole block including that count byte.
        /// </summary>
        public static byte[] BlockRead(byte address, byte command, bool isPecSupported)
        {
            // Passes false for PEC so this one-byte read is never CRC-checked, and it goes through
            // Receive's own retries and throwing rules.
            byte[] bytes = Receive(address, command, 1, false);

            //
            //The first byte has the number of bytes to be read back in the message block
            //
            if (bytes[0] == 0xff)
                return bytes;

            // A first byte of 0xff is returned as the one-byte array {0xFF}, skipping the second
            // read.
            ushort byte_count = 0;
            if (isPecSupported)
            {
                // For a count of 3 with PEC the second read asks for 5 bytes: {3, d0, d1, d2,
                // PEC}; without PEC it asks for 4.
                byte_count = (ushort)(bytes[0] + 2);
            }
            else
            {
                byte_count = (ushort)(bytes[0] + 1);
            }

            byte[] recieveBytes = new byte[byte_count];

            int retry = 0;

            do
            {
                // The whole block is read again from its start, so the count byte reappears at
                // index 0.
                Error = MPUI2CReadArray(address, command, (ushort)recieveBytes.Length, recieveBytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, command, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            if (isPecSupported && Error == 0)
            {
                // The CRC covers the second read only; a mismatch throws PecException regardless
                // of CanThrowCommunicationException.
                byte crc = CRC8.GetCRCForReadData(address, command, recieveBytes);

                byte recievedCRC = recieveBytes[recieveBytes.Length - 1];

                if (crc != recievedCRC)
                {
                    throw new PecException(recievedCRC, crc);
                }
            }


            // Sized from the count in the first read, not from recieveBytes[0] of the second.
            byte[] dataToRecieve = new byte[bytes[0]];

            //
            // Now removed the first byte which is the byte count from the read
            //
            for (int i = 0; i < dataToRecieve.Length; i++)
                dataToRecieve[i] = recieveBytes[i + 1];

            // Returns only the data: for {3, d0, d1, d2, PEC} the result is {d0, d1, d2}, with the
            // count and PEC dropped.
            return dataToRecieve;
        }

        /// <summary>
        /// Fixed-length variant: no count probe is made, and readByteLenght decides the buffer
        /// size.
        /// </summary>
        public static byte[] BlockRead(byte address, byte command, ushort readByteLenght, bool isPecSupported)
        {
            ushort byte_count = 0;
            if (isPecSupported)
            {
                // Adds the count byte and the PEC byte; the ushort cast wraps for lengths near
                // 65535.
                byte_count = (ushort)(readByteLenght + 2);
            }
            else
            {
                byte_count = (ushort)(readByteLenght + 1);
            }

            byte[] recieveBytes = new byte[byte_count];

            int retry = 0;

            do
            {
                // Reads count byte, data and optional PEC in one transfer under command.
                Error = MPUI2CReadArray(address, command, (ushort)recieveBytes.Length, recieveBytes);

                if (retry > 0)
                    Thread.Sleep(PollingDelayUponRetry);

                retry++;

            } while (Error != 0 && retry < MaxCommandRetry);

            if (Error != 0)
            {
                if (CanThrowCommunicationException)
                {
                    throw new CommunicationException(Error, command, CommandNameStorage);
                }
            }
            else
            {
                CommunicationException.SetError(Error);
            }

            if (isPecSupported && Error == 0)
            {
                byte crc = CRC8.GetCRCForReadData(address, command, recieveBytes);

                byte recievedCRC = recieveBytes[recieveBytes.Length - 1];

                // Check if PEC is supported AND pec is in expected range.
                if (crc != recievedCRC)
                {
                    throw new PecException(recievedCRC, crc); // Bad crc
                }

            }

            // Unlike the other BlockRead, the raw buffer is returned: count byte at index 0 and,
            // with PEC, the PEC byte last.
            return recieveBytes;
        }
        
        /// <summary>
        /// Runs as two separate transactions, each ending with a stop.
        /// </summary>
        public static byte[] BlockWriteBlockReadProcessCall(byte address, byte command, byte[] bytes_to_write, bool isPecSupported)
        {
            // The write always goes without PEC, whatever isPecSupported is.
            BlockWrite(address, command, bytes_to_write, false);
            // Reads back under command code 0, not under the original command, and applies
            // isPecSupported only to this read.
            return BlockRead(address, 0, isPecSupported);
        }

        #endregion


    }
}
