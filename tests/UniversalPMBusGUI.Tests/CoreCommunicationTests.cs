using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using UniversalPMBusGUI.XDb;
using Xunit;

namespace UniversalPMBusGUI.Tests
{
    /// <summary>
    /// Gives each test a temporary folder for its bus file (and working directory, InTemp), and
    /// restores Communication's flags, AIL_BUS_FILE and the working directory afterwards.
    /// </summary>
    public class CoreFixture : IDisposable
    {
        /// <summary>
        /// Captured when the test instance is built, so Dispose can restore whatever bus file the
        /// process had, including none.
        /// </summary>
        private readonly string busFile = Environment.GetEnvironmentVariable("AIL_BUS_FILE");
        private readonly string directory = Directory.GetCurrentDirectory();
        /// <summary>
        /// A GUID-named folder per test instance, so no two tests share bus or database files.
        /// </summary>
        protected readonly string Temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public CoreFixture()
        {
            Directory.CreateDirectory(Temp);
        }

        /// <summary>
        /// Called only by tests that open a database by relative name, so that file is created
        /// inside Temp and deleted with it.
        /// </summary>
        protected void InTemp()
        {
            Directory.SetCurrentDirectory(Temp);
        }

        protected static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s); }

        /// <summary>
        /// The reset must return 0 before the test goes on. A failed reset means the bus file just
        /// written is not in use.
        /// </summary>
        protected void UseBus(string text)
        {
            File.WriteAllText(Path.Combine(Temp, "test-bus.txt"), text);
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", Path.Combine(Temp, "test-bus.txt"));
            Assert.Equal(0, Communication.MPUReset());
        }

        public void Dispose()
        {
            Communication.CanThrowCommunicationException = false;
            Communication.EnableErrorCapture = false;
            Communication.MaxCommandRetry = 0;
            Communication.PollingDelayUponRetry = 0;
            Communication.ErrorLogListItem.Clear();
            AutoDetect.IsPolled = false;
            // The database is closed before the working directory moves and before Temp, where
            // InTemp put its file, is deleted.
            XDbBase.CloseDb();
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", busFile);
            Directory.SetCurrentDirectory(directory);
            // The reset comes after the variable and directory are restored, so the adapter leaves
            // the deleted test file. Its result is not checked.
            Communication.MPUReset();
            Directory.Delete(Temp, true);
        }
    }

    public class CoreCommunicationTests : CoreFixture
    {
        [Fact]
        public void PecOnBlockReadAndWriteAndMismatch()
        {
            // Register 0x9A answers a block read with count 3 and "ABC". Register 0x21 holds the
            // word bytes 00 18.
            UseBus("B6 9A 03 41 42 43\nB6 21 00 18\n");
            Assert.Equal(Ascii("ABC"), Communication.BlockRead(0xB6, 0x9A, false));
            // The same block read with PEC requested must give the same data and leave Error at 0.
            Assert.Equal(Ascii("ABC"), Communication.BlockRead(0xB6, 0x9A, true));
            Assert.Equal(0, Communication.Error);
            // The PEC write replaces register 0x21's bytes, so the word read below returns 9A 06.
            Communication.Send(0xB6, 0x21, new byte[] { 0x9A, 0x06 }, true);
            Assert.Equal(new byte[] { 0x9A, 0x06 }, Communication.I2CRead_Word(0xB6, 0x21));
            // One data byte with PEC reads the register's second byte where the PEC should be.
            Assert.Throws<PecException>(() => Communication.Receive(0xB6, 0x21, 1, true));
        }

        [Fact]
        public void AbsentAddressRetriesThenThrowsAndLogs()
        {
            UseBus("B6 9A 03 41 42 43\n");
            Communication.MaxCommandRetry = 3;
            Communication.PollingDelayUponRetry = 40;
            Communication.CommandNameStorage = "MFR_MODEL";
            Stopwatch watch = Stopwatch.StartNew();
            // No line in the bus file has address 0xB0, so all three attempts fail. The read
            // returns FF bytes and sets Error to 1.
            Assert.Equal(new byte[] { 0xFF, 0xFF }, Communication.Read(0xB0, 0x9A, 2));
            Assert.True(watch.ElapsedMilliseconds >= 80);   // three attempts, two delays
            Assert.Equal(1, Communication.Error);
            Assert.Equal(CommunicationException.IdentifyError(1), Communication.ErrorMsg);

            // From here a failure throws, and error capture adds a row to ErrorLogListItem.
            Communication.CanThrowCommunicationException = true;
            Communication.EnableErrorCapture = true;
            // 0xB6 answers but has no register 0x55. That gives error 2, not the 1 of the absent
            // address.
            CommunicationException e = Assert.Throws<CommunicationException>(() => Communication.Read(0xB6, 0x55, 2));
            Assert.Contains(CommunicationException.IdentifyError(2), e.Message);
            Assert.Contains("MFR_MODEL", e.Message);
            Assert.Single(Communication.ErrorLogListItem);
            // Sub-item 1 of the log row holds the stored command name and sub-item 3 the exception
            // message.
            Assert.Equal("MFR_MODEL", Communication.ErrorLogListItem[0].SubItems[1].Text);
            Assert.Equal(e.Message, Communication.ErrorLogListItem[0].SubItems[3].Text);

            // An adapter reset that fails (here, no bus file) throws.
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", Path.Combine(Temp, "none.txt"));
            Assert.Throws<CommunicationException>(() => Communication.Reset());
            Assert.Equal(1, Communication.Error);
        }

        [Fact]
        public void CommandReadsByTransactionType()
        {
            // One line each for a block register (0x9A), a word register (0x8B) and a byte
            // register (0x20).
            UseBus("B6 9A 03 41 42 43\nB6 8B 00 18\nB6 20 17\n");
            Device d = new Device { Address = 0xB6 };
            Command block = new Command(0, 0x9A, "MFR_MODEL", Transaction.type.READ_BLOCK, new DataFormat(), 0xFF, true);
            // With exponent -9 the word bytes 00 18 read as 0x1800 = 6144, and 6144 × 2^-9 = 12.0.
            Command word = new Command(0, 0x8B, "READ_VOUT", Transaction.type.READ_WORD, new LinearVout { Exponent = -9 }, 2, true);
            Command one = new Command(0, 0x20, "VOUT_MODE", Transaction.type.RW_BYTE, new DataFormat(), 1, false);
            block.Read(d);
            Assert.Equal("ABC", block.Text);
            word.Read(0xB6);
            // Reading by plain address still stores the command's name for error messages.
            Assert.Equal("READ_VOUT", Communication.CommandNameStorage);
            Assert.Equal(12.0, DataFormatConversion.Convert(word.Data, word.DataFormat));
            one.Read(0xB6);
            // RW_BYTE with size 1 gives just the one answer byte.
            Assert.Equal(new byte[] { 0x17 }, one.Data);
        }

        [Fact]
        public void Crc8GivesTheCheckValue()
        {
            // Each byte is folded into the running CRC. 0xF4 is the CRC-8 check value of
            // "123456789" for the polynomial used by SMBus PEC.
            byte crc = 0;
            foreach (byte b in Ascii("123456789"))
                crc = CRC8.GetCRC(b, crc);
            Assert.Equal(0xF4, crc);
            // The write form takes the first two bytes apart from the rest and must reach the same
            // CRC.
            Assert.Equal(0xF4, CRC8.GetCRCForWriteData((byte)'1', (byte)'2', Ascii("3456789")));
        }

        [Fact]
        public void AutoDetectFindsTheLibraryDevice()
        {
            UseBus("72 BF 05 54 53 54 31 58\n");
            InTemp();
            XDbBase.OpenDb("upg.libx");
            // The device with an empty AutoDetectID is the one GetDummy_Device returns below.
            new Device { Model = "ReferenceConf", Address = 0xB0, AutoDetectID = "" }.Save();
            // The ID is saved encrypted, and the scan must match it against the ID read from the
            // device.
            new Device { Model = "TEST-1", Address = 0x10, AutoDetectID = Tools.Crypto.Crypt("TST1", "CRYPT_KEY_PLACEHOLDER", true) }.Save();
            XDbBase.CloseDb();

            AutoDetect detect = new AutoDetect();
            // Set before Scan, and cleared again by Dispose.
            AutoDetect.IsPolled = true;
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            bool isFirstDetect = true;
            int progress = 0;
            var found = detect.Scan(ref worker, ref isFirstDetect, ref progress);
            Assert.Equal("TEST-1", Assert.Single(found).Model);
            // The found device carries the address it answered at (0x72), not the 0x10 saved in
            // the library.
            Assert.Equal(0x72, found[0].Address);
            Assert.Equal("ReferenceConf", detect.GetDummy_Device().Model);
        }
    }
}
