/*
 * Drives a Windows Forms front end for PMBus devices reached through a USB adapter. Each handler
 * puts its work in Run, which turns any exception into a status line and a dialog and then reloads
 * the error list. A scan on scanWorker fills devices, and the entry chosen in deviceList becomes
 * device. Online checks that device before any bus job and refuses when nothing is chosen or the
 * scan fell back to the simulated ReferenceConf device. Firmware jobs run on fwWorker and share
 * the image, srecFile and checksum fields: open and memory-read jobs fill them, and export and
 * update jobs use whatever was left there last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using UniversalPMBusGUI.Adapter;
using UniversalPMBusGUI.Bootloader;
using UniversalPMBusGUI.XDb;

namespace UniversalPMBusGUI {
    /// <summary>
    /// The main window: adapter, auto-detect, PMBus commands, FRU, firmware, error log, skin and the
    /// debug form. Every bus job works on the device chosen in the list; before a scan, and in
    /// simulation mode, a bus job throws OfflineModeException.
    /// </summary>
    public partial class MainForm : System.Windows.Forms.Form {
        /// <summary>
        /// The XDb file, in the program's folder, that keeps the adapter choice.
        /// </summary>
        internal const string SettingsFile = "upg.settings";

        /// <summary>
        /// Made anew for each scan in detectButton_Click, then used by the worker thread and by the
        /// completion handler.
        /// </summary>
        private AutoDetect autoDetect;
        private List<Device> devices = new List<Device>();
        private Device device;
        /// <summary>
        /// Passed by ref to Scan, so whatever Scan leaves in it carries over to the next scan.
        /// </summary>
        private bool isFirstDetect = true;
        /// <summary>
        /// Shared by both workers: the worker thread writes it through ref parameters, and the
        /// ProgressChanged handlers read it and clamp it to 0..100.
        /// </summary>
        private int progress;
        private FRU.FRU fru = new FRU.FRU();
        /// <summary>
        /// Picks the branch in fwWorker_DoWork: "open", "hex", "srec", "update" or "read".
        /// </summary>
        private string fwJob;
        private ArrayList image;
        /// <summary>
        /// Path of the last opened S-record file. It is null after a .hex file is opened or memory
        /// is read, and that disables the S-record export.
        /// </summary>
        private string srecFile;
        /// <summary>
        /// Computed on open and written into an exported S-record file.
        /// </summary>
        private int checksum;
        /// <summary>
        /// The last block an update or read passed back through ref. It is cleared before each
        /// firmware job, so the block label stays empty for open and export jobs.
        /// </summary>
        private byte[] block;

        public MainForm() {
            this.InitializeComponent();
            foreach (NorbeRel.Skinset skin in Enum.GetValues(typeof(NorbeRel.Skinset)))
                this.skinMenu.DropDownItems.Add(skin.ToString(), null, this.skinMenuItem_Click).Tag = skin;
            foreach (PMBus.code code in Enum.GetValues(typeof(PMBus.code)))
                this.codeBox.Items.Add(code);
            foreach (Transaction.type type in Enum.GetValues(typeof(Transaction.type)))
                this.typeBox.Items.Add(type);
            // Default selections keep the unboxing casts of SelectedItem in the read and write
            // handlers from meeting null.
            this.codeBox.SelectedItem = PMBus.code.READ_VOUT;
            this.typeBox.SelectedItem = Transaction.type.READ_WORD;
            // Communication errors throw outside scans; a scan turns this off and its completion
            // turns it back on.
            Communication.CanThrowCommunicationException = true;
            // Reads the saved adapter choice and falls back to Standard when none is stored.
            // Because this runs inside Run, a settings file that fails to open shows an error
            // instead of stopping the window.
            this.Run(() => {
                XDbBase.OpenDb(SettingsFile);
                USBAdapter saved = XDbBase.GetSingle<USBAdapter>(a => true);
                XDbBase.CloseDb();
                this.SetAdapter(saved == null ? (int)USBAdapter.Type.Standard : saved.Adapter);
            });
        }

        /// <summary>
        /// Runs a job of the window, shows its error the way Program does and refreshes the error log.
        /// </summary>
        private void Run(Action job) {
            // The job runs on the UI thread. Any exception is caught here, so no handler lets one
            // escape to WinForms.
            try {
                job();
            } catch (Exception ex) {
                this.ShowError(ex);
            }
            // Runs after success and after failure alike, so the list shows whatever the
            // communication layer logged during the job.
            this.RefreshErrors();
        }

        private void ShowError(Exception ex) {
            FRU.FRU.FRUException fe = ex as FRU.FRU.FRUException;
            // The status line gets the message first; for a CommunicationException, the
            // application exits if Program.ShowCommunicationException returns false.
            this.statusLabel.Text = fe != null ? fe.Message : ex.Message;
            if (ex is CommunicationException) {
                if (!Program.ShowCommunicationException((CommunicationException)ex))
                    Application.Exit();
            } else if (ex is PecException) {
                Program.ShowDeviceException(ex);
            } else if (fe != null) {
                Program.ShowException(fe.Message, fe);
            } else {
                Program.ShowException(ex);
            }
        }

        private void RefreshErrors() {
            this.errorList.Items.Clear();
            // Replaces the whole list with the current contents of Communication.ErrorLogListItem
            // instead of appending to it.
            this.errorList.Items.AddRange(Communication.ErrorLogListItem.ToArray());
        }

        private void captureBox_CheckedChanged(object sender, EventArgs e) {
            Communication.EnableErrorCapture = this.captureBox.Checked;
        }

        #region Adapter, skin, debug form

        private void SetAdapter(int adapter) {
            Communication.SelectedAdapter = adapter;
            // A value that is neither Standard nor Hi_Speed leaves both menu items unticked.
            this.standardMenuItem.Checked = adapter == (int)USBAdapter.Type.Standard;
            this.hiSpeedMenuItem.Checked = adapter == (int)USBAdapter.Type.Hi_Speed;
        }

        private void adapterMenuItem_Click(object sender, EventArgs e) {
            this.Run(() => {
                // Any sender other than hiSpeedMenuItem counts as Standard.
                int adapter = (int)(sender == this.hiSpeedMenuItem ? USBAdapter.Type.Hi_Speed : USBAdapter.Type.Standard);
                XDbBase.OpenDb(SettingsFile);
                // Updates the stored record if there is one, otherwise creates it. The choice is
                // applied only after the save succeeds, so a failed save leaves the old adapter
                // active.
                USBAdapter saved = XDbBase.GetSingle<USBAdapter>(a => true) ?? new USBAdapter();
                saved.Adapter = adapter;
                saved.Save();
                XDbBase.CloseDb();
                this.SetAdapter(adapter);
            });
        }

        private void skinMenuItem_Click(object sender, EventArgs e) {
            // The Tag was set to the Skinset value when the constructor built the menu.
            this.Run(() => this.skinCrafterLight1.Skin = (NorbeRel.Skinset)((ToolStripItem)sender).Tag);
        }

        private void debugMenuItem_Click(object sender, EventArgs e) {
            this.Run(() => new DebugForm().Show());
        }

        #endregion

        #region Auto-detect

        /// <summary>
        /// The devices a scan found; none found means simulation mode on the library's ReferenceConf device.
        /// </summary>
        internal static List<Device> Detected(AutoDetect detect, List<Device> found) {
            // For example, a null or empty result becomes a one-entry list holding the dummy
            // device. That is why deviceList is never left empty and setting SelectedIndex to 0
            // after a scan is valid.
            return found != null && found.Count > 0 ? found : new List<Device> { detect.GetDummy_Device() };
        }

        /// <summary>
        /// The address of the chosen device; with none, or in simulation mode, bus access is refused.
        /// </summary>
        internal static byte Online(Device d) {
            if (d == null || d.Model == "ReferenceConf")
                throw new OfflineModeException();
            return d.Address;
        }

        private void detectButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                // A second click while a scan runs only clears IsPolled, which asks the scan to
                // stop, and does not start another.
                if (this.scanWorker.IsBusy) {
                    AutoDetect.IsPolled = false;
                    return;
                }
                this.autoDetect = new AutoDetect();
                AutoDetect.IsPolled = true;
                // Exceptions are held back for the length of the scan; the completion handler
                // restores them.
                Communication.CanThrowCommunicationException = false;
                this.detectButton.Text = "Stop";
                this.scanWorker.RunWorkerAsync();
            });
        }

        private void scanWorker_DoWork(object sender, DoWorkEventArgs e) {
            // Runs on the worker thread; the worker, the first-detect flag and the shared progress
            // are passed by ref so that Scan reports through them.
            e.Result = this.autoDetect.Scan(ref this.scanWorker, ref this.isFirstDetect, ref this.progress);
        }

        private void scanWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            // Reads the shared field instead of e.ProgressPercentage, clamped so that, for
            // example, 130 shows as 100 and -5 as 0.
            this.detectProgress.Value = Math.Max(0, Math.Min(100, this.progress));
        }

        private void scanWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // The flags and button are restored before Run, so they are reset even when the scan
            // faulted.
            AutoDetect.IsPolled = false;
            Communication.CanThrowCommunicationException = true;
            this.detectButton.Text = "Auto-detect";
            this.detectProgress.Value = 100;
            this.Run(() => {
                if (e.Error != null)
                    throw e.Error;
                this.devices = Detected(this.autoDetect, e.Result as List<Device>);
                this.deviceList.Items.Clear();
                foreach (Device d in this.devices)
                    this.deviceList.Items.Add(d.Model + " at 0x" + d.Address.ToString("X2"));
                // Setting the index fires deviceList_SelectedIndexChanged, and that is what
                // assigns device.
                this.deviceList.SelectedIndex = 0;
            });
        }

        private void deviceList_SelectedIndexChanged(object sender, EventArgs e) {
            this.device = this.devices[this.deviceList.SelectedIndex];
            this.statusLabel.Text = this.device.Model == "ReferenceConf" ? "No device found: simulation mode." : "Device: " + this.device.Model;
        }

        #endregion

        #region PMBus commands

        /// <summary>
        /// LINEAR_VOUT with the exponent of VOUT_MODE (its low 5 bits, signed) for output-voltage
        /// commands; LINEAR for the others.
        /// </summary>
        internal static DataFormat Format(byte address, PMBus.code code, bool pec) {
            // Commands other than VOUT commands return Linear without touching the bus. A VOUT
            // command costs one VOUT_MODE byte read on every call.
            if (!DataFormatConversion.IsAVoutCommand(code))
                return new Linear();
            Command mode = new Command(0x00, (byte)PMBus.code.VOUT_MODE, PMBus.code.VOUT_MODE.ToString(), Transaction.type.READ_BYTE, new DataFormat(), 1, pec);
            mode.Read(address);
            int exponent = mode.Data[0] & 0x1F;
            // For example, a mode byte of 0x17 gives low bits 23, and since 23 ≥ 16 the exponent
            // is 23 - 32 = -9; a mode byte of 0x0A gives +10.
            return new LinearVout { Exponent = (sbyte)(exponent >= 0x10 ? exponent - 0x20 : exponent) };
        }

        internal static Command Read(byte address, PMBus.code code, Transaction.type type, bool pec, out double value) {
            Command command = new Command(0x00, (byte)code, code.ToString(), type, Format(address, code, pec), 0xFF, pec);
            command.Read(address);
            byte[] bytes = command.Data;
            // Pads the data with zeros to at least two bytes so a one-byte answer still converts.
            // For example, {0x12} becomes {0x12, 0x00}, while longer data is left at its own
            // length.
            Array.Resize(ref bytes, Math.Max(2, bytes.Length));
            value = DataFormatConversion.Convert(bytes, command.DataFormat);
            return command;
        }

        private void readButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                double value;
                // Online throws before any bus traffic when no real device is chosen.
                Command command = Read(Online(this.device), (PMBus.code)this.codeBox.SelectedItem, (Transaction.type)this.typeBox.SelectedItem, this.pecBox.Checked, out value);
                // The bytes show as hex pairs separated by spaces, and the value is printed in the
                // invariant culture.
                this.resultLabel.Text = "Bytes: " + BitConverter.ToString(command.Data).Replace('-', ' ') + "\nValue: " +
                    value.ToString(CultureInfo.InvariantCulture) + " (" + command.DataFormat.Mode + ")\nText: " + command.Text;
            });
        }

        private void writeButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                double value;
                // Parsing uses the invariant culture without thousands separators, so "1.5" is
                // accepted, "1,5" is rejected, and nothing is sent.
                if (!double.TryParse(this.valueBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
                    MessageBox.Show("\"" + this.valueBox.Text + "\" is not a number: nothing was sent.", this.Text);
                    return;
                }
                byte address = Online(this.device);
                PMBus.code code = (PMBus.code)this.codeBox.SelectedItem;
                // The value is encoded in the command's format; for a VOUT command this first
                // reads VOUT_MODE from the device.
                byte[] bytes = DataFormatConversion.Convert(value, Format(address, code, this.pecBox.Checked));
                // Names the command for the communication layer before the send.
                Communication.CommandNameStorage = code.ToString();
                Communication.Send(address, (byte)code, bytes, this.pecBox.Checked);
                this.resultLabel.Text = "Written: " + BitConverter.ToString(bytes).Replace('-', ' ') + " (" + value.ToString(CultureInfo.InvariantCulture) + ")";
            });
        }

        #endregion

        #region FRU

        private byte FruAddress() {
            // Called only for its check; the device address is not used, because the FRU has its
            // own address.
            Online(this.device);
            // The box is read as hex, so "A0" gives 0xA0 (160). Empty or non-hex text throws a
            // FormatException, which Run shows.
            return byte.Parse(this.fruAddressBox.Text, NumberStyles.HexNumber);
        }

        /// <summary>
        /// Decodes Buffer and lists each Field and NumberField of every area and multi-record.
        /// </summary>
        private void ShowFru() {
            // Uses reflection: each area's Name property labels its rows. Every public property
            // whose value is a Field or a NumberField becomes one row, and null areas are skipped.
            // ChassisType is shown as its enum name; other numbers show data and unit, trimmed so
            // an empty unit leaves no trailing space.
            this.fru.Decode();
            this.fruList.Items.Clear();
            List<object> areas = new List<object> { this.fru.CommonHeader, this.fru.ChassisInfo, this.fru.BoardInfo, this.fru.ProductInfo, this.fru.InternalUse };
            if (FRU.FRU.Areas.MultiRecord.Records != null)
                areas.AddRange(FRU.FRU.Areas.MultiRecord.Records.ToArray());
            foreach (object area in areas) {
                if (area == null)
                    continue;
                string areaName = (string)area.GetType().GetProperty("Name").GetValue(area, null);
                foreach (PropertyInfo property in area.GetType().GetProperties()) {
                    FRU.FRU.Field text = property.GetValue(area, null) as FRU.FRU.Field;
                    FRU.FRU.NumberField number = property.GetValue(area, null) as FRU.FRU.NumberField;
                    if (text != null)
                        this.fruList.Items.Add(new ListViewItem(new string[] { areaName, text.Name, text.Text }));
                    else if (number != null)
                        this.fruList.Items.Add(new ListViewItem(new string[] { areaName, number.Name, property.Name == "ChassisType" ?
                            ((FRU.FRU.Areas.ChassisInfo.type)number.Data).ToString() : (number.Data + " " + number.Unit).Trim() }));
                }
            }
        }

        private void readFruButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.fru.Read(this.FruAddress());
                this.ShowFru();
            });
        }

        private void openFruButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.openFileDialog1.Filter = "FRU image (*.bin)|*.bin|All files|*.*";
                if (this.openFileDialog1.ShowDialog() != DialogResult.OK)
                    return;
                byte[] bytes = File.ReadAllBytes(this.openFileDialog1.FileName);
                // A file of any other size is rejected before Buffer is touched.
                if (bytes.Length != this.fru.BUFFER_LENGTH) {
                    MessageBox.Show("A FRU image has " + this.fru.BUFFER_LENGTH + " bytes; this file has " + bytes.Length + ".", this.Text);
                    return;
                }
                this.fru.Buffer = bytes;
                this.ShowFru();
            });
        }

        private void writeFruButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                // Writes the current buffer, which holds whatever was last read from the device or
                // opened from a file.
                this.fru.Write(this.FruAddress());
                this.statusLabel.Text = "FRU written.";
            });
        }

        #endregion

        #region Firmware

        /// <summary>
        /// Loads the bootloader settings (BootloaderConfigSetup.xml beside the program) for a firmware job.
        /// </summary>
        private void StartFirmwareJob(bool online) {
            // The relative path resolves against the current working directory. The settings are
            // reloaded for every job, so edits to the file take effect without a restart.
            using (StreamReader reader = new StreamReader("BootloaderConfigSetup.xml"))
                FirmwareUpdate.Configurations = (BootloaderConfigSetup)new XmlSerializer(typeof(BootloaderConfigSetup)).Deserialize(reader);
            // Only device jobs need a device; opening and exporting work offline.
            if (online)
                FirmwareUpdate.DeviceAddress = Online(this.device);
        }

        /// <summary>
        /// fwJob must be set before the worker starts, because DoWork picks its branch from it. If
        /// the worker is still busy, RunWorkerAsync throws InvalidOperationException, which Run
        /// shows.
        /// </summary>
        private void RunFirmwareJob(string job, string file) {
            this.fwJob = job;
            this.block = null;
            this.blockLabel.Text = "";
            this.fwProgress.Value = 0;
            this.fwWorker.RunWorkerAsync(file);
        }

        private void openFwButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.StartFirmwareJob(false);
                this.openFileDialog1.Filter = "Firmware (*.hex, *.s19, *.s28, *.s37, *.srec, *.mot)|*.hex;*.s19;*.s28;*.s37;*.srec;*.mot";
                if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
                    this.RunFirmwareJob("open", this.openFileDialog1.FileName);
            });
        }

        private void exportHexButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.StartFirmwareJob(false);
                this.saveFileDialog1.Filter = "Intel HEX (*.hex)|*.hex";
                if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
                    this.RunFirmwareJob("hex", this.saveFileDialog1.FileName);
            });
        }

        private void exportSrecButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.StartFirmwareJob(false);
                // The filter repeats the extension of the opened S-record file; for example,
                // ".s19" gives "S-record (*.s19)|*.s19".
                this.saveFileDialog1.Filter = "S-record (*" + Path.GetExtension(this.srecFile) + ")|*" + Path.GetExtension(this.srecFile);
                if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
                    this.RunFirmwareJob("srec", this.saveFileDialog1.FileName);
            });
        }

        private void updateButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.StartFirmwareJob(true);
                // The steps go in this order: ISP key, ISP mode, clear status, then the write on
                // the worker. If the key write returns false, the job stops without a message.
                if (!FirmwareUpdate.WriteISPKEY())
                    return;
                if (!FirmwareUpdate.EnterISPMode()) {
                    MessageBox.Show("The device did not enter ISP mode.", this.Text);
                    return;
                }
                FirmwareUpdate.WriteClearStatusCommand();
                this.RunFirmwareJob("update", null);
            });
        }

        private void infoButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.StartFirmwareJob(true);
                // Runs on the UI thread, unlike the update and read jobs.
                this.fwLabel.Text = "Device code: " + FirmwareUpdate.GetDeviceCode() + "\nFirmware version: " + FirmwareUpdate.GetFirmwareVersion() +
                    "\nStatus bits: " + FirmwareUpdate.GetBitStatusUpdate();
            });
        }

        private void readMemoryButton_Click(object sender, EventArgs e) {
            this.Run(() => {
                this.StartFirmwareJob(true);
                // Reading memory enters ISP mode without writing the ISP key first.
                if (!FirmwareUpdate.EnterISPMode()) {
                    MessageBox.Show("The device did not enter ISP mode.", this.Text);
                    return;
                }
                this.RunFirmwareJob("read", null);
            });
        }

        private void fwWorker_DoWork(object sender, DoWorkEventArgs e) {
            BootloaderConfigSetup config = FirmwareUpdate.Configurations;
            string file = (string)e.Argument;
            // The start address is passed by ref to the update and read, which can move it as they
            // go.
            int address = config.StartAddress;
            bool ok = true;
            switch (this.fwJob) {
                case "open":
                    // The extension is compared in lower case, so ".HEX" also counts as Intel HEX;
                    // any other extension is read as an S-record.
                    this.srecFile = Path.GetExtension(file).ToLowerInvariant() == ".hex" ? null : file;
                    this.image = this.srecFile == null ?
                        new HexFile_Extractor().ExtractBootloaderFile(ref this.fwWorker, file, config.EndAddress, ref this.progress) :
                        new SRecord_Extractor().ExtractBootloaderFile(ref this.fwWorker, file, config.EndAddress, ref this.progress);
                    // The checksum is computed with SRecord_Extractor for both file kinds, over
                    // StartAddress to EndAddress.
                    this.checksum = new SRecord_Extractor().ComputeForChecksum(ref this.fwWorker, this.image, config.StartAddress, config.EndAddress, ref this.progress);
                    e.Result = Path.GetFileName(file) + " loaded. Checksum: 0x" + this.checksum.ToString("X4");
                    break;
                case "hex":
                    new HexFile_Extractor().ExportSfileToHexFile(ref this.fwWorker, file, this.image, config.StartAddress, config.EndAddress, ref this.progress);
                    e.Result = "Exported " + file;
                    break;
                case "srec":
                    new SRecord_Extractor().ExportSRecfileToNewSRecFile(ref this.fwWorker, this.srecFile, file, this.checksum, config.TailByte, config.EndAddress, ref this.progress);
                    e.Result = "Exported " + file + " with checksum 0x" + this.checksum.ToString("X4") + " and tail byte 0x" + config.TailByte.ToString("X2");
                    break;
                case "update":
                    FirmwareUpdate.ExecuteUpdate(ref this.fwWorker, this.image, ref address, ref this.progress, ref this.block, ref ok);
                    ok = ok && FirmwareUpdate.GetStatusUpdate();
                    // ExitISPMode is called before "&& ok", so ISP mode is left even after a
                    // failed write, and a failed exit also marks the update failed.
                    ok = FirmwareUpdate.ExitISPMode() && ok;
                    e.Result = ok ? "Update done." : "Update failed.";
                    break;
                case "read":
                    ArrayList words;
                    FirmwareUpdate.ExecuteReadMemory(ref this.fwWorker, out words, ref address, ref this.progress, ref this.block, ref ok);
                    FirmwareUpdate.ExitISPMode();
                    // The words read replace the image, so the HEX export and an update work on
                    // them. srecFile is cleared, which disables the S-record export.
                    this.image = words;
                    this.srecFile = null;
                    e.Result = "Memory read: " + words.Count + " words.";
                    break;
            }
        }

        private void fwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            this.fwProgress.Value = Math.Max(0, Math.Min(100, this.progress));
            if (this.block != null)
                this.blockLabel.Text = this.fwJob == "update" ? "Writing " + FirmwareUpdate.DataToWrite(this.block) : "Read " + FirmwareUpdate.ReadData(this.block);
        }

        private void fwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Set outside Run so the button follows srecFile even when the job failed.
            this.exportSrecButton.Enabled = this.srecFile != null;
            this.Run(() => {
                if (e.Error != null)
                    throw e.Error;
                this.fwProgress.Value = 100;
                this.fwLabel.Text = (string)e.Result;
            });
        }

        #endregion
    }
}
