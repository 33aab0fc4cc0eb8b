/*
 * Tests of the main window code, mostly through MainForm's static helpers. Each test writes its
 * own bus file and resets the adapter before scanning, reading or building forms. A scan that
 * finds nothing must give the offline ReferenceConf device, and a VOUT read must take its exponent
 * from VOUT_MODE. The adapter choice must survive in a settings file, and Enter must commit a cell
 * edit in the debug form's list.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace UniversalPMBusGUI.Tests
{
    /// <summary>
    /// What the main window joins: the scan result, its read logic and the debug form's list. Each
    /// test runs on a bus file of its own; AIL_BUS_FILE and the working directory are restored after.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        private readonly string busFile = Environment.GetEnvironmentVariable("AIL_BUS_FILE");
        private readonly string directory = Directory.GetCurrentDirectory();
        /// <summary>
        /// GetTempFileName creates the empty file at once. UseBus overwrites it and Dispose deletes
        /// it.
        /// </summary>
        private readonly string testBus = Path.GetTempFileName();

        public MainWindowTests()
        {
            // The device library upg.libx lies beside the test assembly.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(MainWindowTests).Assembly.Location));
        }

        private void UseBus(string text)
        {
            File.WriteAllText(testBus, text);
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", testBus);
            // The reset makes the adapter use the file just written.
            Communication.MPUReset();
        }

        public void Dispose()
        {
            AutoDetect.IsPolled = false;
            Environment.SetEnvironmentVariable("AIL_BUS_FILE", busFile);
            Directory.SetCurrentDirectory(directory);
            Communication.MPUReset();
            File.Delete(testBus);
        }

        [Fact]
        public void NoDeviceFoundMeansSimulationModeOnReferenceConf()
        {
            UseBus("# nothing answers\n");
            AutoDetect detect = new AutoDetect();
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            bool isFirstDetect = true;
            int progress = 0;
            AutoDetect.IsPolled = true;

            // With nothing found, the first device Detected gives is taken from the device
            // library.
            Device device = MainForm.Detected(detect, detect.Scan(ref worker, ref isFirstDetect, ref progress))[0];

            Assert.Equal("ReferenceConf", device.Model);
            // The library's ReferenceConf device cannot go online and throws OfflineModeException.
            Assert.Throws<OfflineModeException>(() => MainForm.Online(device));
        }

        [Fact]
        public void VoutCommandReadsWithTheExponentOfVoutMode()
        {
            // VOUT_MODE 0x14: exponent -12, so the word 0x3000 is 3 V.
            UseBus("B6 20 14\nB6 21 00 30\n");
            double value;

            // VOUT_MODE 0x14 has low five bits 10100 = 20, so the exponent is 20 - 32 = -12. The
            // word 0x3000 = 12288 then gives 12288 / 4096 = 3.0.
            Command command = MainForm.Read(0xB6, PMBus.code.VOUT_COMMAND, Transaction.type.READ_WORD, false, out value);

            Assert.Equal(DataFormat.mode.LINEAR_VOUT, command.DataFormat.Mode);
            Assert.Equal(3.0, value);
        }

        [Fact]
        public void AdapterChoiceIsKeptInTheSettingsOfTheFolder()
        {
            // A new folder becomes the working directory, so the settings file is written there
            // and read from there by the second form.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            int adapter = Communication.SelectedAdapter;
            try
            {
                using (MainForm form = new MainForm())
                    ((ToolStripMenuItem)form.MainMenuStrip.Items["adapterMenu"]).DropDownItems["hiSpeedMenuItem"].PerformClick();
                Assert.True(File.Exists(Path.Combine(folder, MainForm.SettingsFile)));
                // Set back to Standard, so only the second form's loading of the settings can make
                // it Hi_Speed again.
                Communication.SelectedAdapter = (int)Adapter.USBAdapter.Type.Standard;

                using (new MainForm())
                    Assert.Equal((int)Adapter.USBAdapter.Type.Hi_Speed, Communication.SelectedAdapter);
            }
            finally
            {
                Communication.SelectedAdapter = adapter;
                // Restored together with the adapter choice, so later tests start from the
                // defaults.
                Communication.CanThrowCommunicationException = false;
                Directory.SetCurrentDirectory(directory);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EnterCommitsTheEditedCell()
        {
            using (DebugForm form = new DebugForm())
            {
                form.Show();
                JALTALOR_EditListView list = (JALTALOR_EditListView)form.Controls[0];

                // Edits sub-item 1 of item 2. Enter in the editor must copy its text into that
                // cell and hide the editor.
                list.BeginEdit(list.Items[2], 1);
                list.Editor.Text = "edited";
                list.Editor_KeyDown(list.Editor, new KeyEventArgs(Keys.Enter));

                Assert.Equal("edited", list.Items[2].SubItems[1].Text);
                Assert.False(list.Editor.Visible);
            }
        }
    }
}
