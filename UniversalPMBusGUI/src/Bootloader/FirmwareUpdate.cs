/*
 * Drives a device's bootloader through the Communication layer's block reads and writes. It can
 * send an ISP key, enter ISP mode, write flash as 8-word blocks, read flash back, and leave ISP
 * mode. All state is static: Configurations supplies every command code, size and flag, while
 * DeviceAddress, DeviceAddressInISPMode, IsSCFSupported and IsDeviceInISPMode decide which address
 * each transfer uses. Words travel big-endian, two bytes each, with a leading count byte of 16
 * when block read is enabled; Arrange16BytesData and ConvertReadArrayIntoArrayList convert in each
 * direction. Status bytes become bit strings for the update-ok and ISP-mode tests, and the
 * remaining helpers format model code, firmware version and hex dumps for display.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace UniversalPMBusGUI.Bootloader
{
    public class FirmwareUpdate
    {
        /// <summary>
        /// Every method dereferences this without a null check, so it must be assigned before any
        /// other member is used; only WriteISPKEY and DataToWrite catch the resulting exception.
        /// </summary>
        private static BootloaderConfigSetup _configurations;
  
        /// <summary>
        /// WriteISPKEY and EnterISPMode always send to this address, whatever the ISP flags say.
        /// </summary>
        private static byte _DeviceAddress;
        /// <summary>
        /// Used instead of DeviceAddress when IsSCFSupported is set; ConvertAddressToSCFAddress can
        /// derive such an address from the normal one.
        /// </summary>
        private static byte _DeviceAddressInISPMode;
   
        private static bool _IsSCFSupported;

        /// <summary>
        /// The ref parameter named dataArr in ExecuteUpdate and ExecuteReadMemory shadows this
        /// property, so those methods update the caller's variable rather than this field.
        /// </summary>
        private static byte[] _dataArr;

        /// <summary>
        /// Written only by EnterISPMode and ExitISPMode after a status read; ReadStatus,
        /// ReadDeviceCode, ReadFWVersionNum and WriteClearStatusCommand switch to the ISP address
        /// only when this and IsSCFSupported are both true.
        /// </summary>
        private static bool _IsDeviceInISPMode;

        public static BootloaderConfigSetup Configurations
        {
            get { return _configurations; }
            set { _configurations = value; }
        }

        public static byte DeviceAddress
        {
            get { return _DeviceAddress; }
            set { _DeviceAddress = value; }
        }

        public static byte DeviceAddressInISPMode
        {
            get { return _DeviceAddressInISPMode; }
            set { _DeviceAddressInISPMode = value; }
        }
    
        public static bool IsSCFSupported
        {
            get { return _IsSCFSupported; }
            set { _IsSCFSupported = value; }
        }

        public static Byte[] dataArr
        {
            get { return _dataArr; }
            set { _dataArr = value; }
        }

        public static bool IsDeviceInISPMode
        {
            get { return _IsDeviceInISPMode; }
            set { _IsDeviceInISPMode = value; }
        }

        /// <summary>
        /// Writes OpCodeDataArray, indexed by word address, to flash eight words per transfer
        /// starting at WriteBlockAddress, reporting progress and the last block sent through the
        /// ref parameters. UpdateSuccessFul must be true on entry, since the loop stops after the
        /// first block whenever it is false; a failed block shows an error box and ends the loop.
        /// </summary>
        public static void ExecuteUpdate(ref BackgroundWorker backgroundWorker, ArrayList OpCodeDataArray, ref int WriteBlockAddress,
            ref int progressValue, ref Byte[] dataArr, ref bool UpdateSuccessFul 
            )

        {
            var writeArrayList = new ArrayList();
            int writeCount = 0;
            int EndAddress = Configurations.EndAddress;
            // The integer division happens before the conversion, so this counts whole blocks:
            // EndAddress 0x7FFF and a start of 0 give 32768 / 8 = 4096.
            double totalWriteCount = (EndAddress + 1 - WriteBlockAddress) / 8;

            // The existing retry delay is saved here so it can be restored after the loop.
            int Polling = Communication.PollingDelayUponRetry;
            Communication.PollingDelayUponRetry = 1000; // make polling more robust
            do
            {                
                // GetRange throws if fewer than eight entries remain from WriteBlockAddress, so
                // the array must extend past EndAddress to a full final block.
                writeArrayList = OpCodeDataArray.GetRange(WriteBlockAddress, 8);
                byte[] SendingArr = Arrange16BytesData(writeArrayList);
                dataArr = SendingArr;
                // Progress is reported before the send, so the shown value lags one block behind
                // the block just arranged.
                backgroundWorker.ReportProgress(progressValue);

                if (Send16BytesData(SendingArr) == false)
                {
                    UpdateSuccessFul = false;
                    MessageBox.Show(
                        "Communication Error: Sending 16 Byte Data Filed!\nPlease check Communication cable then try firmware update again",
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                // The address advances even after a failure; the loop condition then ends the
                // loop.
                WriteBlockAddress = WriteBlockAddress + 8;
                // writeCount is read before it is incremented, so progress after the first block
                // is 0 and after block 2048 of 4096 it is 2047 / 4096 * 100, cast to 49; this
                // calculation never reaches 100.
                double count = Convert.ToDouble(writeCount++) ; 
 
                double val = ((count / totalWriteCount) * 100)  ;
                progressValue = (int)val;

            } while (!(WriteBlockAddress >= EndAddress || UpdateSuccessFul == false));

            Communication.PollingDelayUponRetry = Polling; // put the polling delay back
        }      


        /// <summary>
        /// Reads flash back eight words per transfer from WriteBlockAddress into a list built by
        /// SRecord_Extractor.InitializedArray(0x8000), replacing entries in place so list indices
        /// match word addresses. The ref parameters carry progress and the last raw block, and a
        /// failed read ends the loop.
        /// </summary>
        public static void ExecuteReadMemory(ref BackgroundWorker backgroundWorker,
            out ArrayList OpCodeReadDataArray,
            ref int WriteBlockAddress,
            ref int progressValue,
            ref Byte[] dataArr,
            ref bool UpdateSuccessFul
           )
        {
            OpCodeReadDataArray = SRecord_Extractor.InitializedArray(0x8000);
            int readCount = 0;
            int EndAddress = Configurations.EndAddress;
            double totalReadCount = (EndAddress + 1 - WriteBlockAddress) / 8;
         
            int Polling = Communication.PollingDelayUponRetry;
            Communication.PollingDelayUponRetry = 1000; // make polling more robust
  
            do
            {               
                var ReadByteArray = Read16BytesData();
                dataArr = ReadByteArray;
                backgroundWorker.ReportProgress(progressValue);

                var OpCodeArray = ConvertReadArrayIntoArrayList(ReadByteArray);

                // For a 16-byte read, which converts to exactly eight words, this
                // remove-then-insert pair leaves the list length unchanged.
                OpCodeReadDataArray.RemoveRange(WriteBlockAddress, 8);
                OpCodeReadDataArray.InsertRange(WriteBlockAddress, OpCodeArray);

                WriteBlockAddress = WriteBlockAddress + 8;
                // The same pre-increment arithmetic as in ExecuteUpdate: block 1 reports 0, and
                // the percentage is truncated by the cast.
                progressValue = (int)(Convert.ToDouble(readCount++) / totalReadCount * 100);

                // A block whose read failed on every retry ends the loop and reports the failure.
                UpdateSuccessFul = Communication.Error == 0;

            } while (!(WriteBlockAddress >= EndAddress || UpdateSuccessFul == false));

            Communication.PollingDelayUponRetry = Polling; // put the polling delay back
        }


        /// <summary>
        /// Sends the ISP key string as a block write to the ISPKey command and returns true only
        /// when Communication.Error is 0. A null or empty key sends nothing and returns false.
        /// </summary>
        public static Boolean WriteISPKEY()
        {
            try
            {
                int packetLength = 5;
                int i = 0;
                String Command = Configurations.ISPKeyString;
                byte Address = DeviceAddress;
                Byte[] Data = new Byte[packetLength];

                // Remove Length value to match the Hyperterminal sent data 
                if ((Command != null) && (Command != string.Empty))
                {
                    // In block mode the buffer keeps 5 bytes with a count of 4 first, so key
                    // "ABCD" gives {4,'A','B','C','D'}; otherwise it shrinks to the four key
                    // bytes. A key longer than four characters throws IndexOutOfRangeException
                    // into the catch, and a shorter one leaves trailing zero bytes.
                    if (Configurations.IsBlockReadEnabled == true)
                        Data[i++] = Convert.ToByte(packetLength - 1);
                    else
                    {
                        packetLength--;
                        Array.Resize(ref Data, packetLength);
                    }
                    // End Length value

                    byte[] Bytes = System.Text.Encoding.ASCII.GetBytes(Command.ToCharArray(), 0, Command.Length);
                    for (int j = 0; j < Bytes.Length; j++)
                    {
                        Data[i++] = Bytes[j];
                    }

                    Communication.CommandNameStorage = "ISP_WRITE_COMMAND";
                    Communication.BlockWrite(Address, Configurations.ISPKey, Data, Configurations.IsPECEnabled);

                    System.Console.WriteLine(Communication.Error.ToString());

                    return Communication.Error == 0;
                }
            }
            catch (Exception ex)
            {
                Program.ShowException(ex);
                // This path reports the exception and then returns false, as an empty or null key
                // string does.
                return false;
            }
            return false;

        }

        /// <summary>
        /// Sends EnterISPCmdCode, waits one second for the device to switch, then reads status.
        /// IsDeviceInISPMode is updated only after that read, so the read itself goes to the
        /// address chosen by the flag's previous value.
        /// </summary>
        public static Boolean EnterISPMode()
        {
            int packetLength = 1;
            byte Address = DeviceAddress;
            Byte[] Data = new Byte[packetLength];
            Data[0] = Configurations.EnterISPCmdCode;
            Communication.CommandNameStorage = "ENTER_ISP_MODE";
            Communication.BlockWrite(Address, Configurations.ISPCmd, Data, Configurations.IsPECEnabled);

            System.Threading.Thread.Sleep(1000);
            IsDeviceInISPMode = IsDeviceSetToISPMode();
            return IsDeviceInISPMode;
        }
      

        /// <summary>
        /// Sends the reset sequence code and returns true without checking Communication.Error.
        /// </summary>
        public static Boolean ResetDSPAddress()
        {
            int packetLength = 1;
            byte Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            Byte[] Data = new Byte[packetLength];
            Data[0] = Configurations.ResetSeqCmdCode;
            Communication.CommandNameStorage = "RESET_DSP_ADDRESS";
            Communication.BlockWrite(Address, Configurations.ISPCmd, Data, Configurations.IsPECEnabled);

            return true;
        }

        /// <summary>
        /// Keeps the low hex digit and replaces the high one with B: 0x58 gives "58", then "B8",
        /// then 0xB8, and 0x05 pads to "05" and becomes 0xB5.
        /// </summary>
        public static byte ConvertAddressToSCFAddress(byte currentAddress)
        {
            string hexString = currentAddress.ToString("X").PadLeft(2, '0');

            hexString = "B" + hexString.Substring(1, 1);

            return byte.Parse(hexString, System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Sends the EnterPMOSMode code on the ISP command, waits one second, and returns true when
        /// the status no longer shows ISP mode. The flag is still set during that status read, so
        /// with IsSCFSupported the read goes to DeviceAddressInISPMode.
        /// </summary>
        public static Boolean ExitISPMode()
        {
            int packetLength = 1;
            byte Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            Byte[] Data = new Byte[packetLength];
            Data[0] = Configurations.EnterPMOSMode;
            Communication.CommandNameStorage = "EXIT_ISP_MODE";
            Communication.BlockWrite(Address, Configurations.ISPCmd, Data, Configurations.IsPECEnabled);

            System.Threading.Thread.Sleep(1000);
            IsDeviceInISPMode = IsDeviceSetToISPMode();
            return !IsDeviceInISPMode;
        }


        /// <summary>
        /// Splits each word into its high byte, then its low byte, through its hex text: 0x1A2B
        /// gives "1A2B" and bytes 0x1A,0x2B, and 0x7 pads to "0007" and gives 0x00,0x07. A value
        /// above 0xFFFF keeps only its first four hex digits, so 0x12345 gives 0x12,0x34. With
        /// block read on, the result is 17 bytes led by a count of 16. Fewer than eight entries
        /// return 16 zero bytes, even in block mode, and each entry must be a boxed int.
        /// </summary>
        public static byte[] Arrange16BytesData(ArrayList DataBytes)
        {
            Byte[] dataBytes = new byte[16];
            if (DataBytes.Count >= 8)
            {
                string hexVal = string.Empty;
                int j = 1;
                if (Configurations.IsBlockReadEnabled)
                {
                    dataBytes = new byte[17];
                    dataBytes[0] = 16;
                }
                else
                    j = 0;
                foreach (int i in DataBytes)
                {
                    hexVal = i.ToString("X").PadLeft(4, '0');
                    dataBytes[j++] = byte.Parse(hexVal.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    dataBytes[j++] = byte.Parse(hexVal.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }
            return dataBytes;
        }


        /// <summary>
        /// Repeats the block write while Communication.Error is nonzero, up to ten attempts in all,
        /// and returns false only when the tenth attempt also failed.
        /// </summary>
        public static Boolean Send16BytesData(Byte[] dataBytes)
        {
            int loopCount = 0;
            Communication.CommandNameStorage = "SEND_16BYTES_DATA";            
            byte Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            do
            {
              
                Communication.BlockWrite(Address, Configurations.FlashData, dataBytes, Configurations.IsPECEnabled);
                loopCount++;
            }

            while (Communication.Error != 0 && loopCount < 10);
            if (loopCount == 10 && Communication.Error != 0) return false;
            return true;
        }

        /// <summary>
        /// Retries the read up to ten times but returns the last result even when every attempt
        /// failed; callers check Communication.Error afterwards, as ExecuteReadMemory does.
        /// </summary>
        public static Byte[] Read16BytesData()
        {
            int loopCount = 0 ;                        
            int len = 15;
            bool Enable = Configurations.IsBlockReadEnabled;
            byte Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            // BlockRead's result replaces this array, so its size here has no effect.
            Byte[] ReadByteArray = new Byte[len];
            // BlockRead reads len + 1 bytes, plus the PEC when enabled: in block mode the count
            // prefix and 16 data bytes, otherwise 16 data bytes. The PEC and the prefix are
            // stripped afterwards, so callers always see 16 data bytes.
            if (Enable == true)
                len = 16;
            Communication.CommandNameStorage = "READ_16BYTES_DATA";
            do
            {
     
                ReadByteArray = Communication.BlockRead(Address, Configurations.FlashData, (ushort) len, Configurations.IsPECEnabled);
                loopCount++;
            }

            while (Communication.Error != 0 && loopCount < 10);

            if (Configurations.IsPECEnabled)
                Array.Resize(ref ReadByteArray, ReadByteArray.Length - 1);
            if (Enable == true)
            {
                ReadByteArray = RemoveReadByteCount(ReadByteArray);
            }
            return ReadByteArray;           
        }

        

            /// <summary>
            /// Drops the first byte by copying the rest down one place; an empty array makes the
            /// size -1 and the allocation throws.
            /// </summary>
            static private Byte[] RemoveReadByteCount(Byte[] dataBytes)
            {
                Byte[] tempDataBytes = new byte[dataBytes.Length - 1];

                for (int i = 0; i < (dataBytes.Length - 1); i++)
                {
                    tempDataBytes[i] = dataBytes[i + 1];
                }

                return tempDataBytes;

            }
  

            /// <summary>
            /// When ISPStatusSize is 0, no read happens and three zero bytes come back.
            /// IsUpdateStatusOk then returns true and IsDeviceSetToISPMode returns false, because
            /// both fall through their size checks.
            /// </summary>
            public static byte[] ReadStatus()
        {
            Byte[] data = new byte[3];
            Byte Address = DeviceAddress ;
            if (IsDeviceInISPMode == true)
                Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            var statuslen = Configurations.ISPStatusSize;
            if (statuslen != 0)
            {                
                Communication.CommandNameStorage = "FW_READ_STATUS";
                data = Communication.Receive(Address, Configurations.ISPStatus, (ushort) statuslen, Configurations.IsPECEnabled);
            }
            return data;
        }

        public static bool GetStatusUpdate()
        {
            var ReadByteArray = ReadStatus();
            return IsUpdateStatusOk(ReadByteArray);

        }

        public static string GetBitStatusUpdate()
        {
            var ReadByteArray = ReadStatus();
            return ConvertReadStatusToBitStatus(ReadByteArray);

        }
       

        /// <summary>
        /// Tests bit 0 of a one-byte status, which is character 7 of the MSB-first string, so 0x01
        /// gives "00000001" and true. For two bytes the string holds byte 1 then byte 0, so
        /// character 8 is bit 7 of byte 0. Any other size returns true.
        /// </summary>
        private static Boolean IsUpdateStatusOk(Byte[] ReadByteArray)
        {
            string hex = string.Empty;

            if (Configurations.ISPStatusSize == 1)
            {
                hex = HexToBitConverter(ReadByteArray[0]);
                if(hex.Substring(7, 1) == "1")
                    return true;
                return false;
            }
            else if (Configurations.ISPStatusSize == 2)
            {
                hex = HexToBitConverter(ReadByteArray[1]) + HexToBitConverter(ReadByteArray[0]);
                if(hex.Substring(8, 1) == "1")
                    return true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// For a one-byte status the string is byte 0 followed by eight zeros, and character 1 is
        /// bit 6, so 0x40 returns true. For two bytes, character 15 is bit 0 of byte 0. Any other
        /// size returns false.
        /// </summary>
        public static bool IsDeviceSetToISPMode()
        {
            var bitStatus = GetBitStatusUpdate();

            var start = Configurations.ISPStatusSize;
            
            if(start == 1)
            {
                if (bitStatus.Substring(1, 1) == "1")
                    return true;
                return false;
            }
            else if(start == 2)
            {
                if (bitStatus.Substring(15, 1) == "1")
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds a 16-character MSB-first bit string: a single status byte is followed by eight
        /// zeros, and two bytes put byte 1 first; any other size returns "00000000".
        /// </summary>
        public static string ConvertReadStatusToBitStatus(Byte[] ReadByteArray)
        {
            string hex = "00000000";

            if (Configurations.ISPStatusSize == 1)
            {
                hex = HexToBitConverter(ReadByteArray[0]) + hex;
                return hex;
            }
            else
            {
                if (Configurations.ISPStatusSize == 2)
                {
                    hex = HexToBitConverter(ReadByteArray[1]) + HexToBitConverter(ReadByteArray[0]);
                }
                return hex;
            }
        }

        /// <summary>
        /// Converts the byte to binary text, parses that text as a decimal number, and zero-pads it
        /// to eight digits: 5 gives "101", then 101, then "00000101". The largest input,
        /// "11111111", still fits an int.
        /// </summary>
        public static string HexToBitConverter(Byte hexValue)
        {
            return String.Format("{0:D8}", int.Parse(System.Convert.ToString(hexValue, 2)));

        }


        /// <summary>
        /// Requests 17 bytes in block mode, for the count plus 16, or 16 otherwise; only the
        /// array's length is passed to BlockRead.
        /// </summary>
        public static Byte[] ReadDeviceCode()
        {
            Byte[] data = new byte[17];
            Byte Address = DeviceAddress ;
            if (IsDeviceInISPMode == true)
                Address = IsSCFSupported ? DeviceAddressInISPMode :DeviceAddress;
            bool Enable = Configurations.IsBlockReadEnabled;
            if (Enable == false) data = new Byte[0x10];
            Communication.CommandNameStorage = "FW_READ_DEVICE_CODE";
            data = Communication.BlockRead(Address, Configurations.ModelCode, (ushort) data.Length, Configurations.IsPECEnabled);
            return data;
        }

        public static string GetDeviceCode()
        {
            var data = ReadDeviceCode();
            return GetDeviceCode(data);
        }

        /// <summary>
        /// Skips the count byte in block mode. For a character model it takes 16 ASCII characters;
        /// otherwise it takes the first four bytes as two-digit hex, so 0x12,0x03,0xAB,0x00 gives
        /// "1203AB00". All whitespace is then removed, including spaces inside the text.
        /// </summary>
        public static string GetDeviceCode(byte[] ReadDataBytes)
        {
            bool Enable = Configurations.IsBlockReadEnabled;
            bool CharModel = Configurations.IsCharModel;
            string Output = string.Empty;
            string[] ReadByteArray = new string[16];
            if (Enable == true)
            {
                if (CharModel == true)
                    for (int i = 0; i < 16; i++)
                        ReadByteArray[i] = System.Text.Encoding.ASCII.GetString(ReadDataBytes, (i + 1), 1);
                else
                    for (int i = 0; i < 4; i++)
                        ReadByteArray[i] = ReadDataBytes[i + 1].ToString("X").PadLeft(2, '0');
            }
            else
            {
                if (CharModel == true)
                    for (int i = 0; i < 16; i++)
                        ReadByteArray[i] = System.Text.Encoding.ASCII.GetString(ReadDataBytes, i, 1);
                else
                    for (int i = 0; i < 4; i++)
                        ReadByteArray[i] = ReadDataBytes[i].ToString("X").PadLeft(2, '0');
            }

            int MaxValue = 16;
            if (CharModel == false)
                MaxValue = 4;
            for (int i = 0; i < MaxValue; i++)
                Output = Output + ReadByteArray[i];

            Output = System.Text.RegularExpressions.Regex.Replace(Output, @"\s", "");
            return Output;

        }

        public static Byte[] ReadFWVersionNum()
        {
            Byte[] data = new byte[8];
            Byte Address = DeviceAddress ;
            if (IsDeviceInISPMode == true)
                Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            if (Configurations.IsBlockReadEnabled == true)
                data = new Byte[9];
            Communication.CommandNameStorage = "READ_FW_VERSION";
            data = Communication.BlockRead(Address, Configurations.FWVersion, (ushort)data.Length, Configurations.IsPECEnabled);
            return data;
        }

        public static string GetFirmwareVersion()
        {
            var data = ReadFWVersionNum();
            return GetFirmwareVersion(data);
        }

        /// <summary>
        /// Reads eight ASCII characters after the count byte, if there is one, and prefixes "v", so
        /// "1.02.003" gives "v1.02.003". A reply starting with "No" instead returns its first seven
        /// characters with no prefix.
        /// </summary>
        static string GetFirmwareVersion(byte[] ReadDataBytes)
        {
            bool Enable = Configurations.IsBlockReadEnabled;
            string Output = string.Empty;
            string[] ReadByteArray = new string[8];
            int StartingIndex = 0;
            int MaxValue = 8;
            if (Enable == true) StartingIndex = 1;
            for (int i = 0; i < MaxValue; i++)
                ReadByteArray[i] = System.Text.Encoding.ASCII.GetString(ReadDataBytes, StartingIndex + i, 1);

            if (ReadByteArray[0] == "N" && ReadByteArray[1] == "o") MaxValue = 7; else Output = "v";

            for (int i = 0; i < MaxValue; i++)
                Output = Output + ReadByteArray[i];

            return Output;  
        }
    
        /// <summary>
        /// Uses Communication.Send with the ResetStatus code rather than BlockWrite, and does not
        /// check Communication.Error.
        /// </summary>
        public static void WriteClearStatusCommand()
        {
            Byte[] data = new byte[1];
            Byte Address = DeviceAddress ;
            if (IsDeviceInISPMode == true)
                Address = IsSCFSupported ? DeviceAddressInISPMode : DeviceAddress;
            data[0] = Configurations.ResetStatus;
            Communication.CommandNameStorage = "CLEAR_STATUS_COMMAND";
            Communication.Send(Address, Configurations.ISPCmd, data, Configurations.IsPECEnabled);
        }

        /// <summary>
        /// Reverses Arrange16BytesData by pairing bytes high then low, so 0x1A,0x2B gives 6699
        /// (0x1A2B). i runs from 0 to 14, which makes eight words, and input of any other length
        /// yields an empty list.
        /// </summary>
        public static ArrayList ConvertReadArrayIntoArrayList(Byte[] dataByte)
        {
            ArrayList arrayList = new ArrayList();

            if (dataByte.Length == 16)
            {
                int i = 0;
                do
                {
                    arrayList.Add(dataByte[i] * 256 + dataByte[i + 1]);
                    i = i + 2;
                } while (i < (dataByte.Length - 1));
            }
            return arrayList;
        }

        /// <summary>
        /// Produces comma-separated two-digit hex, so {0x10,0x1A,0x2B} in block mode gives "1A,2B".
        /// A null array is caught and reported, and an empty string is returned.
        /// </summary>
        public static string DataToWrite(Byte[] ByteArr)
        {
            string HexData = string.Empty;
            int Length = 0;
            try
            {
                if (Configurations.IsBlockReadEnabled) Length = 1;
                // The loop skips the block-mode prefix, so all the data bytes print in both modes.
                for (int i = 0; i < (ByteArr.Length - Length); i++)
                {
                    HexData = HexData + ByteArr[i + Length].ToString("X").PadLeft(2, '0');
                    if (i < (ByteArr.Length - Length - 1)) HexData = HexData + ",";
                }
            }
            catch (Exception ex)
            {
                Program.ShowException(ex);
            }
            return HexData;
        }
           

        /// <summary>
        /// Applies the same formatting to every byte with no prefix skipped, so 0x0A,0xFF gives
        /// "0A,FF".
        /// </summary>
        public static string ReadData(Byte[] ByteArr)
        {
            string HexData = string.Empty;
            try
            {
                for (int i = 0; i < (ByteArr.Length); i++)
                {
                    HexData = HexData + ByteArr[i].ToString("X").PadLeft(2, '0');
                    if (i < (ByteArr.Length - 1)) HexData = HexData + ",";
                }
            }
            catch (Exception ex)
            {
                Program.ShowException(ex);
            }
            return HexData;
        }
        
    }
}
