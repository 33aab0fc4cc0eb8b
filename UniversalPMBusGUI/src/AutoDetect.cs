/*
 * Finds which catalogued PMBus device answers on the I2C bus. The constructor loads the device
 * catalog. Scan then probes each catalogued address and, if none answers, sweeps even addresses.
 * Each probe reads up to three identification registers and matches the text against decrypted
 * catalog IDs. A match stores the decrypted ID in the static key, which a later identity check of
 * a device compares against. While the scan runs, progress and the probed address are reported
 * through a ref parameter and the Address property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml.XPath;
using System.Threading;

namespace UniversalPMBusGUI {
	public class AutoDetect {
		private System.Collections.Generic.List<Device> devices = null;
		/// <summary>
		/// Holds the decrypted ID from the most recent match in GetCorrectDevices, and is shared by
		/// all instances.
		/// </summary>
		private static string key;
		private Device myDevice = null;
		private byte myAddress = 0x00;

		public Device Device {
			set { myDevice = value; }
			get { return myDevice; }
		}
		public byte Address {
			get { return myAddress;}
			internal set { myAddress = value;  }
		}

		public AutoDetect() {
			Communication.MPUSetI2CFrequency(50);
			// Both Scan overloads, GetCorrectDevices and GetDummy_Device walk this list, so it
			// must be loaded before any of them runs.
			LoadDevices();
		}

		public void LoadDevices() {
			UniversalPMBusGUI.XDb.XDbBase.OpenDb("upg.libx");
			// Every element of the database is read as a Device, and the database is closed again
			// straight after.
			devices = UniversalPMBusGUI.XDb.XDbBase.Search<Device>("//*");
			UniversalPMBusGUI.XDb.XDbBase.CloseDb();
		}

		/// <summary>
		/// Only the address sweep checks this flag, so clearing it stops the sweep but not the pass
		/// over catalogued addresses.
		/// </summary>
		public static bool IsPolled {get;set;}
		public System.Collections.Generic.List<Device> Scan(ref BackgroundWorker b, ref bool isFirstDetect, ref int progress) {
			System.Collections.Generic.List<Device> devs = null;
 

			for (int i = 0; i < devices.Count; i++) {
				Address = devices[i].Address;
				devs = Scan(devices[i].Address);
				// An empty match list counts as not found, so the scan moves on.
				if (devs != null)if (devs.Count > 0) {
					return devs;
				}
				// For example, i = 3 of 10 entries gives 30; the value reaches the caller through
				// the ref parameter, while ReportProgress only signals a change.
				progress = (i * 100) / (devices.Count);
				b.ReportProgress(0);
				Thread.Sleep(1);
			}

			byte addr; 
			// The first sweep starts at 0x70 and later sweeps start at 0x00.
			if (isFirstDetect) {
				addr = 0x70;
			} else {
				addr = 0x00;
			}
			for (; addr <= 254 && IsPolled; addr += 2) {
				devs = Scan(addr);
				if (devs != null)if (devs.Count > 0) {
					return devs;
				}
				// For example, addr 0x70 (112) gives 11200 / 254 = 44.
				progress = (addr * 100) / 254;
				b.ReportProgress(0);
				Thread.Sleep(1);
				Address = addr;
				
				// addr is a byte, so adding 2 to 254 wraps to 0 and the loop condition would still
				// hold; this break is what ends the sweep.
				if (addr == 254) {
					break;
				}
			}
			// This is reached only when nothing matched, and the result is null or the empty list
			// from the last probe.
			isFirstDetect = false;
			return devs;
		}
		public Device GetDummy_Device() {
			Device dummy = null;
			// Picks the last catalog entry with that model, or null if there is none.
			for (int i = 0; i < devices.Count; i++) {
				if(devices[i].Model == "ReferenceConf")
					dummy = devices[i];
			}
			return dummy;
		}
		private Command model = new Command(0x00, (byte)PMBus.code.MFR_MODEL, PMBus.code.MFR_MODEL.ToString(), Transaction.type.READ_BLOCK, new DataFormat(), 0xFF, true);
		private Command autoDetectID = new Command(0x00, (byte)PMBus.code.USER_DATA_BF, PMBus.code.USER_DATA_BF.ToString(), Transaction.type.READ_BLOCK, new DataFormat(), 0xFF, true);
		private Command ntsModel = new Command(0x00, (byte)PMBus.code.USER_DATA_CF, "MFR_MODEL_CODE", Transaction.type.READ_BLOCK, new DataFormat(), 0xFF, true);
		/// <summary>
		/// Registers are tried in the order USER_DATA_BF, MFR_MODEL, then USER_DATA_CF. The first
		/// read without error whose data is non-empty and doesn't start with 0xFF decides the
		/// result, even if no catalog entry matches its text.
		/// </summary>
		public System.Collections.Generic.List<Device> Scan(byte address) {
			/* Try to read a common register */ 
			autoDetectID.Read(address);

			if (Communication.Error == 0)
				if (autoDetectID.Data.Length != 0)
					if (autoDetectID.Data[0] != 0xFF)
						return GetCorrectDevices(autoDetectID.Text, address);
			model.Read(address);
			
			if (Communication.Error == 0)
				if (model.Data.Length != 0)
					if (model.Data[0] != 0xFF)
						return GetCorrectDevices(model.Text, address);

			ntsModel.Read(address);
			if (Communication.Error == 0)
				if (ntsModel.Data.Length != 0)
					if (ntsModel.Data[0] != 0xFF)
						return GetCorrectDevices(ntsModel.Text, address);
			return null;
		}

		public System.Collections.Generic.List<Device> GetCorrectDevices(string autoDetectIDText, byte address) {
			System.Collections.Generic.List<Device> devs = new System.Collections.Generic.List<Device>();
			string decryptedID;
			foreach (Device d in devices) {
				// Entries with an empty ID are skipped. Several entries can match, and each match
				// gets the probed address, so key ends up holding the last match.
				if (d.AutoDetectID != "") {
					decryptedID = UniversalPMBusGUI.Tools.Crypto.Crypt(d.AutoDetectID, "CRYPT_KEY_PLACEHOLDER", false);
					if (autoDetectIDText.StartsWith(decryptedID)) {
						d.Address = address;
						key = decryptedID;
						devs.Add(d);
					}
				}
			}
			return devs;
		}
		/// <summary>
		/// Re-reads the same three registers from the device and checks each for the prefix stored
		/// in key; unlike Scan, it doesn't check Communication.Error.
		/// </summary>
		public bool IsVelledexDevice(Device d) {
			autoDetectID.Read(d);

			if (autoDetectID.Data.Length != 0)
				if (autoDetectID.Data[0] != 0xFF)
					if (autoDetectID.Text.StartsWith(key)) return true;

			model.Read(d);
			if (model.Data.Length != 0)
				if (model.Data[0] != 0xFF)
					if (model.Text.StartsWith(key)) return true;

			ntsModel.Read(d);
			if (ntsModel.Data.Length != 0)
				if (ntsModel.Data[0] != 0xFF)
					if (ntsModel.Text.StartsWith(key)) return true;

			return false;
		}

	}
}
