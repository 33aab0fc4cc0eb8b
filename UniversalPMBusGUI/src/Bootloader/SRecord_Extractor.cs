/*
 * Reads Motorola S-record text into a list of 16-bit words, computes a 16-bit checksum over a
 * range of those words, and writes a copy of an S-record file with that checksum and a tail byte
 * patched into the S3 line holding the end address. ExtractBootloaderFile splits the file into
 * lines and has ExtractDataFromLine decode each S1/S2/S3 line into byte-swapped words. It then
 * overwrites the matching slots of a list prefilled with 65535, using the record address directly
 * as the list index. ComputeForChecksum sums bytes of such a list, and ExportSRecfileToNewSRecFile
 * passes a checksum to EmbedChecksumTailToSRecord, which recomputes the line checksum through
 * ComputeForLineCheckSum. The long-running methods report percentages through a BackgroundWorker
 * and show errors in message boxes or through Program.ShowException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;


namespace UniversalPMBusGUI.Bootloader
{
    public class SRecord_Extractor
    {
        public SRecord_Extractor() { }

        /// <summary>
        /// Each member's value equals the digit that follows the 'S' in a record, so a parsed digit
        /// can be compared with these members after a cast to int.
        /// </summary>
        public enum SFile_RecordType : byte
        {
            S0 = 0,
            S1 = 1,
            S2 = 2,
            S3 = 3,
            S5 = 5,
            S7 = 7,
            S8 = 8,
            S9 = 9
        }

        /// <summary>
        /// Number of address bytes in each record type, looked up by AddressLenght and used to find
        /// where the data starts in a line.
        /// </summary>
        public const byte S0_BLOCK_HEADER = 2;
        public const byte S1_DATA_SEQUENCE = 2;
        public const byte S2_DATA_SEQUENCE = 3;
        public const byte S3_DATA_SEQUENCE = 4;
        public const byte S5_RECORD_COUNT = 2;
        public const byte S7_END_OF_BLOCK = 4;
        public const byte S8_END_OF_BLOCK = 3;
        public const byte S9_END_OF_BLOCK = 2;

        #region "Private & Public Methods"

        /// <summary>
        /// Builds a list of opCodelenght + 1 boxed ints, all 65535, so indexes 0 to opCodelenght
        /// exist before any record is copied in and unwritten words read as 0xFFFF.
        /// </summary>
        public static  ArrayList InitializedArray(int opCodelenght)
        {
            ArrayList mainArray = new ArrayList(opCodelenght+1);
            for (int i = 0; i < opCodelenght + 1; i++)
            {
                mainArray.Add(65535);
            }
            return mainArray;
        }

        public int GetSrecordNumberOfLines(string SRecData,out string[] SRecDataArray)
        {
            // Splitting only on '\n' leaves any '\r' on each line, and a trailing newline adds an
            // empty last element, which is counted in the returned length.
            SRecDataArray = SRecData.Split('\n');
            return SRecDataArray.Length;
        }

        /// <summary>
        /// Returns true only for S1, S2 or S3 lines with their data parsed. Header, count and end
        /// records, and lines not starting with 'S', return false with IsRecordFileLineOK still
        /// true. A non-digit after the 'S' makes Convert.ToInt32 throw.
        /// </summary>
        public bool ExtractDataFromLine(string Sfile_Line, out int StartAddress, out int[] DataArray,
                                            out byte Checksum, out byte SFileData_Lenght,out bool IsRecordFileLineOK)
        {
            IsRecordFileLineOK = true;

            Sfile_Line = Regex.Replace(Sfile_Line, "\r", "");
            if (Sfile_Line.Length > 0 && (Sfile_Line[0] == 's' || Sfile_Line[0] == 'S'))
            {
                //S0,S1,S2,S3,S5,S7,S8,S9;
                int SfileLine_RecordType = Convert.ToInt32(Sfile_Line.Substring(1, 1));
                if ((SfileLine_RecordType==(int)SFile_RecordType.S1||SfileLine_RecordType==(int)SFile_RecordType.S2||SfileLine_RecordType==(int)SFile_RecordType.S3))
                {
                    //line has data 
                    int Sfile_Line_Lenght = int.Parse(Sfile_Line.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                    int address_Bytes_Lenght = AddressLenght(SfileLine_RecordType);//get the address_Bytes_Lenght from the function
                    // The count byte covers the address, data and checksum bytes, so removing the
                    // address and checksum and halving gives 16-bit words. For example, S3 count
                    // 0x15 = 21 gives (21 - 4 - 1) / 2 = 8 words.
                    SFileData_Lenght = Convert.ToByte((Sfile_Line_Lenght - address_Bytes_Lenght - 1) / 2);

                    StartAddress = int.Parse(Sfile_Line.Substring(4, address_Bytes_Lenght * 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    // After the address, the rest holds the data bytes followed by the
                    // two-character checksum.
                    string Data_File_Line = Sfile_Line.Substring(4 + (address_Bytes_Lenght * 2));//that 2 is the characters that remain to get to checksum ending
                    Checksum = byte.Parse(Data_File_Line.Substring(Data_File_Line.Length - 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                    DataArray = new int[SFileData_Lenght];
                    for (int i = 0; i < (SFileData_Lenght); i++)
                    {
                        // Each word takes four characters stored low byte first, so the pair is
                        // swapped before parsing. For example, "3412" becomes 0x1234.
                        string bitString_01 = Data_File_Line.Substring(2 + (i * 4), 2);
                        string bitString_02 = Data_File_Line.Substring(0 + (i * 4), 2);
                        DataArray[i] = int.Parse(bitString_01 + bitString_02, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    return true;
                }
                else if ((SfileLine_RecordType == (int)SFile_RecordType.S0 || SfileLine_RecordType == (int)SFile_RecordType.S5 || 
                        SfileLine_RecordType == (int)SFile_RecordType.S7 || SfileLine_RecordType == (int)SFile_RecordType.S8 || SfileLine_RecordType == (int)SFile_RecordType.S9))
                {
                    // Header, count and termination records are expected and need no parsing.
                }
                else
                {
                    // Only an unknown record type is reported as an error.
                    IsRecordFileLineOK = false;
                    MessageBox.Show("Incorrect Record Type detected.\nThe File you loaded might be corrupted.",
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Non-data and rejected lines get zeroed outputs and a two-element array so that every
            // out parameter is assigned.
            StartAddress = 0;
            Checksum = SFileData_Lenght = 0;
            DataArray = new int[2];
            return false;
        }

        /// <summary>
        /// Replaces four bytes of an S3 line and then rewrites its line checksum. The word at
        /// endAddress - 1 keeps its second byte but gets the checksum's low byte first, and the
        /// word at endAddress becomes the tail byte followed by the checksum's high byte. This
        /// matches ComputeForChecksum, which leaves the last word's first file byte out of the sum.
        /// </summary>
        public string EmbedChecksumTailToSRecord(string SRecordline, int startAddress, int endAddress,int wordCount,int checkSum,int tailByte) 
        {
            /* Basically we are going to replace a long strings in order 
             * to embed the check sum and Tail byte into the SRec File before 
             * writing to flash.Since SRecord is a Strings we are using SubString and 
             * Pad methods to insert check sum and tail byte into the string.
             */
            string tempString = string.Empty;

          // A checksum up to 0xFFFF pads to exactly four hex digits, so Substring(2, 2) is the low
          // byte and Substring(0, 2) the high byte.
          string checkSumHex = checkSum.ToString("X").PadLeft(4,'0');
          string tailByteHex = tailByte.ToString("X").PadLeft(2, '0');
          // Offset of the word before endAddress in an S3 line: 12 characters cover "S3", the
          // count byte and the four address bytes, and each word takes 4 characters. For example,
          // endAddress 7 on a line starting at 0 gives 12 + 6*4 = 36.
          int offset = 12 + ((endAddress - 1 - startAddress) * 4);
          tempString = SRecordline.Substring(0, offset) + checkSumHex.Substring(2, 2) + SRecordline.Substring(offset + 2, 2) + tailByteHex + checkSumHex.Substring(0, 2) + 
                                                                                                            SRecordline.Substring(offset + 8);

            // ComputeForLineCheckSum can return a negative value, whose "X" form has eight digits,
            // so only the last two characters are kept. Those still equal the one's complement of
            // the low byte of the sum.
            string tempCheckSum = (ComputeForLineCheckSum(tempString)).ToString("X").PadLeft(2, '0');

                // Swaps the old two-character checksum at the end of the line for the new one.
                tempString = tempString.Substring(0, tempString.Length - 2) + tempCheckSum.Substring(tempCheckSum.Length - 2, 2);
            return tempString;
        }

        /// <summary>
        /// Sums every byte from the count byte up to the one before the checksum and returns 0xFF
        /// minus that sum. An empty or null line returns 0. For example, a sum of 0x1A3 gives
        /// -0xA4, whose low byte 0x5C is the S-record checksum. The line and each byte value are
        /// also printed to the console.
        /// </summary>
        public int ComputeForLineCheckSum(string sRecordLine)
        {
            int checkSum = 0;
            Console.WriteLine(sRecordLine);
            if(sRecordLine != null && sRecordLine != string.Empty)
            {
                // Drops the two-character type and the two-character checksum, so the quotient is
                // the number of bytes summed.
                int lineLenght = ((sRecordLine.Substring(2, sRecordLine.Length-4)).Length/2);

                int tempSum = 0;
                for (int Cntr = 0; Cntr < lineLenght; Cntr++)
                {
                    tempSum = int.Parse(sRecordLine.Substring(2 + (Cntr * 2), 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    Console.WriteLine(tempSum);
                    checkSum +=  tempSum;//do a sum of the bytes
                }
                checkSum = 0xFF - checkSum;
            }
            return checkSum;

        }

        /// <summary>
        /// Returns the address size in bytes for a record-type digit, or 255 for any other digit.
        /// </summary>
        public static byte AddressLenght(int RecordType)
        {
            byte AddressLenght = 0;
            switch (RecordType)
            {
                case (int)SFile_RecordType.S0:
                    AddressLenght = S0_BLOCK_HEADER;
                    break;
                case (int)SFile_RecordType.S1:
                    AddressLenght = S1_DATA_SEQUENCE;
                    break;
                case (int)SFile_RecordType.S2:
                    AddressLenght = S2_DATA_SEQUENCE;
                    break;
                case (int)SFile_RecordType.S3:
                    AddressLenght = S3_DATA_SEQUENCE;
                    break;
                case (int)SFile_RecordType.S5:
                    AddressLenght = S5_RECORD_COUNT;
                    break;
                case (int)SFile_RecordType.S7:
                    AddressLenght = S7_END_OF_BLOCK;
                    break;
                case (int)SFile_RecordType.S8:
                    AddressLenght = S8_END_OF_BLOCK;
                    break;
                case (int)SFile_RecordType.S9:
                    AddressLenght = S9_END_OF_BLOCK;
                    break;
                default:
                    AddressLenght = 255;
                    break;
            }
            return AddressLenght;
        }

        #region "DataRead_From_SRecordFile"
        /// <summary>
        /// Returns the prefilled word list with every data record that starts at or below
        /// OPCODE_Lenght copied in. A missing file returns the untouched list, and an exception
        /// shows the error and returns whatever was filled so far. The reader is closed in the
        /// finally block on every path.
        /// </summary>
        public ArrayList ExtractBootloaderFile(ref BackgroundWorker BckGndWorker,string FileName,int OPCODE_Lenght,ref int progressValue) 
        {
           progressValue=0;
           bool IsRecordFileLineOK=true;

           ArrayList MainDataArray = InitializedArray(OPCODE_Lenght);
           if (File.Exists(FileName))
           {
               StreamReader sReader = null;
              try
              {
                  sReader = new StreamReader(FileName);

                  int Start_Address = 0;
                  int Lines_Counter = 0;
                  byte checkSumm = 0;
                  byte sFileLineBytes = 0;
                  int[] tmpData;

                  string[] sLines;
                  Lines_Counter = GetSrecordNumberOfLines(sReader.ReadToEnd(), out sLines);

                  int ctr = 1;
                  foreach (string sLine in sLines)
                  {
                      // Blank lines are skipped but still move the progress counter.
                      if (sLine != null && sLine != " " && sLine != "")
                      {
                          if (ExtractDataFromLine(sLine, out Start_Address, out tmpData, out checkSumm, out sFileLineBytes,out IsRecordFileLineOK))
                          {
                              if (IsRecordFileLineOK)
                              {
                                  // Records whose start address is beyond the last index are
                                  // ignored entirely.
                                  if (!(Start_Address > OPCODE_Lenght))
                                  {
                                      // Replacing the range in place keeps the list length
                                      // unchanged, so later addresses still map to the same
                                      // indexes; only the words up to the end are removed.
                                      MainDataArray.RemoveRange(Start_Address, Math.Min(sFileLineBytes, MainDataArray.Count - Start_Address));
                                      MainDataArray.InsertRange(Start_Address, tmpData);
                                  }
                              }
                              else { break; }
                              //break if an invalid file is extracted.
                          }
                  }
                      ctr++;//increment counter

                      // The counter runs from 2 to Lines_Counter + 1, so the last line gives 100.
                      double pctInc = ctr / (Lines_Counter + 1d) * 100;
                      progressValue = (int)pctInc;
                      BckGndWorker.ReportProgress(progressValue);
                  }
                  
                  return MainDataArray;//Return the ArrayList
              }
              catch (Exception e)
              {
                  Program.ShowException(e);
              }
              finally
              {
                  if(sReader!=null)
                      sReader.Close();
              }
           }
           return MainDataArray;
        }

        #endregion

        #region "Export S-RecordFile Contents to a new File"

        /// <summary>
        /// Rebuilds the source file line by line into one string. Lines of length 0 or 1 are
        /// dropped and the rest are ended with "\r\n". Only the S3 line whose word range holds
        /// endAddress is changed, and every other line is copied as is. The target file is written
        /// only after every line is processed, so an exception before then leaves it unwritten.
        /// </summary>
        public void ExportSRecfileToNewSRecFile(ref BackgroundWorker worker,string sourceFilename,string targetFileName,
                                                                            int checkSum,int tailByte,int endAddress, ref int progressValue)
        {
            try
            {
                TextReader sInputStreamReader = new StreamReader(sourceFilename);

                int sFileLines;
                string[] BootrecordLines;
                sFileLines = GetSrecordNumberOfLines(sInputStreamReader.ReadToEnd(), out BootrecordLines);
                if (sFileLines > 0)
                {
                    sInputStreamReader.Close();

                    #region ""
                    
                    int checksumAddr = endAddress;//upper limit for the addr
                    long lineAddress = 0;
                    int recordType = 0;
                    int sFileLineBytes = 0;
                    string S3_Record = string.Empty;
                    string tempSRecordLine = string.Empty;
                    progressValue = 0;
                    int ctr1 = 0;
                    foreach (string Sline in BootrecordLines)
                    {
                        if (Sline != "" && Sline.Length > 1)
                        {
                            tempSRecordLine = Regex.Replace(Sline, "\r", "");
                            // A non-digit type character throws here and ends the export through
                            // the catch block.
                            recordType = Convert.ToInt32(tempSRecordLine.Substring(1, 1));
                            if (recordType == (int)SFile_RecordType.S3)//if the S Record Type is 3
                            {
                                int address_Bytes_Lenght = AddressLenght(recordType);//get the address_Bytes_Lenght from the function
                                lineAddress = Int32.Parse(tempSRecordLine.Substring(4, address_Bytes_Lenght * 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                //get the start address here.
                                int lineByteCount = int.Parse(tempSRecordLine.Substring(2,2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                // Same word-count formula as ExtractDataFromLine; for S3 the
                                // address takes 4 bytes.
                                sFileLineBytes = (lineByteCount - address_Bytes_Lenght - 1) / 2;
                                //the next issue is determining if this line really contains data from our check sum address.
                                if ((checksumAddr>=lineAddress)&&(checksumAddr<=(lineAddress+sFileLineBytes-1)))
                                {
                                    S3_Record = S3_Record + EmbedChecksumTailToSRecord(tempSRecordLine,(int)lineAddress,endAddress, sFileLineBytes,checkSum,tailByte)+"\r\n";
                                }
                                else
                                {
                                    System.Diagnostics.Debug.Write("\n tempSRecordLIne: " + tempSRecordLine + "/r/n");
                                    S3_Record = S3_Record + tempSRecordLine + "\r\n";
                                }
                            }
                            else
                            {
                                System.Diagnostics.Debug.Write("\n tempSRecordLIne: " + tempSRecordLine + "/r/n");
                                S3_Record = S3_Record + tempSRecordLine + "\r\n";
                            }
                            // Pauses one millisecond for each line that is kept.
                            Thread.Sleep(1);
                        }
                        // Progress is taken before ctr1 is incremented, so the last line reports
                        // just under 100.
                        double progPercentage = ((double)ctr1/(double)BootrecordLines.Count()) * 100;
                        progressValue = (int)progPercentage;
                        
                        worker.ReportProgress(progressValue);

                        ctr1++;
                    }
                    #endregion
                    
                    TextWriter sOutputStreamWriter = new StreamWriter(targetFileName);
                    sOutputStreamWriter.Write(S3_Record);
                    sOutputStreamWriter.Close();
                }
                else
                {
                    sInputStreamReader.Close();
                    MessageBox.Show("Reference file is empty \nPlease Select other refence file for export", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch(Exception E)
            {
                Program.ShowException(E);
            }
        }
        #endregion

        /// <summary>
        /// Sums bytes of the words from startAddr up to endAddrr - 1 and returns the 16-bit two's
        /// complement of the sum. For every word but the last both bytes are added, and for the
        /// last only its high byte. For example, 0x1234 then 0x5678 gives 0x12 + 0x34 + 0x56 =
        /// 0x9C, and the result is 0xFF64.
        /// </summary>
        public int ComputeForChecksum(ref BackgroundWorker Worker, ArrayList DataArray, int startAddr, int endAddrr, ref int progressValue)
        {
            int recordNos = endAddrr-startAddr;//get the difference
            //create an array of data bytes
            int ctr = 0;
            
            int checkSum = 0;

            progressValue = 0;

            ArrayList RangeArray = DataArray.GetRange(startAddr,recordNos);
            String rtempString = "";
            foreach (int tempValue in RangeArray)
            {
                // Padding to four digits makes the first two characters the high byte and the last
                // two the low byte.
                rtempString = tempValue.ToString("X").PadLeft(4, '0');//format the desired hex padded with 0's
                if(ctr < RangeArray.Count-1)
                    checkSum =checkSum+ int.Parse(rtempString.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier)
                            + int.Parse(rtempString.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                else
                    checkSum += int.Parse(rtempString.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                double pctDone = ctr / (RangeArray.Count - 1d) * 100;
                progressValue = (int)pctDone;
                Worker.ReportProgress(progressValue);

                ctr++;
            }
            // Masking the negated sum keeps the low 16 bits, so adding the result to the sum gives
            // 0 modulo 0x10000.
            checkSum = ((-checkSum) & 0xFFFF);
            return checkSum;
        }

        public static void UpdateProgress_SRecordExtraction(ProgressChangedEventArgs e)
        {
        }

        #endregion
    }
}
