using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using UniversalPMBusGUI.Bootloader;
using Xunit;

namespace UniversalPMBusGUI.Tests
{
    public class FirmwareTests : IDisposable
    {
        /// <summary>
        /// Last word address, so images cover 32 words. For example, word 1 is 0x1111 + 0x0102 =
        /// 0x1213, and word 0x1F is 0x21211 masked to 0x1211.
        /// </summary>
        const int End = 0x1F;
        // Words 0 to 0x1F, each with two different bytes.
        static readonly int[] Image = Enumerable.Range(0, End + 1).Select(i => (i * 0x1111 + 0x0102) & 0xFFFF).ToArray();
        /// <summary>
        /// xUnit builds one instance per test, so each test gets a fresh folder, which Dispose
        /// deletes.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Temp(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        static BackgroundWorker Worker()
        {
            return new BackgroundWorker { WorkerReportsProgress = true };
        }

        /// <summary>
        /// Each value becomes exactly two hex digits, so it must lie between 0 and 255.
        /// </summary>
        static string Hex(int[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        // Intel HEX record at a byte address: words high byte first, checksum making the sum zero.
        static string HexRecord(int type, int address, int[] words)
        {
            // Byte count, two address bytes, type, then each word as two bytes. For example,
            // HexRecord(1, 0, none) sums to 1, so its checksum is 0xFF and the text is
            // ":00000001FF".
            var b = new[] { words.Length * 2, address >> 8, address & 0xFF, type }.Concat(words.SelectMany(w => new[] { w >> 8, w & 0xFF })).ToArray();
            return ":" + Hex(b) + (-b.Sum() & 0xFF).ToString("X2") + "\r\n";
        }

        // S-record with a 2- or 4-byte address, checksum the complement of the sum.
        static string SRecord(int type, int address, int[] bytes)
        {
            // Type 3 takes a 4-byte address, other types 2. The count byte covers address, data
            // and checksum. For example, SRecord(9, 0, none) has count 3, sum 3 and checksum 0xFC:
            // "S9030000FC".
            int size = type == 3 ? 4 : 2;
            var b = new[] { size + bytes.Length + 1 }.Concat(Enumerable.Range(0, size).Select(i => address >> (8 * (size - 1 - i)) & 0xFF)).Concat(bytes).ToArray();
            return "S" + type + Hex(b) + (~b.Sum() & 0xFF).ToString("X2") + "\r\n";
        }

        // Runs a job that shows message boxes, closing each one; gives their captions.
        static string[] ClosingMessageBoxes(Action job)
        {
            var shown = new List<string>();
            // A WinForms timer ticks from the message loop, and a modal dialog keeps that loop
            // running, so ticks can close forms while job is still waiting.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied first, because closing one changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        shown.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                job();
            }
            // Empty when job opened no form. Otherwise the captions appear in the order they were
            // closed.
            return shown.ToArray();
        }

        static int LineSum(string line, int from)
        {
            // Sums the hex byte pairs from position from, modulo 256. Intel lines start at 1 and
            // must sum to 0. S-record lines start at 2 and sum to 0xFF, since their checksum is
            // the complement.
            return Enumerable.Range(0, (line.Length - from) / 2).Sum(i => Convert.ToInt32(line.Substring(from + i * 2, 2), 16)) & 0xFF;
        }

        [Fact]
        public void FilesLoadWithChecksumAndExportsReadBack()
        {
            var worker = Worker();
            int progress = 0;
            // Word addresses of four 8-word blocks. Intel HEX addresses count bytes, so records
            // are placed at a * 2.
            var blocks = new[] { 0, 8, 16, 24 };
            // A blank CRLF line, a record running past End, and a record above 64 KB after an
            // extended linear address record.
            string hex = HexRecord(4, 0, new[] { 0 }) + string.Concat(blocks.Select(a => HexRecord(0, a * 2, Image.Skip(a).Take(8).ToArray()) + "\r\n"))
                + HexRecord(0, 0x38, Image.Skip(0x1C).Concat(new[] { 1, 2, 3, 4 }).ToArray())
                + HexRecord(4, 0, new[] { 1 }) + HexRecord(0, 0, new[] { 0xBAD0, 0xBAD1 }) + HexRecord(1, 0, new int[0]);
            ArrayList hexImage = null;
            // None of the odd lines (blank lines, the record past End, data above 64 KB) may raise
            // a message box.
            Assert.Empty(ClosingMessageBoxes(() => hexImage = new HexFile_Extractor().ExtractBootloaderFile(ref worker, Temp("a.hex", hex), End, ref progress)));
            // Only words up to End are compared. The record at 0x38 adds words past End, and the
            // data after the extended address must not land in the low words.
            Assert.Equal(Image, hexImage.Cast<int>().Take(End + 1));
            Assert.Equal(100, progress);

            // A corrupted data byte fails the record's checksum: the load stops there, with an error
            // message rather than an exception.
            string good = HexRecord(0, 16, Image.Skip(8).Take(8).ToArray());
            // Character 9 is the first digit of the first data byte (after the colon, count,
            // address and type). The checksum is left as it was, so the record must fail.
            string bad = HexRecord(0, 0, Image.Take(8).ToArray()) + good.Substring(0, 9) + (good[9] == '0' ? '1' : '0') + good.Substring(10);
            Assert.Equal("Error", Assert.Single(ClosingMessageBoxes(() => hexImage = new HexFile_Extractor().ExtractBootloaderFile(ref worker, Temp("bad.hex", bad), End, ref progress))));
            // Words 0 to 7 come from the record before the bad one. Words 8 to 15 keep the 0xFFFF
            // of unloaded flash.
            Assert.Equal(Image.Take(8).Concat(Enumerable.Repeat(0xFFFF, 8)), hexImage.Cast<int>().Take(16));

            // S-record words are low byte first, at word addresses; S0, S5 and S9 carry no data.
            var srec = new SRecord_Extractor();
            // S0 carries header bytes, S3 the data at word addresses with each word's low byte
            // first, S5 a record count and S9 the end.
            string text = SRecord(0, 0, Encoding.ASCII.GetBytes("TEST").Select(b => (int)b).ToArray())
                + string.Concat(blocks.Select(a => SRecord(3, a, Image.Skip(a).Take(8).SelectMany(w => new[] { w & 0xFF, w >> 8 }).ToArray())))
                + SRecord(5, 4, new int[0]) + SRecord(9, 0, new int[0]);
            string source = Temp("a.s37", text);
            var image = srec.ExtractBootloaderFile(ref worker, source, End, ref progress);
            Assert.Equal(Image, image.Cast<int>());
            Assert.Equal(100, progress);

            // Both bytes of the words before End, but only the high byte of the last of them.
            int sum = Image.Take(End).Sum(w => (w >> 8) + (w & 0xFF)) - (Image[End - 1] & 0xFF);
            // The result is the two's complement of that 16-bit sum, so sum + checksum is a
            // multiple of 0x10000.
            int checksum = srec.ComputeForChecksum(ref worker, image, 0, End, ref progress);
            Assert.Equal(-sum & 0xFFFF, checksum);

            string hexOut = Path.Combine(dir, "out.hex");
            // Exports words 0 to End as Intel HEX. Reading the file back must give exactly Image,
            // with no extra words.
            new HexFile_Extractor().ExportSfileToHexFile(ref worker, hexOut, image, 0, End, ref progress);
            Assert.All(File.ReadAllLines(hexOut), l => Assert.Equal(0, LineSum(l, 1)));
            Assert.Equal(Image, new HexFile_Extractor().ExtractBootloaderFile(ref worker, hexOut, End, ref progress).Cast<int>());

            // The checksum's low byte goes in the low byte of End - 1, its high byte and the tail in End.
            string srecOut = Path.Combine(dir, "out.s37");
            // Copies the source S-record file with the checksum and the tail byte 0xA5 written in,
            // and each line's checksum still valid.
            srec.ExportSRecfileToNewSRecFile(ref worker, source, srecOut, checksum, 0xA5, End, ref progress);
            Assert.All(File.ReadAllLines(srecOut), l => Assert.Equal(0xFF, LineSum(l, 2)));
            var embedded = Image.ToArray();
            // The high byte of word End - 1 is kept and only its low byte takes the checksum.
            embedded[End - 1] = (Image[End - 1] & 0xFF00) | (checksum & 0xFF);
            embedded[End] = (checksum & 0xFF00) | 0xA5;
            Assert.Equal(embedded, srec.ExtractBootloaderFile(ref worker, srecOut, End, ref progress).Cast<int>());
        }

        [Fact]
        public void UpdateReadBackAndDeviceInfoThroughTheStandIn()
        {
            // The when lines set status register 0xF2 from the byte written to 0xF1: 1
            // (EnterISPCmdCode) gives 0x40, 3 (ResetStatus) gives 0x41 and 0 (EnterPMOSMode) gives
            // 0x01. fifo makes 0xF5 a queue, so written flash blocks can be read back.
            string bus = Temp("bus.txt", "B6 F0 04 00 00 00 00\nB6 F1 00\nB6 F2 00\n"
                + "when B6 F1 01 set B6 F2 40\nwhen B6 F1 03 set B6 F2 41\nwhen B6 F1 00 set B6 F2 01\n"
                + "B6 F3 10 55 50 47 2D 50 53 55 2D 31 32 30 30 20 20 20 20\nB6 F4 08 30 31 2E 30 32 2E 30 33\nfifo B6 F5\n");
            string busFile = Environment.GetEnvironmentVariable("AIL_BUS_FILE");
            bool canThrow = Communication.CanThrowCommunicationException;
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", bus);
            Communication.MPUReset();
            // A failed transfer throws here rather than reaching ExecuteUpdate's message box.
            Communication.CanThrowCommunicationException = true;
            try
            {
                FirmwareUpdate.Configurations = new BootloaderConfigSetup
                {
                    ISPKeyString = "BOOT", EndAddress = End, IsBlockReadEnabled = true, IsCharModel = true,
                    ISPKey = 0xF0, ISPCmd = 0xF1, ISPStatus = 0xF2, ISPStatusSize = 1, ModelCode = 0xF3,
                    FWVersion = 0xF4, FlashData = 0xF5, EnterISPCmdCode = 1, EnterPMOSMode = 0, ResetStatus = 3
                };
                FirmwareUpdate.DeviceAddress = 0xB6;
                Assert.True(FirmwareUpdate.WriteISPKEY());
                // A 5-byte read without PEC shows the block write of the key: count 4, then the
                // bytes of "BOOT".
                Assert.Equal(new byte[] { 4, 0x42, 0x4F, 0x4F, 0x54 }, Communication.Receive(0xB6, 0xF0, 5, false));
                Assert.True(FirmwareUpdate.EnterISPMode());
                FirmwareUpdate.WriteClearStatusCommand();

                var worker = Worker();
                int address = 0, progress = 0;
                byte[] block = null;
                bool ok = true;
                // Address, progress, block and ok are passed by reference and changed by the call.
                FirmwareUpdate.ExecuteUpdate(ref worker, new ArrayList(Image), ref address, ref progress, ref block, ref ok);
                Assert.True(ok);
                Assert.True(FirmwareUpdate.GetStatusUpdate());
                ArrayList read;
                // ExecuteUpdate moved the shared address on, so it goes back to 0 for the
                // read-back.
                address = 0;
                FirmwareUpdate.ExecuteReadMemory(ref worker, out read, ref address, ref progress, ref block, ref ok);
                Assert.Equal(Image, read.Cast<int>().Take(End + 1));

                Assert.Equal("UPG-PSU-1200", FirmwareUpdate.GetDeviceCode());
                Assert.Equal("v01.02.03", FirmwareUpdate.GetFirmwareVersion());
                // The first eight characters are 0x41 in binary, the status set by the
                // clear-status command 3.
                Assert.Equal("0100000100000000", FirmwareUpdate.GetBitStatusUpdate());
                Assert.True(FirmwareUpdate.ExitISPMode());
            }
            finally
            {
                Communication.CanThrowCommunicationException = canThrow;
                Environment.SetEnvironmentVariable("AIL_BUS_FILE", busFile);
                Communication.MPUReset();
            }
        }

        [Fact]
        public void ReadMemoryDropsThePecAndReportsAFailedRead()
        {
            // One block waits in the flash data queue: its count byte, then 8 words high byte first.
            string bus = Temp("bus.txt", "B6 F5 10 " + string.Join(" ", Image.Take(8).Select(w => (w >> 8).ToString("X2") + " " + (w & 0xFF).ToString("X2"))) + "\nfifo B6 F5\n");
            string busFile = Environment.GetEnvironmentVariable("AIL_BUS_FILE");
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", bus);
            Communication.MPUReset();
            try
            {
                FirmwareUpdate.Configurations = new BootloaderConfigSetup { EndAddress = 7, IsBlockReadEnabled = true, IsPECEnabled = true, FlashData = 0xF5 };
                FirmwareUpdate.DeviceAddress = 0xB6;
                var worker = Worker();
                int address = 0, progress = 0;
                byte[] block = null;
                // Starts false, so the assert below shows that the read itself set it.
                bool ok = false;
                ArrayList read;
                FirmwareUpdate.ExecuteReadMemory(ref worker, out read, ref address, ref progress, ref block, ref ok);
                Assert.True(ok);
                Assert.Equal(Image.Take(8), read.Cast<int>().Take(8));

                // Nothing answers at 0xB0: every retry fails, and so does the read.
                FirmwareUpdate.Configurations.IsPECEnabled = false;
                // No bus line has 0xB0, so this read gets no answer.
                FirmwareUpdate.DeviceAddress = 0xB0;
                address = 0;
                FirmwareUpdate.ExecuteReadMemory(ref worker, out read, ref address, ref progress, ref block, ref ok);
                Assert.False(ok);
            }
            finally
            {
                Environment.SetEnvironmentVariable("AIL_BUS_FILE", busFile);
                Communication.MPUReset();
            }
        }

        [Fact]
        public void DataToWriteShowsEveryDataByteInBothModes()
        {
            // Bytes 01 to 10 hex, expected as "01,02,…,10".
            byte[] data = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            string shown = string.Join(",", data.Select(b => b.ToString("X2")));
            FirmwareUpdate.Configurations = new BootloaderConfigSetup();
            Assert.Equal(shown, FirmwareUpdate.DataToWrite(data));
            FirmwareUpdate.Configurations.IsBlockReadEnabled = true;
            // In block mode the leading count byte (16) is not among the bytes shown.
            Assert.Equal(shown, FirmwareUpdate.DataToWrite(new byte[] { 16 }.Concat(data).ToArray()));
        }
    }
}
