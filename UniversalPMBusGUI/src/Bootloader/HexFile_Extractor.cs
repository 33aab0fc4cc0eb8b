#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
#endregion
namespace UniversalPMBusGUI.Bootloader
{
    /// <summary>
    /// This class is responsible for extracting OPCODEs from HEX files
    /// </summary>
    public class HexFile_Extractor
    {
        public const byte DATA_RECORD = 0x00; // Contains data and 16-bit address. The format described below.
        public const byte END_OF_FILE_RECORD = 0x01;// File Record: Must occur exactly once per file in the last line of the file. The data field is empty (thus byte count is 00) and the address field is typically 0000.
        public const byte EXTENTED_SEGMENT_ADDRESS_RECORD = 0x02; //Extended Segment Address Record: The data field contains a 16-bit segment base address (thus byte count is always 02)
        public const byte START_SEGMENT_ADDRESS_RECORD = 0x03; //Start Segment Address Record: For 80x86 processors, specifies the initial content of the CS:IP registers.
        public const byte EXTENDED_LINEAR_ADDRESS_RECORD = 0x04; //Extended Linear Address Record: The data field contains the upper 16 bits of the 32 bit address.
        public const byte START_LINEAR_ADDRESS_RECORD = 0x05; // Start Linear Address Record: The data field contains the 32-bit value loaded into the EIP register of the 80386 and higher CPU.

        //Upper 16 bits of the byte address, from the last EXTENDED_LINEAR_ADDRESS_RECORD
        private int UpperLinearAddress = 0;

        /// <summary>
        /// Get the Number of lines (Records) in the input HEX file string
        /// </summary>
        /// <param name="HExFileData"></param>
        /// <param name="HEXDataArray"></param>
        /// <returns>Return number of lines</returns>
        public int GetHexFileNumberOfLines(string HExFileData, out string[] HEXDataArray)
        {
            //Split the HEX file data to records by delimiter "\n"
            HEXDataArray = HExFileData.Split(new char[] { '\n' });

            //return the lenght of the array
            return HEXDataArray.Length;

        }

        /// <summary>
        /// This function parses a HEX file and extracts data and addresses from it
        /// </summary>
        /// <param name="BckGndWorker">A reference to a parent class BackGroundWorker that is used to communicate whith a GUI</param>
        /// <param name="FileName">HEX file name</param>
        /// <param name="OPCODE_Lenght">Meximum lenth (OP code Lenght) Array to which data will be extracted</param>
        /// <param name="progressValue">A variable to communicate ProgressBar update </param>
        /// <returns>Return a ArrayList with extracted data, addresses and OPcodes</returns>
        public System.Collections.ArrayList ExtractBootloaderFile(ref BackgroundWorker BckGndWorker, string FileName, int OPCODE_Lenght, ref int progressValue)
        {

            //An local arrayList to store data and addresses
            System.Collections.ArrayList OPCODEs_ArrayList = new System.Collections.ArrayList(OPCODE_Lenght + 1);

            //Define a boolean to make sure HEXfile lines are OK
            Boolean IsHexFileLineOK = true;
            
            //Reset ProgressBar value
            progressValue = 0;
            UpperLinearAddress = 0;

            //Note: lenth of hexfilearray can be grater than OPCode
            for (int i = 0; i < OPCODE_Lenght + 1; i++)
            {
                //Use HEX = 0xFFFF as dummy data for all lines
                OPCODEs_ArrayList.Add(0xFFFF);
            }


            if (File.Exists(FileName))
            {

                //Define a StreamReader to read file
                StreamReader sr = null;

                try
                {
                    //Open file
                    sr = new StreamReader(FileName);

                    //Define an interger to hold StartAddress of each record (line in HEX File)
                    int StartAddress = 0;

                    //Define an array to hold data
                    int[] DataArray;

                    //Hold checksum
                    byte Checksum = 0;

                    //Hold number of lines added to array of opcode for each record (One line of HEX file);
                    //When new lines are added to the list, handle the lines with modulo
                    byte NumberOfLinesAddedToArray = 0;

                    //Number of lines in the File
                    int FilelLinesCount = 0;
                    // The whole file is read into memory and split before parsing, which is what
                    // gives the line count for progress.
                    String[] HEXArrayData_lines;


                    //Get number of lines in the file, and split the lines into HEXArrayData_lines string array
                    FilelLinesCount = GetHexFileNumberOfLines(sr.ReadToEnd(), out HEXArrayData_lines);

                    //Temporary record numbers
                    int tempcount = 1;

                    //Extract data from the line
                    foreach (string HEX_line in HEXArrayData_lines)
                    {
                        // Splitting on '\n' leaves an empty last entry when the file ends with a
                        // newline; such entries are skipped here.
                        if (HEX_line != null && HEX_line != " " && HEX_line != "")
                        {
                            // This returns false for every record that is not a data record, so
                            // those lines only move the progress bar. A line that is not OK ends
                            // parsing and returns the words filled in so far.
                            if (ExtractDataFromLine(HEX_line, out StartAddress, out DataArray, out Checksum, out NumberOfLinesAddedToArray, out IsHexFileLineOK))
                            {
                                //Extract record only data is OK)
                                if (IsHexFileLineOK)
                                {
                                    // The list holds OPCODE_Lenght + 1 words, so an index equal to
                                    // OPCODE_Lenght is still in range. A record that runs past the
                                    // end removes only the words up to the end, and lengthens the list.
                                    if (StartAddress <= OPCODE_Lenght)
                                    {
                                        //Remove old data from list (Because this data came in a DATA_RECORD)
                                        OPCODEs_ArrayList.RemoveRange(StartAddress, Math.Min(NumberOfLinesAddedToArray, OPCODEs_ArrayList.Count - StartAddress));

                                        //insert new data to OPCODE ArrayList
                                        OPCODEs_ArrayList.InsertRange(StartAddress, DataArray);
                                    }
                                }
                                else
                                    return OPCODEs_ArrayList;
                                
                            }
                        }

                       //Calculate Progressbar value based on thenumber of lines
                        double temp1 = (double)(tempcount / (double)(FilelLinesCount) * 100);
                        // Progress counts every line, skipped ones included, so it reaches 100 on
                        // the last line.
                        progressValue = (int)temp1;
                        BckGndWorker.ReportProgress(progressValue);
                        tempcount++;
                    }
                    // Addresses never written by a data record keep the 0xFFFF filler.
                    return OPCODEs_ArrayList;

                }
                catch (Exception e)
                {
                    Program.ShowException(e);
                }
                finally
                {
                    // The reader is closed on every path, including the early return for a bad
                    // record type.
                    if (sr != null)
                        sr.Close();
                }

            }
            // With a missing file, or after an exception, the caller still gets a full-length
            // list, possibly all 0xFFFF.
            return OPCODEs_ArrayList;
        }

        /// <summary>
        /// Parse a record (Line) form HEX file str
        /// </summary>
        /// <param name="Hexfile_Line">Goup of 16 bytes of data</param>
        /// <param name="StartAddress">Start address of the line</param>
        /// <param name="DataArray">Actual OPCode data begining to corresponding address</param>
        /// <param name="Checksum">CRC in the record (Line)</param>
        /// <param name="HexFileData_Lenght">Lenth of the data in the record (Line)</param>
        /// <param name="IsHexFileLineOK">A boolean to communicate the error status of the Line</param>
        /// <returns>Return of sucess or faliur</returns>
        public bool ExtractDataFromLine(string Hexfile_Line, out Int32 StartAddress, out int[] DataArray, out byte Checksum, out byte HexFileData_Lenght, out Boolean IsHexFileLineOK)
        {
            // Only an unknown record type or a bad checksum clears this; a non-data record that is
            // expected returns false with the flag still true.
            IsHexFileLineOK = true;

            //Remove CR character
            Hexfile_Line = Regex.Replace(Hexfile_Line, @"\r", "");
            
            //Check the begining character is a colon... All the lines in Hex file should begin with colon (:)
            if (Hexfile_Line.Length > 0 && Hexfile_Line[0] == ':')
            {
                //RecordType = 0 means a DATA_RECORD type which contains data and 16-bit address
                //Only data with this record Type is need, olny such records are parsed

                //Get the record type
                int RecordType = int.Parse(Hexfile_Line.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                // Only record type 00 carries opcodes. Types 01 to 05 and 07 to 09 are accepted,
                // 04 for its upper address only, and any other type is treated as a bad file.
                if (RecordType == DATA_RECORD)
                {
                    // The byte count field is halved into a count of 16-bit words, so 0x10 (16
                    // bytes) gives 8 words; an odd byte count loses its last byte to integer
                    // division.
                    HexFileData_Lenght = Convert.ToByte(int.Parse(Hexfile_Line.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 2);

                    int datatype = 2;
                    //Convert start address to meximum line number (2 bytes line)
                    StartAddress = (UpperLinearAddress + int.Parse(Hexfile_Line.Substring(3, datatype * 2), System.Globalization.NumberStyles.AllowHexSpecifier)) / 2;

                    //Get data only
                    String DataPart = Hexfile_Line.Substring(9);

                    //Calculate and get check Sum: The last 2 bytes
                    Checksum = byte.Parse(DataPart.Substring(DataPart.Length - 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                    //All the bytes of the record, checksum included, sum to zero
                    int Sum = 0;
                    for (int i = 1; i + 1 < Hexfile_Line.Length; i += 2)
                        Sum += int.Parse(Hexfile_Line.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    if ((Sum & 0xFF) != 0)
                    {
                        IsHexFileLineOK = false;
                        MessageBox.Show("Incorrect Checksum detected.\nThe File you loaded might be corrupted.", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    //Create an array to store the real data and addresses
                    DataArray = new int[HexFileData_Lenght];

                    //Get each byte
                    for (int i = 0; i < HexFileData_Lenght; i++)
                    {
                        // Each word takes four hex characters, and the first byte pair becomes the
                        // high byte: "1234" gives 0x1234. The trailing checksum pair is never read
                        // as data because the loop stops after HexFileData_Lenght words.
                        String d1 = DataPart.Substring(i * 4, 2);
                        String d2 = DataPart.Substring(2 + (i * 4), 2);

                        DataArray[i] = int.Parse((d1 + d2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    }

                    return true;
                }
                else if (RecordType == END_OF_FILE_RECORD || RecordType == EXTENTED_SEGMENT_ADDRESS_RECORD || RecordType == START_SEGMENT_ADDRESS_RECORD || RecordType == EXTENDED_LINEAR_ADDRESS_RECORD || RecordType == START_LINEAR_ADDRESS_RECORD || RecordType == 7 || RecordType == 8 || RecordType == 9)
                {
                    //This is expected and no need to parse them
                    //END_OF_FILE_RECORD: Must occur exactly once per file in the last line of the file.
                    //Extended Segment / Linear Address Record: used to specifies the upper 8 / 16 bits of the 24 / 32 bit starting address for subsequent HEX Records until next starting address record is encountered. 
                    //Start Segment / Linear Address Record: For 80x86 processors: the intel 16 / 32 bit EIP register, specifies the initial content of the CS:IP registers.
                    if (RecordType == EXTENDED_LINEAR_ADDRESS_RECORD)
                        UpperLinearAddress = int.Parse(Hexfile_Line.Substring(9, 4), System.Globalization.NumberStyles.AllowHexSpecifier) << 16;
                }
                else
                {

                    //Some malicious file or corrupted
                    IsHexFileLineOK = false;
                    // The message box blocks until the user dismisses it, before the caller stops
                    // parsing.
                    MessageBox.Show("Incorrect Record Type detected.\nThe File you loaded might be corrupted.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            //If Hex file line is incorrect function should retun false and set next line as 0
            StartAddress = 0;
            // All out parameters must be assigned before returning false, so dummy values are set
            // here.
            DataArray = new Int32[2] { 0, 0 };
            Checksum = HexFileData_Lenght = 0;
            {
                return false;
            }
        }

        /// <summary>
        /// Generate HEX Data recod (Line)
        /// </summary>
        /// <param name="hexData"></param>
        /// <param name="dataAddress"></param>
        /// <returns>Hex file Record</returns>
        private string generateHexFileLine(ArrayList hexData, int dataAddress)
        {
            string ret = "";

            string data = "";
            string temp = "";

            // The word index turns back into a byte address with four hex digits, so index 8 gives
            // "0010".
            string address = (dataAddress * 2).ToString("X").PadLeft(4, '0');
            // The byte count is two per word, so 8 words give "10".
            string len = (hexData.Count * 2).ToString("X").PadLeft(2, '0');

            // The checksum covers the byte count, both address bytes and the record type 00, which
            // adds nothing.
            int checksum = (int.Parse(len.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier)) +
                           int.Parse(address.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier) +
                           int.Parse(address.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier) +
                           0;

            foreach (int newData in hexData)
            {
                // Each word is written high byte first, with four digits, the same order
                // ExtractDataFromLine reads back.
                temp = newData.ToString("X").PadLeft(4, '0');
                checksum += int.Parse(temp.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                checksum += int.Parse(temp.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                data += temp;
            }

            // Two's complement of the low byte, so that all record bytes sum to zero modulo 256.
            // For example, a sum of 0x1A3 gives 0x5D, and 0x1A3 + 0x5D = 0x200.
            checksum = (-checksum) & 0xFF;

            string checksumStr = checksum.ToString("X").PadLeft(2, '0');

            string type = "00";

            ret = ":" + len + address + type + data + checksumStr;

            return ret;
        }
        /// <summary>
        /// This function generates HEX format file from OPCODEArray and StartAddress and EndAddress
        /// </summary>
        /// <param name="worker">BackgroundWorker to communicate between parent form and this object</param>
        /// <param name="filename">Output HEX file name</param>
        /// <param name="AllDataList">OPCODE List</param>
        /// <param name="StartAddress">OPCODEs start address</param>
        /// <param name="EndAddress">OPCODEs end address</param>
        /// <param name="progressValue">A ref to parent (form) progress bar to communicate value to</param>
        public void ExportSfileToHexFile(ref BackgroundWorker worker, string filename, ArrayList AllDataList, int StartAddress, int EndAddress, ref int progressValue)
        {
            // The output file is created, or truncated, before any record is generated.
            TextWriter sw = new StreamWriter(filename);

            int RecordArrayLenth = 8; //Record consists of 8 opcodes each taking 2 bytes
            int LoopCount = 0;
            // This is the expected number of 8-word records, used as the progress denominator.
            int ValueStep = (EndAddress - StartAddress) / 8;
            int CurrentAddress = StartAddress;
            int RecordCount = 0;
            
            string HexRecords = "";

            //Reset progress bar value
            progressValue = 0;

            // With EndAddress not above StartAddress, no data record is written and the file holds
            // only the end-of-file record.
            while (CurrentAddress < EndAddress)
            {
               // Words remaining after CurrentAddress, not counting EndAddress itself.
               RecordCount = EndAddress - CurrentAddress;

                // Full records hold exactly 8 words.
                if (RecordCount > RecordArrayLenth)
                {
                    HexRecords += generateHexFileLine(AllDataList.GetRange(CurrentAddress, RecordArrayLenth), CurrentAddress) + "\r\n";
                }
                else
                {
                    // The last record takes RecordCount + 1 words so that EndAddress itself is
                    // written, which makes the range inclusive. Start 0 and End 20 give records
                    // 0-7, 8-15 and 16-20. AllDataList must therefore hold more than EndAddress
                    // entries.
                    HexRecords += generateHexFileLine(AllDataList.GetRange(CurrentAddress, RecordCount + 1), CurrentAddress) + "\r\n";
                }
                //Progress bar increment value calculation
                double temp1 = LoopCount / Math.Max(1d, ValueStep) * 100;
                progressValue = (int)temp1;
                worker.ReportProgress(progressValue);

                //Increment record start address and go to the next record
                CurrentAddress += 8;
                LoopCount++;

                // A one-millisecond pause is taken after each record, between progress reports.
                System.Threading.Thread.Sleep(1);
            }
            //Write records to the file, then the END_OF_FILE_RECORD
            sw.Write(HexRecords + ":00000001FF\r\n");
            sw.Close();
        }
    }
}
