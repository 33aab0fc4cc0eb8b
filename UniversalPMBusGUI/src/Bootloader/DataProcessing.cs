/*
 * Holds a file path, a checksum and an ArrayList of opcode data as plain settable properties, with
 * no validation or computation of its own.
 */
using System.Collections;

namespace UniversalPMBusGUI.Bootloader
{
	public class DataProcessing
	{
		private string fileName;
		private int checkSum;
		/// <summary>
		/// Stays null until assigned, since the constructor leaves it unset; the getter returns
		/// this same list, so edits made through it show here.
		/// </summary>
		private ArrayList opCodeDataArray;
		public DataProcessing()
		{
		}

		public string directoryFileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}
		public int CheckSum
		{
			get
			{
				return this.checkSum;
			}
			set
			{
				this.checkSum = value;
			}
		}
			/// <summary>
			/// Gets or sets the opcode data array.
			/// </summary>
		public ArrayList OpCodeDataArray
		{
			get
			{
				return this.opCodeDataArray;
			}
			set
			{
				this.opCodeDataArray = value;
			}
		}
	}
}
